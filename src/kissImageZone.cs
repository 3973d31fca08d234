/*
 * Builds the quad mesh and the material for one piece of an image sliced into the nine zones that
 * Material_Create_Zone switches over: four corners, four edges and a middle. Each Mesh_Create_*
 * method sizes its piece from the image's Width and Height and the Normal state's rectangles,
 * makes sure a mesh exists, and hands the size to Mesh_Update. Mesh_Update writes the quad and
 * stores that size on the zone as Width and Height. The material routines begin with
 * Material_Create_First, which gives the renderer a fresh material, and then set texture scale and
 * offset so only the zone's region of the atlas shows. The tiling routines read the zone's Width
 * and Height, so the mesh step should run before them. In the editor the shared mesh and material
 * are edited; in a player build the per-renderer instances are edited instead.
 */
using UnityEngine;
using galneZo;
using Uni = UnityEngine;

public partial class kissImageZone : MonoBehaviour
{
    #region custon
    /// <summary>
    /// Sizes the bottom-right corner directly from the Normal state's rc_BottomRight rectangle. The
    /// int casts truncate fractional sizes, so a width of 23.7 becomes 23.
    /// </summary>
    public static void Mesh_Create_BR(kissImage img, kissImageZone   imgBlock)
    {
        var filterBR = imgBlock.GetComponent<MeshFilter>();
        // Without a MeshFilter there is nowhere to keep geometry, so the method logs and leaves
        // the object untouched.
        if (filterBR == null)
        {
            Debug.Log(" img filterBR is null");
            return;
        }
        Mesh mesh = null;
        // Application.isEditor is true in edit mode and in play mode inside the editor, so both
        // use sharedMesh there. A player build uses the mesh property, which gives this filter its
        // own instance instead of editing a shared asset.
        if (Application.isEditor) {
            mesh = filterBR.sharedMesh;
        } else
        {
            mesh = filterBR.mesh;
        }
        // A missing mesh is created and attached here, because Mesh_Update returns without doing
        // anything when it finds no mesh.
        if (mesh == null)
        {
            mesh = new Mesh();
            if (Application.isEditor) {
                filterBR.sharedMesh = mesh;
            } else {
                filterBR.mesh = mesh;
            }
        }
        mesh.name = "kissImageBR Plane";
        //BOTTOM RIGHT
        var x = (int)img.StateData[0].rc_BottomRight.width;
        var y = (int)img.StateData[0].rc_BottomRight.height;
        // Mesh_Update builds the quad and also records this size on the zone as Width and Height.
        Mesh_Update(img, imgBlock, x, y);
    }
    /// <summary>
    /// Follows the same steps as Mesh_Create_BR, sized from the Normal state's rc_TopRight
    /// rectangle.
    /// </summary>
    public static void Mesh_Create_TR(kissImage img, kissImageZone imgBlock)
    {
        var filterTR = imgBlock.GetComponent<MeshFilter>();
        if (filterTR == null)
        {
            Debug.Log(" img filterTR is null");
            return;
        }
        Mesh mesh = null;
        if (Application.isEditor) {
            mesh = filterTR.sharedMesh;
        } else
        {
            mesh = filterTR.mesh;
        }
        
        if (mesh == null)
        {
            mesh = new Mesh();
            if (Application.isEditor) {
                filterTR.sharedMesh = mesh;
            } else {
                filterTR.mesh = mesh;
            }
        }
        mesh.name = "kissImageTR Plane";
        //TOP RIGHT
        var x = (int)img.StateData[0].rc_TopRight.width;
        var y = (int)img.StateData[0].rc_TopRight.height;
        Mesh_Update(img, imgBlock, x, y);
    }
    /// <summary>
    /// Builds the bottom edge, whose height comes from rc_Bottom and whose width fills the gap
    /// between the two bottom corners.
    /// </summary>
    public static void Mesh_Create_B(kissImage img, kissImageZone imgBlock)
    {
        var filterB = imgBlock.GetComponent<MeshFilter>();
        if (filterB == null)
        {
            Debug.Log(" img filterB is null");
            return;
        }
        Mesh mesh = null;
        if (Application.isEditor) {
            mesh = filterB.sharedMesh;
        } else
        {
            mesh = filterB.mesh;
        }
        if (mesh == null)
        {
            mesh = new Mesh();
            if (Application.isEditor) {
                filterB.sharedMesh = mesh;
            } else {
                filterB.mesh = mesh;
            }
        }
        mesh.name = "kissImageB Plane";
        //BOTTOM
        var x = img.Width - (int)img.StateData[0].rc_BottomLeft.width - (int)img.StateData[0].rc_BottomRight.width;
        var y = (int)img.StateData[0].rc_Bottom.height;

        Mesh_Update(img, imgBlock, x, y);
    }
    /// <summary>
    /// Builds the top edge the same way as the bottom edge, using the top corner widths and the
    /// height of rc_Top.
    /// </summary>
    public static void Mesh_Create_T(kissImage img, kissImageZone imgBlock)
    {
        var filterT = imgBlock.GetComponent<MeshFilter>();
        if (filterT == null)
        {
            Debug.Log(" img filter T is null");
            return;
        }
        Mesh mesh = null;
        if (Application.isEditor) {
            mesh = filterT.sharedMesh;
        } else
        {
            mesh = filterT.mesh;
        }
        if (mesh == null)
        {
            mesh = new Mesh();
            if (Application.isEditor) {
                filterT.sharedMesh = mesh;
            } else {
                filterT.mesh = mesh;
            }
        }
        mesh.name = "kissImage Plane T";
        //TOP
        var x = img.Width - (int)img.StateData[0].rc_TopLeft.width- (int)img.StateData[0].rc_TopRight.width;
        var y = (int)img.StateData[0].rc_Top.height;
        Mesh_Update(img, imgBlock, x, y);
    }
    /// <summary>
    /// Builds the left edge: its width comes from rc_Left, and its height spans the gap between the
    /// two left corners.
    /// </summary>
    public static void Mesh_Create_L(kissImage img, kissImageZone imgBlock)
    {
        var filterL = imgBlock.GetComponent<MeshFilter>();
        if (filterL == null)
        {
            Debug.Log(" img filter L is null. aborting.");
            return;
        }
        Mesh mesh = null;
        if (Application.isEditor) {
            mesh = filterL.sharedMesh;
        } else
        {
            mesh = filterL.mesh;
        }
        if (mesh == null)
        {
            mesh = new Mesh();
            if (Application.isEditor) {
                filterL.sharedMesh = mesh;
            } else {
                filterL.mesh = mesh;
            }
        }
        mesh.name = "kissImage Plane L";

        //LEFT
        var x = (int)img.StateData[0].rc_Left.width;
        // With an image Height of 120, a bottom-left height of 8 and a top-left height of 12, the
        // left edge is 100 tall.
        var y = img.Height - (int)img.StateData[0].rc_BottomLeft.height - (int)img.StateData[0].rc_TopLeft.height;
        Mesh_Update(img, imgBlock, x, y);
    }
    /// <summary>
    /// Rewrites the zone's existing mesh as a W by H quad in the zone's local units, with its
    /// origin at the lower-left corner. The uv and triangle arrays are kept when they are already
    /// present and the mesh still has four vertices.
    /// </summary>
    public static void Mesh_Update(kissImage img, kissImageZone imgBlock, int W, int H)
    {
        // There is no null check on the filter here; every shown caller has already confirmed the
        // MeshFilter exists.
        var filter = imgBlock.GetComponent<MeshFilter>();
        Mesh mesh = null;
        if (Application.isEditor) {
            mesh = filter.sharedMesh;
        } else
        {
            mesh = filter.mesh;
        }
        if (mesh == null)
        {
            // Returning here leaves the zone's previous Width and Height in place.
            return;
        }
        // These values are read later by Material_Update_TileOffset and
        // Material_Update_M_TileOffset to work out repeat counts.
        imgBlock.Width = W;
        imgBlock.Height = H;
        bool update_UV = false;
        // A mesh with any other vertex count, such as a freshly created empty one, is cleared.
        // update_UV then forces the uv and triangle arrays below to be rewritten.
        if (mesh.vertices.Length != 4)
        {
            mesh.Clear();
            update_UV = true;
        }

        // tmpVerts is a buffer kept on the zone and reused between calls; a new array is made only
        // when its length is not four.
        if (imgBlock.tmpVerts.Length != 4)
        {
            imgBlock.tmpVerts = new Vector3[4];
        }
        // Vertex order is bottom-left, top-left, top-right, bottom-right. The uv array and
        // triangle indices below depend on this order.
        imgBlock.tmpVerts[0].x = 0;
        imgBlock.tmpVerts[0].y = 0;
        imgBlock.tmpVerts[0].z = 0;


        imgBlock.tmpVerts[1].x = 0;
        imgBlock.tmpVerts[1].y = (float)H;
        imgBlock.tmpVerts[1].z = 0;

        imgBlock.tmpVerts[2].x = (float)W;
        imgBlock.tmpVerts[2].y = (float)H;
        imgBlock.tmpVerts[2].z = 0;

        imgBlock.tmpVerts[3].x = (float)W;
        imgBlock.tmpVerts[3].y = 0;
        imgBlock.tmpVerts[3].z = 0;

        // Vertices are assigned before triangles so that, after a Clear, the indices 0 to 3 refer
        // to vertices that already exist when the triangles are set.
        mesh.vertices = imgBlock.tmpVerts;

        // Each uv matches the vertex with the same index, so the full 0 to 1 texture square covers
        // the quad. The material's scale and offset then choose which part of the atlas appears.
        if (mesh.uv.Length == 0 || update_UV)
        {
            mesh.uv = new Vector2[] {
            new Vector2(0,0),
            new Vector2(0,1),
            new Vector2(1,1),
            new Vector2(1,0)
            };
        }

        if (mesh.triangles.Length == 0 || update_UV)
        {
            // Two triangles, 0-1-2 and 2-3-0, share the diagonal from vertex 0 to vertex 2 and
            // cover the whole rectangle.
            mesh.triangles = new int[] { 0, 1, 2, 2, 3, 0, };
        }

        // Bounds are recalculated because the vertex positions have just changed.
        mesh.RecalculateBounds();
        var coll = imgBlock.GetComponent<MeshCollider>();
        if (coll != null)
        {
            // The collider's mesh is set to null and then reassigned so that it is rebuilt from
            // the updated geometry rather than kept as it was.
            coll.sharedMesh = null;
            coll.sharedMesh = mesh;
            
        }
    }
    /// <summary>
    /// Builds the right edge: its width comes from rc_Right, and its height spans the gap between
    /// the two right corners.
    /// </summary>
    public static void Mesh_Create_R    (kissImage img, kissImageZone imgBlock)
    {
        var filterR = imgBlock.GetComponent<MeshFilter>();
        if (filterR == null)
        {
            Debug.Log(" img filter R is null. aborting.");
            return;
        }
        Mesh mesh = null;
        if (Application.isEditor) {
            mesh = filterR.sharedMesh;
        } else
        {
            mesh = filterR.mesh;
        }
        if (mesh == null)
        {
            mesh = new Mesh();
            if (Application.isEditor) {
                filterR.sharedMesh = mesh;
            } else {
                filterR.mesh = mesh;
            }
        }
        mesh.name = "kissImage Plane R";

        //RIGHT
        var x = (int)img.StateData[0].rc_Right.width;
        var y = img.Height - (int)img.StateData[0].rc_BottomRight.height - (int)img.StateData[0].rc_TopRight.height;

        Mesh_Update(img, imgBlock, x, y);
    }
    /// <summary>
    /// Builds the middle piece, which fills what the left, right, top and bottom edge rectangles
    /// leave of the image.
    /// </summary>
    public static void Mesh_Create_M(kissImage img, kissImageZone imgBlock)
    {
        var filterM = imgBlock.GetComponent<MeshFilter>();
        if (filterM == null ) { Debug.Log(" img filter M is null. aborting."); return; }
        Mesh mesh = null;
        if (Application.isEditor) {
            mesh = filterM.sharedMesh;
        } else
        {
            mesh = filterM.mesh;
        }
        if (mesh == null)
        {
            mesh = new Mesh();
            if (Application.isEditor) {
                filterM.sharedMesh = mesh;
            } else {
                filterM.mesh = mesh;
            }
        }
        mesh.name = "kissImage Plane M";
        //CENTER
        var x = img.Width - (int)img.StateData[0].rc_Left.width - (int)img.StateData[0].rc_Right.width;
        var y = img.Height - (int)img.StateData[0].rc_Bottom.height - (int)img.StateData[0].rc_Top.height;

        Mesh_Update(img, imgBlock, x, y);
    }
    /// <summary>
    /// Dispatches on the zone's sliceZone to the matching material routine. The four corner cases
    /// set fillMethod to Tile first.
    /// </summary>
    public static void Material_Create_Zone(kissImage img, kissImageZone imgZone)
    {
        switch (imgZone.sliceZone)
        {
            case kissImage.SliceZone.BottomLeft:
                imgZone.fillMethod = kissImageData.FillMethod.Tile;
                Material_Create_BL(img, imgZone);
                break;
            // The edge and middle cases leave fillMethod as it is at this point.
            // Material_Create_B, for one, reads it from the state data itself.
            case kissImage.SliceZone.Left:
                Material_Create_L(img, imgZone);
                break;
            case kissImage.SliceZone.TopLeft:
                imgZone.fillMethod = kissImageData.FillMethod.Tile;
                Material_Create_TL(img, imgZone);
                break;


            case kissImage.SliceZone.Top: Material_Create_T(img, imgZone); break;

            case kissImage.SliceZone.TopRight:
                imgZone.fillMethod = kissImageData.FillMethod.Tile;
                Material_Create_TR(img, imgZone);
                break;
            case kissImage.SliceZone.Right: Material_Create_R(img, imgZone); break;
            case kissImage.SliceZone.BottomRight:
                imgZone.fillMethod = kissImageData.FillMethod.Tile;
                Material_Create_BR(img, imgZone);
                break;

            case kissImage.SliceZone.Bottom: Material_Create_B(img, imgZone); break;
            case kissImage.SliceZone.Middle: Material_Create_M(img, imgZone); break;
            // Reached for any sliceZone value other than the nine handled above.
            default: Debug.Log("execution should never see this. Investigate!"); break;
        }
    }
    /// <summary>
    /// Corners use the whole atlas as the main texture and then show only their own region of it
    /// through scale and offset.
    /// </summary>
    public static void Material_Create_BL(kissImage img, kissImageZone imgZone)
    {
        Material_Create_First(img, imgZone, setMainAsAtlas: true);
        Material_Update_BL_ScaleOffset(img, imgZone);
    }
    /// <summary>
    /// Sets the texture scale and offset so the quad's 0 to 1 uv range maps onto the bottom-left
    /// region of the atlas.
    /// </summary>
    public static void Material_Update_BL_ScaleOffset(kissImage img, kissImageZone imgBlock)
    {
        try
        {
            var mr = imgBlock.mesh_rend;

            // The renderer is looked up once and cached on the zone for later calls.
            if (mr == null) { mr = imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>(); }
            Material mat = null;

            if (Application.isEditor)
            {
                mat = (mr.sharedMaterial);
            }
            else
            {
                mat = mr.material;
            }

            // These returns, and any exception, end the call quietly through the empty catch,
            // leaving the material as it was.
            if (mr == null || mat == null) { return; }
            if (img.Atlas == null) { Debug.LogWarning("Source Texture not set for `" + img.name + "`. Please Update using the Image States Editor!", img); return; }

            // _x and _y convert atlas pixels into uv units. With a 256 by 256 atlas, both are
            // 1/256.
            float _x = 1.0f / img.Atlas.width;
            float _y = 1.0f / img.Atlas.height;

            kissState state = kissState.Normal;
            int width = 0, height = 0;
            int x = 0, y = 0;

            // GetMaterialZoneVals fills the region's x, y, width and height for this zone in the
            // Normal state. As the flip below shows, y counts down from the atlas top.
            GetMaterialZoneVals(img, imgBlock, state, ref x, ref y, ref width, ref height);

            mat.SetTextureScale("_MainTex", new Vector2((float)width / img.Atlas.width, (float)height / img.Atlas.height));
            // The vertical offset flips a top-down pixel row into bottom-up uv. With atlas height
            // 256, x 32, y 16 and a 32 by 32 region, the scale is (0.125, 0.125) and the offset is
            // (0.125, 208/256 = 0.8125).
            mat.SetTextureOffset("_MainTex", new Vector2(x * _x, (img.Atlas.height - y - height) * _y));
        }
        catch
        {
        }
    }

