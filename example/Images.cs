// Images: a 40 x 30 nine-slice image in a group, its zone mesh, UVs, colours, states,
// visibility and clipping as the library computed them; a new image's defaults, a single-quad image,
// sizing rules, the zone placed against the pivot and the shared atlas material.
using System;
using galneZo;
using UnityEngine;

/// <summary>
/// Builds one scene of images under a camera and runs frames in player mode. Every value printed is
/// read back from library objects; none is computed here.
/// </summary>
static class Images
{
    public static void Run()
    {
        Engine.Reset();
        Screen.width = 640;
        Screen.height = 480;
        GameObject cam_go = kissCamera.Create_kissCamera(false, null, "UI Camera");
        GameObject grp_go = kissGroup.Create_kissGroup(false, cam_go.transform, "Panel");
        kissGroup grp = grp_go.GetComponent<kissGroup>();
        // Both panel axes are set to CustomSize, so the panel keeps the 30 x 20 assigned next. The
        // new image is placed in that space.
        grp.ResizeWidthTo = grp.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
        grp.Width = 30;
        grp.Height = 20;
        // Zone 0 is kept in z and read again after the frames, so the later prints describe this
        // same zone object.
        kissImage img = New(grp_go, "Image");
        kissImageZone z = img.sliceZones[0];
        Console.WriteLine($"image new: {img.StateData.Count} states ({img.StateData.FindAll(s => s.isStateEnabled).Count} enabled), state 0 top-left {img.StateData[0].rc_TopLeft}, min {img.WidthMin}x{img.HeightMin}, atlas {img.Atlas.name}, zone '{z.name}' {z.Width} wide, {z.mesh_filt.sharedMesh.vertices.Length} vertices");
        Console.WriteLine($"image joined at creation: Panel node holds [{string.Join(", ", grp.Node.Children.ConvertAll(n => n.obj.name))}], image {img.Width}x{img.Height} (ExpandToFill in 30x20, min 22)");
        kissImage sq = New(grp_go, "Single");
        // The single quad is set up by hand in this order: plane type, then a renderer and a
        // filter on its own GameObject, then the material, then the mesh. The reads below reach
        // them through GetComponent on that GameObject.
        sq.PlaneType = kissImage.QuadStructure.SingleQuad;
        sq.gameObject.AddComponent<MeshRenderer>();
        sq.gameObject.AddComponent<MeshFilter>();
        kissImage.CreateMaterial(sq);
        kissImage.CreateMesh(sq);
        // The vertices are captured after CreateMesh but before the 40 x 30 resize, so they show
        // the quad at its first size.
        Vector3[] quad = sq.GetComponent<MeshFilter>().sharedMesh.vertices;
        sq.Width = 40;
        sq.Height = 30;
        kissImage.Image_Texture_ReSize_ReDraw(sq);
        Texture2D tx = (Texture2D)sq.GetComponent<MeshRenderer>().sharedMaterial.mainTexture;
        Color32[] atlas = sq.Atlas.GetPixels32(), drawn = tx.GetPixels32();
        // Pixel indexes are row × row width + column, with 24 as the atlas row width and 40 for
        // the drawn texture. Atlas pixel (20,20) is checked against drawn pixel (36,26): both are
        // four columns in from the right edge. Atlas rows 11 and 12 at column 3 are checked
        // against drawn rows 11 and 18, so two adjacent source rows land seven rows apart.
        Console.WriteLine($"image single quad: vertices {string.Join(" ", quad)}, texture {tx.width}x{tx.height}, corners copied {atlas[5 * 24 + 5].Equals(drawn[5 * 40 + 5]) && atlas[20 * 24 + 20].Equals(drawn[26 * 40 + 36])}, left edge stretched {atlas[11 * 24 + 3].Equals(drawn[11 * 40 + 3]) && atlas[12 * 24 + 3].Equals(drawn[18 * 40 + 3])}");
        // DestroyImmediate removes the quad at once, so it takes no part in the frames below.
        UnityEngine.Object.DestroyImmediate(sq.gameObject);
        // The main image gets a fixed 40 x 30, which is larger than the 30 x 20 panel that also
        // clips it.
        img.ResizeWidthTo = img.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
        img.Width = 40;
        img.Height = 30;
        img.StateData[0].ts_Bottom = kissImageData.FillMethod.Tile;
        img.StateData[0].sh_FullArea1.From = new Color(1, 0, 0, 1);
        // Enabling Hover with UseCustomInfo gives that state its own data. The check after the
        // frames compares the active data with this object by reference.
        kissImageData hover = img.StateData[(int)kissState.Hover];
        hover.isStateEnabled = true;
        hover.stateReUse = kissUtility.StateInfoReUsage.UseCustomInfo;
        kissUtility.Children_SetClippedBy(grp, grp, true);
        GameObject box_go = kissGroup.Create_kissGroup(false, cam_go.transform, "Box");
        kissImage pct = New(box_go, "Pct"), content = New(box_go, "Content"), child = New(content.gameObject, "Child");
        pct.ResizeWidthTo = pct.ResizeHeightTo = kissObject.ResizeTo.Percentage;
        pct.WidthPercent = 50;
        pct.HeightPercent = 25;
        // The pivot is set to centre/top, then offset 5 along x.
        pct.PivotAlignHori = AlignHori.Center;
        pct.PivotAlignVerti = AlignVerti.Top;
        pct.PivotOffset = new Vector3(5, 0, 0);
        content.ResizeWidthTo = content.ResizeHeightTo = kissObject.ResizeTo.ContentSize;
        content.PosOffset = new Vector3(400, 0, 0);
        child.ResizeWidthTo = child.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
        child.Width = 60;
        child.Height = 50;
        // Left edge and middle tiled; the middle rect 7 x 2 of a 32 x 22 atlas gives no vertical source.
        kissImage tiled = New(box_go, "Tiled");
        // A fresh 32 x 22 texture replaces the atlas for this image only.
        tiled.Atlas = new Texture2D(32, 22, TextureFormat.RGBA32, false);
        tiled.StateData[0].rc_Middle = new Rect(50, 50, 7, 2);
        tiled.StateData[0].ts_Left = tiled.StateData[0].ts_Middle = kissImageData.FillMethod.Tile;
        tiled.ResizeWidthTo = tiled.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
        tiled.Width = 40;
        tiled.Height = 30;
        tiled.PosOffset = new Vector3(0, 300, 0);

        Application.isEditor = false;
        Application.isPlaying = true;
        for (int i = 0; i < 15; i++) Engine.RunFrame();

        // The mesh comes from the zone captured before the frames. Its last vertex is printed as
        // the top-right corner.
        Mesh m = z.mesh_filt.sharedMesh;
        Console.WriteLine($"image: {img.Width}x{img.Height}, zone {z.Width}x{z.Height}, vertices {m.vertices.Length}, bottom tiles {z.meshData.quadsBottom}, top-right corner {m.vertices[m.vertices.Length - 1]}");
        Console.WriteLine($"image uv: middle {m.uv[z.meshData.LVerts]} .. {m.uv[z.meshData.MVerts - 1]}, colours bottom {m.colors32[0]} top {m.colors32[m.vertices.Length - 1]}");
        Console.WriteLine($"image clip: ClipTest right {img.ClipTest.right} top {img.ClipTest.top}, last uv3 {m.uv3[m.vertices.Length - 1]}");
        kissUtility.CurrentState_SetTo(img, kissState.Hover);
        Console.WriteLine($"image state Hover (own regions): active data is Hover's {kissUtility.GetActiveImageData(img) == hover}");
        // The renderer is sampled between Hide and Show, so both printed values come from the same
        // renderer.
        img.Hide();
        bool hidden = z.mesh_rend.enabled;
        img.Show();
        Console.WriteLine($"image renderer enabled: after Hide {hidden}, after Show {z.mesh_rend.enabled}");
        Console.WriteLine($"image sizing: Percentage 50/25 {pct.Width}x{pct.Height} zone {pct.sliceZones[0].Width}x{pct.sliceZones[0].Height}, ContentSize {content.Width}x{content.Height} zone {content.sliceZones[0].Width}x{content.sliceZones[0].Height}");
        Console.WriteLine($"image pivot: centre/top + (5,0) = {pct.Pivot}, zone local position {pct.sliceZones[0].transform.localPosition}");
        MeshData td = tiled.sliceZones[0].meshData;
        Console.WriteLine($"image tiled left/middle, no vertical source: one stretched span, quadsLeft {td.quadsLeft}, quadsCenterRows {td.quadsCenterRows} ({td.quadsMiddleCols} middle columns)");
        // The materials are compared by reference, not by content.
        Material mat = pct.sliceZones[0].mesh_rend.sharedMaterial;
        Console.WriteLine($"image material: Pct and Child share one {mat == child.sliceZones[0].mesh_rend.sharedMaterial}, = ImageBlend circle1 {mat == kissUtility.ImageBlend_GetMaterial("circle1", null)}, texture {mat.mainTexture.name}; ImageClip circle1 another {kissUtility.ImageClip_GetMaterial("circle1", null) != mat}");
    }

    /// <summary>
    /// Create_kissImage returns the GameObject through ref go, which starts as null.
    /// </summary>
    static kissImage New(GameObject parent, string name) { GameObject go = null; kissImage.Create_kissImage(false, parent.transform, name, ref go); return go.GetComponent<kissImage>(); }
}