    /// <summary>
    /// Sets scale and offset from an explicit region. Corners crop that region out of the atlas;
    /// other zones set a repeat count and a zero offset.
    /// </summary>
    public static void Material_Update_TileOffset(kissImage img , kissImageZone imgBlock , int x , int y , int w, int h)
    {
        try
        {
            var mr = imgBlock.mesh_rend;
            if (mr == null) { mr = imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>(); }
            Material mat = null;
            if (Application.isEditor)
            {
                mat = (mr.sharedMaterial);
            }
            else
            {
                mat = mr.material;
            }

            if (mr == null || mat == null) { return; }

            bool usingAtlasDims = false;
            // Only the four corners set usingAtlasDims. Bottom, Top and any zone not listed keep
            // false.
            switch(imgBlock.sliceZone)
            {
                case kissImage.SliceZone.BottomLeft:
                    usingAtlasDims = true;break;
                case kissImage.SliceZone.BottomRight:
                    usingAtlasDims = true; break;
                case kissImage.SliceZone.TopLeft:
                    usingAtlasDims = true; break;
                case kissImage.SliceZone.TopRight:
                    usingAtlasDims = true; break;
                case kissImage.SliceZone.Bottom: usingAtlasDims = false;break;
                case kissImage.SliceZone.Top: usingAtlasDims = false;break;
            }

            if (img.Atlas == null) { Debug.LogWarning("Source Texture not set for `" + img.name + "`! Please Update using the Image States Editor!", img); return; }
            // For non-corner zones, Tile divides by the piece's Width from Mesh_Update, and any
            // other fill method divides by w, which gives a scale of exactly 1.
            float behaveNormalX = usingAtlasDims ? img.Atlas.width : imgBlock.fillMethod == kissImageData.FillMethod.Tile ? imgBlock.Width : w;
            float behaveNormalY = usingAtlasDims ? img.Atlas.height : imgBlock.fillMethod == kissImageData.FillMethod.Tile ? imgBlock.Height : h;
            float _x = 1.0f / behaveNormalX;
            float _y = 1.0f / behaveNormalY;
            if (usingAtlasDims)
            {
                // This is the same atlas crop arithmetic as the corner ScaleOffset methods, with
                // x, y, w and h taken from the arguments.
                mat.SetTextureScale("_MainTex", new Vector2((float)w / behaveNormalX, (float)h / behaveNormalY));
                mat.SetTextureOffset("_MainTex", new Vector2(x * _x, (behaveNormalY - y - h) * _y));
            }
            else
            {
                // With Tile, a piece Width of 160 and a region w of 32, the texture repeats 5
                // times across. A w of 0 makes the float division produce infinity rather than
                // throw.
                mat.SetTextureScale("_MainTex", new Vector2(behaveNormalX / w, behaveNormalY / h));
                mat.SetTextureOffset("_MainTex", new Vector2(0,0));
            }
        }
        catch
        {
        }
    }
    /// <summary>
    /// Gives the top-left corner a fresh atlas material and then crops it to the corner's region.
    /// </summary>
    public static void Material_Create_TL(kissImage img, kissImageZone imgZone)
    {
        Material_Create_First(img, imgZone, setMainAsAtlas: true);
        Material_Update_TL_ScaleOffset(img, imgZone);
    }
    
    /// <summary>
    /// Uses the same atlas crop as Material_Update_BL_ScaleOffset, with the region
    /// GetMaterialZoneVals returns for the top-left zone.
    /// </summary>
    public static void Material_Update_TL_ScaleOffset(kissImage img, kissImageZone imgBlock)
    {
        try
        {
            var mr = imgBlock.mesh_rend;
            if (mr == null) { mr = imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>(); }
            Material mat = null;
            if (Application.isEditor)
            {
                mat = (mr.sharedMaterial);
            }
            else
            {
                mat = mr.material;
            }

            if (mr == null || mat == null) { return; }
            if (img.Atlas == null) { Debug.LogWarning("Source Texture not set for `" + img.name + "`! Please Update using the Image States Editor!", img); return; }

            float _x = 1.0f / img.Atlas.width;
            float _y = 1.0f / img.Atlas.height;

            kissState state = kissState.Normal;
            int width = 0, height = 0;
            int x = 0, y = 0;
            GetMaterialZoneVals(img, imgBlock, state, ref x, ref y, ref width, ref height);



            mat.SetTextureScale("_MainTex", new Vector2((float)width / img.Atlas.width, (float)height / img.Atlas.height));
            mat.SetTextureOffset("_MainTex", new Vector2(x * _x, (img.Atlas.height - y - height) * _y));
        } catch { }
    }
    /// <summary>
    /// Gives the bottom-right corner a fresh atlas material and then crops it to the corner's
    /// region.
    /// </summary>
    public static void Material_Create_BR(kissImage img, kissImageZone imgZone)
    {
        Material_Create_First(img, imgZone, setMainAsAtlas: true);
        Material_Update_BR_ScaleOffset(img, imgZone);
    }
    /// <summary>
    /// Uses the same atlas crop as the other corner methods, with the region for the bottom-right
    /// zone.
    /// </summary>
    public static void Material_Update_BR_ScaleOffset(kissImage img, kissImageZone imgBlock)
    {
        try
        {
            var mr = imgBlock.mesh_rend;
            if (mr == null) { mr = imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>(); }
            Material mat = null;
            if (Application.isEditor)
            {
                mat = (mr.sharedMaterial);
            }
            else
            {
                mat = mr.material;
            }

            if (mr == null || mat == null) { return; }
            if (img.Atlas == null) { Debug.LogWarning("Source Texture not set for `" + img.name + "`! Please Update using the Image States Editor!", img); return; }

            float _x = 1.0f / img.Atlas.width;
            float _y = 1.0f / img.Atlas.height;

            kissState state = kissState.Normal;
            int width = 0, height = 0;
            int x = 0, y = 0;
            GetMaterialZoneVals(img, imgBlock, state, ref x, ref y, ref width, ref height);

            mat.SetTextureScale("_MainTex", new Vector2((float)width / img.Atlas.width, (float)height / img.Atlas.height));
            mat.SetTextureOffset("_MainTex", new Vector2(x * _x, (img.Atlas.height - y - height) * _y));

        }
        catch
        {
        }
    }
    /// <summary>
    /// Loads the base material from Resources and gives the renderer a new copy of it. When
    /// setMainAsAtlas is true, the image's atlas becomes the main texture. Any exception ends the
    /// call silently.
    /// </summary>
    public static void Material_Create_First(kissImage img, kissImageZone imgBlock , bool setMainAsAtlas)
    {
        try
        {
            //get mesh rend
            MeshRenderer mr = imgBlock.mesh_rend;
            if (imgBlock.mesh_rend == null)
            {
                mr = imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>();
            }
            // The flag is stored on the zone, and the check below reads it back from there.
            imgBlock.setMainTexToAtlas = setMainAsAtlas;
            // A new Material is made from the loaded one on every call. Each zone therefore gets
            // its own material, even in the editor where it is assigned through sharedMaterial.
            Material mat = new Material(Resources.Load("Materials/kissImage Material", typeof(Material)) as Material);
            
             
            if (Application.isEditor)
            {
                mr.sharedMaterial = mat;
            }
            else
            {
                mr.material = mat;
            }

            if (imgBlock.setMainTexToAtlas)
            {
                mat.mainTexture = (img.Atlas);
            }
            
        }catch { }
    }
    /// <summary>
    /// Replaces the material's main texture with a new W by H ARGB32 texture without mipmaps, then
    /// fills it by copying pixels out of the atlas. A material must already be on the renderer.
    /// </summary>
    public static void Material_Create_MainTex_OLD(kissImage img, kissImageZone imgBlock,
                                             int X, int Y, int W, int H)
    {
        try
        {
            
            //get mesh rend
            MeshRenderer mr = imgBlock.mesh_rend;
            if (mr == null)
            {
                mr = imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>();
            }

            Material mat = null;
            if (Application.isEditor)
            {
                mat = (mr.sharedMaterial);
            }
            else
            {
                mat = mr.material;
            }

            if (mr == null || mat == null) { return; }

            Texture2D newAtlas = new Texture2D(W, H, TextureFormat.ARGB32, false);
            mat.SetTexture("_MainTex", newAtlas);
            

            // The new texture is still empty at this point; Material_Update_MainTex_OLD copies the
            // region's pixels into it.
            Material_Update_MainTex_OLD(img, imgBlock, X, Y, W, H);
        }catch { }
    }
    /// <summary>
    /// Copies the atlas region X, Y, W, H into the material's own main texture and sets filtering
    /// and wrapping from the zone's fillMethod.
    /// </summary>
    public static void Material_Update_MainTex_OLD(kissImage img, kissImageZone imgBlock,
                                                    int X , int Y , int W, int H)
    {
        try
        {
            //get mesh rend
            MeshRenderer mr = imgBlock.mesh_rend;
            if (mr == null)
            {
                mr = imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>();
            }

            Material mat = null;
            if (Application.isEditor)
            {
                mat = (mr.sharedMaterial);
            }
            else
            {
                mat = mr.material;
            }

            if (mr == null || mat == null) { return; }

            //early exit.
            if (W <= 0 || H <= 0) { mr.enabled = false; return; }
            
            // A zero or negative size has just disabled the renderer above. A positive size turns
            // it back on, so the piece reappears once it has area again.
            if (mr.enabled == false) { mr.enabled = true; }

            if( img.Atlas == null) { Debug.LogWarning("Source Texture not set for `" + img.name + "`! Please Update using the Image States Editor!", img); return; }


            // The whole atlas is read once and passed by ref to the region helper.
            Color32[] allPixels = img.Atlas.GetPixels32();
            // yy is the region's bottom row in bottom-up texture coordinates. With atlas height
            // 256, Y 16 and H 32, yy is 208.
            int yy = img.Atlas.height - Y - H;
           
            // Rejects regions that start left of the atlas or, after the flip, below its bottom
            // row. With atlas height 256, Y 240 and H 32, yy is -16 and the copy is skipped.
            if (X < 0  || yy < 0) { Debug.LogWarning("Texture Regions Out Of Bounds for `" + img.name + "`! Please Update using the Image States Editor!", img); return; }

            Color32[] res = Texture2D_Extended.GetPixels32_InRegion(img.Atlas, X, img.Atlas.height - Y - H,
                          W, H, ref allPixels);

            // The texture created by Material_Create_MainTex_OLD is reused and resized to the
            // region size before the pixels are written and applied.
            Texture2D tmpMatAtlas = mat.mainTexture as Texture2D;

            tmpMatAtlas.Resize(W, H);
            tmpMatAtlas.SetPixels32(res);
            tmpMatAtlas.Apply();

            // Both modes use point filtering. Tile repeats the texture across the quad and Stretch
            // clamps it at the edges.
            if(imgBlock.fillMethod == kissImageData.FillMethod.Tile)
            {
                tmpMatAtlas.filterMode = FilterMode.Point;
                tmpMatAtlas.wrapMode = TextureWrapMode.Repeat;
            }

            if (imgBlock.fillMethod == kissImageData.FillMethod.Stretch)
            {
                tmpMatAtlas.filterMode = FilterMode.Point;
                tmpMatAtlas.wrapMode = TextureWrapMode.Clamp;
            }

            tmpMatAtlas.mipMapBias = 0;



        }
        catch (UnityException e)
        {
            // Only UnityException is caught and logged with the zone's name; other exception types
            // reach the caller.
            Debug.LogError("exc; Block: " + imgBlock.name + "  " + e.Message);
        }
    }
    /// <summary>
    /// Gives the top-right corner a fresh atlas material and then crops it to the corner's region.
    /// </summary>
    public static void Material_Create_TR(kissImage img, kissImageZone imgZone)
    {
        Material_Create_First(img, imgZone, setMainAsAtlas: true);
        Material_Update_TR_ScaleOffset(img, imgZone);
    }
    
    /// <summary>
    /// Uses the same atlas crop as the other corner methods, with the region for the top-right
    /// zone.
    /// </summary>
    public static void Material_Update_TR_ScaleOffset(kissImage img, kissImageZone imgBlock)
    {
        try
        {
            var mr = imgBlock.mesh_rend;
            if (mr == null) { mr = imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>(); }
            Material mat = null;
            if (Application.isEditor)
            {
                mat = (mr.sharedMaterial);
            }
            else
            {
                mat = mr.material;
            }

            if (mr == null || mat == null) { return; }
            if (img.Atlas == null) { Debug.LogWarning("Source Texture not set for `" + img.name + "`! Please Update using the Image States Editor!", img); return; }

            float _x = 1.0f / img.Atlas.width;
            float _y = 1.0f / img.Atlas.height;

            kissState state = kissState.Normal;
            int width = 0, height = 0;
            int x = 0, y = 0;
            GetMaterialZoneVals(img, imgBlock, state, ref x, ref y, ref width, ref height);
             
            mat.SetTextureScale("_MainTex", new Vector2((float)width / img.Atlas.width, (float)height / img.Atlas.height));
            mat.SetTextureOffset("_MainTex", new Vector2(x * _x, (img.Atlas.height - y - height) * _y));
        }
        catch
        {
        }
    }

    
    /// <summary>
    /// Stretches the middle region across the quad using the corner-style atlas crop, and sets the
    /// four _tile bounds to the full 0 to 1 span.
    /// </summary>
    public static void Material_Update_M_ScaleOffset(kissImage img, kissImageZone imgBlock)
    {
        try
        {
            var mr = imgBlock.mesh_rend;
            if (mr == null) { mr = imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>(); }
            Material mat = null;
            if (Application.isEditor)
            {
                mat = (mr.sharedMaterial);
            }
            else
            {
                mat = mr.material;
            }

            if (mr == null || mat == null) { return; }
            if (img.Atlas == null) { Debug.LogWarning("Source Texture not set for `" + img.name + "`! Please Update using the Image States Editor!", img); return; }

            float _x = 1.0f / img.Atlas.width;
            float _y = 1.0f / img.Atlas.height;

            kissState state = kissState.Normal;
            int width = 0, height = 0;
            int x = 0, y = 0;
            GetMaterialZoneVals(img, imgBlock, state, ref x, ref y, ref width, ref height);

            mat.SetTextureScale("_MainTex", new Vector2((float)width / img.Atlas.width, (float)height / img.Atlas.height));
            mat.SetTextureOffset("_MainTex", new Vector2(x * _x, (img.Atlas.height - y - height) * _y));

            //set this always for center image
            mat.SetFloat("_tileX1", 0.0f);
            mat.SetFloat("_tileX2", 1.0f);
            mat.SetFloat("_tileY1", 0.0f);
            mat.SetFloat("_tileY2", 1.0f);
        }
        catch
        {
        }
    }
    /// <summary>
    /// Sets the texture scale for the middle piece from its Width and Height and a zero offset,
    /// then expresses the region's edges as _tile bounds.
    /// </summary>
    public static void Material_Update_M_TileOffset(kissImage img, kissImageZone imgBlock)
    {
        try
        {
            var mr = imgBlock.mesh_rend;
            if (mr == null) { mr = imgBlock.mesh_rend = imgBlock.GetComponent<MeshRenderer>(); }
            Material mat = null;
            if (Application.isEditor)
            {
                mat = (mr.sharedMaterial);
            }
            else
            {
                mat = mr.material;
            }

            if (mr == null || mat == null) { return; }
            if (img.Atlas == null) { Debug.LogWarning("Source Texture not set for `" + img.name + "`! Please Update using the Image States Editor!", img); return; }

            kissState state = kissState.Normal;
            int width = 0, height = 0;
            int x = 0, y = 0;
            GetMaterialZoneVals(img, imgBlock, state, ref x, ref y, ref width, ref height);
            // With a 256-wide atlas and a middle piece Width of 64, scaleX is 0.25.
            float scaleX = (float)imgBlock.Width / img.Atlas.width;
            float scaleY = (float)imgBlock.Height / img.Atlas.height;

            // Because scaleX is Width/atlas width, this works out to 1/imgBlock.Width. Each tile bound
            // is therefore a pixel count divided by the piece size and not by the atlas size. It
            // divides by zero when the piece has no width or height.
            float tileStepX = 1.0f / (img.Atlas.width * scaleX);
            float tileStepY = 1.0f / (img.Atlas.height * scaleY);
            mat.SetTextureScale("_MainTex", new Vector2(scaleX, scaleY));
            mat.SetTextureOffset("_MainTex", new Vector2(0, 0));

            // Continuing that example, tileStepX is 1/64. A region at x 32 with width 32 gives
            // _tileX1 0.5 and _tileX2 1.0.
            mat.SetFloat("_tileX1", tileStepX * x);
            mat.SetFloat("_tileX2", tileStepX * (x + width));
            mat.SetFloat("_tileY1", tileStepY * (img.Atlas.height-y-height));
            // This value is tileStepY times (atlas height - y), the top edge that pairs
            // with _tileY1. With atlas height 256, y 16 and height 32 the two values are 208 and
            // 240 before scaling.
            mat.SetFloat("_tileY2", tileStepY * (img.Atlas.height - y));
        } catch {  }

    }
    /// <summary>
    /// Gives the bottom edge a fresh atlas material, then picks tiling or stretching from the
    /// Normal state's ts_Bottom setting.
    /// </summary>
    public static void Material_Create_B(kissImage img, kissImageZone imgZone)
    {
        kissState state = kissState.Normal;

        Material_Create_First(img, imgZone, setMainAsAtlas: true);
        // Unlike the corners, which are forced to Tile, the bottom edge takes its fill method from
        // the state data, indexed by the state's enum value.
        imgZone.fillMethod = img.StateData[(int)state].ts_Bottom;
        if (imgZone.fillMethod == kissImageData.FillMethod.Tile)
        {
            Material_Update_B_TileOffset(img, imgZone);
        }
        else
        {
            Material_Update_B_ScaleOffset(img, imgZone);
        }
    }
    #endregion

}
