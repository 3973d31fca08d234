/*
 * Builds and lays out the mesh for one block of text owned by a parent kissText component. Refresh
 * drives a full rebuild: Glyphs_Reset parses Parent.Text into the Glyphs list and ends it with one
 * FullSize quad, and Vertices_Reset sizes the vertex, uv and color arrays from the layer count and
 * zeroes the write cursors. Glyphs_Format then assigns line numbers, positions and line records,
 * wrapping by word or character, writes the resulting size back to the parent, and shifts
 * everything down from the top of the box. Refresh then uploads the arrays to the shared mesh and
 * fits a trigger collider. GetEstimateSize runs the same layout rules over separate Estimate*
 * lists, so it measures text without touching the mesh data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using galneZo;

/// <summary>
/// Unity callbacks also run in edit mode, so the editor branches in OnDestroy (sharedMaterial,
/// sharedMesh, DestroyImmediate) are reached while editing. Only one instance may sit on a
/// GameObject.
/// </summary>
[ExecuteInEditMode]
[ScriptOrder(-130)]
[DisallowMultipleComponent]
public class kissTextMesh : MonoBehaviour
{
    /// <summary>
    /// Source of the text, fonts, spacing, wrapping mode and box size. Parsing, formatting, Refresh
    /// and Update_Material all dereference it without a null check, so it must be assigned before
    /// any of them runs. OnDestroy looks it up on the transform's parent if it is unset.
    /// </summary>
    public kissText Parent;
    /// <summary>
    /// Input to EstimateText_Parse. GetEstimateSize overwrites it with the string it is asked to
    /// measure.
    /// </summary>
    public string EstimateText = "Text";
    /// <summary>
    /// Written only by GetEstimateSize, and only when the estimate list contains a FullSize glyph.
    /// The value GetEstimateSize returns is computed separately at the end of that method.
    /// </summary>
    internal Vector2 EstimateSize = new Vector2(10, 10);
    /// <summary>
    /// Result of the last Glyphs_Format as (width, height). During formatting (-1, -1) marks that
    /// no FullSize glyph has closed the layout yet, which triggers the fallback size calculation
    /// after the loop.
    /// </summary>
    public Vector2 Size = new Vector2(10, 10);

    /// <summary>
    /// Copy of Parent.Text, taken in Refresh after the glyphs have already been rebuilt from
    /// Parent.Text.
    /// </summary>
    public string Text;

    /// <summary>
    /// Refresh resets this to false at its end; nothing in this class sets it to true.
    /// </summary>
    public bool ForceRefresh = false;


    /// <summary>
    /// One quad per glyph layer plus one slot for the FullSize quad, recomputed in Vertices_Reset.
    /// </summary>
    private int TotalQuads;
    private int TotalVerts;
    private int TotalTris;
    /// <summary>
    /// Counts '\n' characters seen by the most recent parse; each parse restarts it at zero.
    /// </summary>
    private int TotalLines;

    public List<kissObject> Obstacles = new List<kissObject>();

    /// <summary>
    /// Four entries per quad, allocated in Vertices_Reset. Glyphs_Format rewrites the y values in a
    /// second pass, four consecutive vertices per glyph in Glyphs order.
    /// </summary>
    [SerializeField]
    public Vector3[] vertices;

    [SerializeField]
    public Vector2[] uv1;

    [SerializeField]
    public Vector2[] uv2;

    [SerializeField]
    public Vector2[] uv3;

    [SerializeField]
    public Color[] colors;
    
    /// <summary>
    /// One entry per submesh. Glyphs_Reset creates a single empty entry when a renderer is cached,
    /// and Refresh sets the mesh's subMeshCount to this count.
    /// </summary>
    [SerializeField]
    public List<kissTris> trianglesList = new List<kissTris>();


    [SerializeField]
    public Vector3[] normals;

    [SerializeField]
    public Vector4[] tangents;

    /// <summary>
    /// Write cursors into the arrays above. Indexes_Reset zeroes all six, Glyphs_Format reuses
    /// vert_idx for its y-shift pass, and Mesh_Verts_ApplyClipping restarts uv2_idx and uv3_idx.
    /// </summary>
    public int vert_idx = 0;
    public int uv1_idx = 0;
    public int uv2_idx = 0;
    public int uv3_idx = 0;
    public int clr_idx = 0;
    public int chan_idx = 0;




    /// <summary>
    /// The Estimate* lists mirror Glyphs, Words and Lines so that GetEstimateSize can lay out
    /// arbitrary text without disturbing the glyphs that feed the mesh.
    /// </summary>
    [SerializeField]
    public List<kissGlyph> EstimateGlyphs = new List<kissGlyph>();

    [SerializeField]
    public List<kissWord> EstimateWords = new List<kissWord>();

    [SerializeField]
    public List<kissLine> EstimateLines = new List<kissLine>();

    [SerializeField]
    public List<kissGlyph> Glyphs = new List<kissGlyph>();

    [SerializeField]
    public List<kissWord> Words = new List<kissWord>();

    [SerializeField]
    public List<kissLine> Lines = new List<kissLine>();

    /// <summary>
    /// Refresh reads mesh_filt.sharedMesh without a null check on mesh_filt, so this must be set
    /// (Reset does so) before Refresh runs.
    /// </summary>
    public MeshFilter mesh_filt;
    public MeshRenderer mesh_rend;
    /// <summary>
    /// Found or added on demand in Refresh.
    /// </summary>
    public BoxCollider box_cldr;

    public MaterialPropertyBlock props_block; 

    /// <summary>
    /// Called by Unity when the component is added or reset in the editor. It caches the filter and
    /// renderer and gives the filter a fresh empty Mesh, so this component owns its own mesh, which
    /// OnDestroy later destroys.
    /// </summary>
    void Reset()
    {
        mesh_filt = GetComponent<MeshFilter>();
        mesh_rend = GetComponent<MeshRenderer>();

        if (mesh_filt != null)
            mesh_filt.sharedMesh = new Mesh();
    }

    void Awake()
    {
    }

    void Start()
    {
    }

    /// <summary>
    /// Releases what this component holds: it asks kissUtility to drop the cached text material for
    /// this font type, blend type and texture, then destroys the mesh.
    /// </summary>
    void OnDestroy()
    {
        // The local shadows the field, so the cached renderer is used when set and otherwise
        // looked up.
        MeshRenderer mesh_rend = this.mesh_rend != null ? this.mesh_rend : GetComponent<MeshRenderer>();
        Material matShared = null;
        // In the editor the shared material is read, because Renderer.material would create a
        // per-renderer material instance just to read its name.
        if (Application.isEditor)
            matShared = mesh_rend.sharedMaterial;
        else
            matShared = mesh_rend.material;


        // Falls back to the kissText on the parent transform when Parent was never assigned.
        if(Parent == null)
            Parent = transform.parent.GetComponent<kissText>();



        if (Parent != null)
        {



            // Empty string when there is no material or the material has no main texture.
            string textureName = matShared == null ? "" : matShared.mainTexture == null ? "" : matShared.mainTexture.name;
            // Key prefix is "kissText." plus "bf." for bitmap fonts or "ef." otherwise, then
            // "Clip" or "Blend". For example, a bitmap font with AlphaBlend gives
            // "kissText.bf.Blend", which is joined to the texture name with kissUtility.matDelim.
            string FontTypeName = "kissText." +(Parent.FontType == kissText.kissFontType.BitmapFont ? "bf." : "ef.") + (Parent.BlendType == kissText.AlphaBlendType.AlphaClip ? "Clip" : "Blend"); 
            string resourcePath = FontTypeName + kissUtility.matDelim + textureName;
            kissUtility.RemoveExistingTextMaterial(resourcePath);

        }

        var meshFilter = GetComponent<MeshFilter>();

        Mesh sharedMesh = null;

        // Same editor/runtime split as for the material: MeshFilter.mesh would instantiate a copy,
        // so the editor reads sharedMesh.
        if (Application.isEditor)
            sharedMesh = meshFilter.sharedMesh;
        else
            sharedMesh = meshFilter.mesh;


        if (sharedMesh != null)
        {
            // Destroy is deferred and cannot be used in edit mode, so the editor destroys the mesh
            // immediately.
            if (Application.isEditor)
                DestroyImmediate(sharedMesh);
            else
                Destroy(sharedMesh);
        }
    }

    /// <summary>
    /// Appends one glyph per character of EstimateText to EstimateGlyphs without clearing it first;
    /// EstimateGlyphs_Reset does the clearing before calling this. Unlike Text_Parse it adds no
    /// layers and no FullSize glyph, so the estimate list ends with the last kept character.
    /// </summary>
    public void EstimateText_Parse()
    {
        TotalLines = 0;

        // An empty EstimateText produces no glyphs, and TotalLines stays 0.
        char[] chars = EstimateText.ToCharArray();
        
        for (int i = 0; i < chars.Length; i++)
        {
            kissGlyph glyph = new kissGlyph();

            //Glyph Specific data   
            glyph.Char = chars[i].ToString();
            glyph.CharID = Convert.ToChar(glyph.Char);
            // Every glyph keeps both font references and decides which one to use through
            // isBMFont, so a later change of FontType needs a re-parse.
            glyph.UnityFont = Parent.UnityFont;
            glyph.BitmapFont = Parent.BitmapFont;

            glyph.Parent = this.Parent;

            glyph.TextMesh = this;

            glyph.isBMFont = (Parent.FontType == kissText.kissFontType.BitmapFont);

            if (glyph.isBMFont == false)
            {
                if (glyph.UnityFont != null)
                {
                    // A dynamic font whose texture holds no characters yet is filled with a fixed
                    // ASCII set first, so the GetCharacterInfo calls below can find those
                    // characters.
                    if (glyph.UnityFont.characterInfo.Length == 0)
                        glyph.UnityFont.RequestCharactersInTexture(" ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890-=`[]\\;',./~!@#$%^&*()_+{}|:\"<>?");
                }
            }

            // Newlines are typed before any font lookup. They always survive the skip rules below,
            // because those rules only reject glyphs typed Char.
            if(chars[i] == '\n')
            {
                //Update Glyph
                glyph.type = kissGlyphType.NewLine;

                TotalLines++;
            }

            else if (glyph.isBMFont == true && glyph.CharIndex == -1)
            {

                //Update Glyph
                if (glyph.BitmapFont != null)
                    glyph.CharIndex = glyph.BitmapFont.GetCharacterInfo(chars[i], ref glyph.BitmapFontChar);
                glyph.type = kissGlyphType.Char;
            }
            else if (glyph.isBMFont == false && glyph.UnityFont != null)
            {
                //Update Glyph
                glyph.UnityFont.GetCharacterInfo((char)glyph.CharID, out glyph.CharInfo);
            }

            
            
            // Drops a glyph when its font is missing, or when a Char glyph is not in the font:
            // CharIndex -1 for a bitmap font, CharInfo.index <= 0 for a dynamic font.
            if (glyph.isBMFont)
            {
                if (glyph.BitmapFont == null)
                    continue;

                if (glyph.type == kissGlyphType.Char && glyph.CharIndex == -1)
                    continue;
            }
            else
            {
                if (glyph.UnityFont == null)
                    continue;
                if (glyph.type == kissGlyphType.Char && glyph.CharInfo.index <= 0)
                    continue;
            }

            // Kerning pairs the current character with the raw previous character of the string,
            // even if that one was skipped. For "AV", the glyph for V is looked up with the pair
            // ('A', 'V'); the first character never gets kerning.
            if (glyph.isBMFont == true && glyph.KernIndex == -1)
            {
                //Update Glyph
                if (i > 0)
                {
                    glyph.KernIndex = glyph.BitmapFont.GetKerningInfo(chars[i - 1], chars[i], ref glyph.BitmapFontKern);
                }
            }

            EstimateGlyphs.Add(glyph);
        }
    }

    /// <summary>
    /// Rebuilds Glyphs from Parent.Text by appending, so Glyphs_Reset clears the list first. Each
    /// kept glyph gets one "Default" layer sized to its character, and a FullSize quad is always
    /// appended last, even when the text is empty.
    /// </summary>
    public void Text_Parse()
    {
        TotalLines = 0;

        char[] chars = Parent.Text.ToCharArray();
        
        // Font type is read once for the whole string.
        bool isBMFont = Parent.FontType == kissText.kissFontType.BitmapFont;
        for (int i = 0; i < chars.Length; i++)
        {
            kissGlyph glyph = new kissGlyph();

            //Glyph Specific data   
            glyph.Char = chars[i].ToString();
            glyph.CharID = Convert.ToChar(glyph.Char);
            glyph.UnityFont = Parent.UnityFont;
            glyph.BitmapFont = Parent.BitmapFont;
            glyph.Parent = this.Parent;
            glyph.TextMesh = this;


            // The layer is built before the skip rules run, so a skipped character's layer is
            // simply dropped with its glyph.
            kissGlyphLayer layer = new kissGlyphLayer();
            layer.Name = "Default";
            layer.layer_idx = 0;
            layer.Glyph = glyph;
            layer.TextMesh = glyph.TextMesh;



            // Dynamic-font characters are typed Char below even when the font is null; the
            // null-font check further down then drops them.
            glyph.isBMFont = isBMFont;

            if (chars[i] == '\n')
            {
                //Update Glyph
                glyph.type = kissGlyphType.NewLine;

                // TotalLines counts only explicit newlines, not lines created later by wrapping.
                TotalLines++;
            }

            else if (glyph.isBMFont == true && glyph.CharIndex == -1)
            {

                //Update Glyph
                if (glyph.BitmapFont != null)
                    glyph.CharIndex = glyph.BitmapFont.GetCharacterInfo(chars[i], ref glyph.BitmapFontChar);
                glyph.type = kissGlyphType.Char;
            }
            else if (glyph.isBMFont == false)
            {
                if (glyph.UnityFont != null)
                {
                    //Update Glyph
                    glyph.UnityFont.GetCharacterInfo((char)glyph.CharID, out glyph.CharInfo);
                }
                glyph.type = kissGlyphType.Char;
            }
            
            
            //Qualify vert
            if (glyph.isBMFont)
            {
                if (glyph.BitmapFont == null)
                    continue;

                if (glyph.type == kissGlyphType.Char && glyph.CharIndex == -1)
                    continue;
            }
            else
            {
                if (glyph.UnityFont == null)
                    continue;
                if (glyph.type == kissGlyphType.Char && glyph.CharInfo.index <= 0)
                    continue;
            }

            // Bitmap kerning is looked up against the raw previous character, as in
            // EstimateText_Parse.
            if (glyph.isBMFont)
            {
                if (glyph.KernIndex == -1)
                {
                    //Update Glyph
                    if (i > 0 && glyph.BitmapFont != null)
                    {
                        glyph.KernIndex = glyph.BitmapFont.GetKerningInfo(chars[i - 1], chars[i], ref glyph.BitmapFontKern);
                    }
                }
                if (glyph.type == kissGlyphType.Char)
                {
                    // CharIndex is known to be valid here, because Char glyphs with CharIndex -1
                    // were skipped above.
                    layer.Width = glyph.BitmapFont.Chars[glyph.CharIndex].width;
                    layer.Height = glyph.BitmapFont.Chars[glyph.CharIndex].height;
                }
            }
            else
            {
                if (glyph.type == kissGlyphType.Char)
                {
                    // For dynamic fonts the layer takes the glyph's pixel size from CharInfo.
                    layer.Width = glyph.CharInfo.glyphWidth;
                    layer.Height = glyph.CharInfo.glyphHeight;
                }

            }
            glyph.layers.Add(layer);

            Glyphs.Add(glyph);
        }


        // The FullSize quad covers the whole text box. It uses '.' only to pull font data, and
        // Glyphs_Format later places it at the origin and sizes its "FullArea" layer to the
        // parent's Width and Height. Glyphs_Format relies on it being the last element of Glyphs.
        kissGlyph FullSizeQuad = new kissGlyph();
        FullSizeQuad.type = kissGlyphType.FullSize;

        FullSizeQuad.Char = ".";
        FullSizeQuad.CharID = Convert.ToChar(FullSizeQuad.Char);
        FullSizeQuad.UnityFont = Parent.UnityFont;
        FullSizeQuad.BitmapFont = Parent.BitmapFont;

        FullSizeQuad.Parent = this.Parent;

        FullSizeQuad.TextMesh = this;

        FullSizeQuad.isBMFont = isBMFont;
        {
            if (FullSizeQuad.isBMFont && FullSizeQuad.BitmapFont != null)
            {
                FullSizeQuad.CharIndex = FullSizeQuad.BitmapFont.GetCharacterInfo((char)FullSizeQuad.CharID, ref FullSizeQuad.BitmapFontChar);
            }
            else if (FullSizeQuad.isBMFont == false && FullSizeQuad.UnityFont != null)
            {
                FullSizeQuad.UnityFont.GetCharacterInfo((char)FullSizeQuad.CharID, out FullSizeQuad.CharInfo);
            }

            kissGlyphLayer FullSizeLayer = new kissGlyphLayer();
            FullSizeLayer.Name = "FullArea";
            FullSizeLayer.layer_idx = 0;
            FullSizeLayer.Glyph = FullSizeQuad;
            FullSizeLayer.TextMesh = FullSizeQuad.TextMesh;

            FullSizeQuad.layers.Add(FullSizeLayer);
        }
        
        Glyphs.Add(FullSizeQuad);
    }

    /// <summary>
    /// Clears all three estimate lists before re-parsing, because EstimateText_Parse only appends.
    /// </summary>
    public void EstimateGlyphs_Reset()
    {
        EstimateGlyphs.Clear();
        EstimateWords.Clear();
        EstimateLines.Clear();
        EstimateText_Parse();
    }

    /// <summary>
    /// Asks kissUtility for a material matching the font texture and blend mode, passing the
    /// current shared material in. A bitmap font uses only its first texture page. When the
    /// selected font is null the current material is written back unchanged. Requires mesh_rend to
    /// be set.
    /// </summary>
    public void Update_Material()
    {
        Material mat = mesh_rend.sharedMaterial;
        if (Parent.FontType == kissText.kissFontType.BitmapFont)
        {
            if (Parent.BitmapFont != null)
            {
                if (Parent.BlendType == kissText.AlphaBlendType.AlphaBlend)
                {
                    mat = kissUtility.TextBlend_GetBitmapFontMaterial(Parent.BitmapFont.Pages[0], mat);
                }
                else
                {
                    mat = kissUtility.TextClip_GetBitmapFontMaterial(Parent.BitmapFont.Pages[0], mat);
                }
            }
        }
        else
        {
            if (Parent.UnityFont != null)
            {
                if (Parent.BlendType == kissText.AlphaBlendType.AlphaBlend)
                {
                    mat = kissUtility.TextBlend_GetUnityFontMaterial((Parent.UnityFont.material.mainTexture as Texture2D), mat);
                }
                else
                {
                    mat = kissUtility.TextClip_GetUnityFontMaterial((Parent.UnityFont.material.mainTexture as Texture2D), mat);
                }
            }
        }
        mesh_rend.sharedMaterial = mat;
    }

    /// <summary>
    /// Clears the glyph, word and line lists, re-parses Parent.Text, and resets the submesh index
    /// lists. Vertices_Reset depends on the glyphs rebuilt here, so Refresh calls this first.
    /// </summary>
    public void Glyphs_Reset()
    {
        Glyphs.Clear();
        Words.Clear();
        Lines.Clear();

        

        Text_Parse();
        trianglesList.Clear();

        // With no cached renderer trianglesList stays empty, and Refresh then sets the mesh to
        // zero submeshes.
        if (mesh_rend != null)
        {
            kissTris tris = new kissTris();
            tris.tris = new List<int>();
            trianglesList.Add(tris);
        }
    }

    /// <summary>
    /// Counts one quad per layer on every glyph except the FullSize quad; newline glyphs count too,
    /// since Text_Parse gives them a layer. For "Hi\nA" with every character in the font, this
    /// gives 4.
    /// </summary>
    public int Glyphs_GetTotalQuads()
    {
        int totalQuads = 0;
        for (int i = 0; i < Glyphs.Count; i++)
        {
            if (Glyphs[i].type != kissGlyphType.FullSize)
            {
                for (int y = 0; y < Glyphs[i].layers.Count; y++)
                {
                    totalQuads++;
                }
            }
        }
        return totalQuads;
    }

    //Reset Mesh Data To 0
    public void Vertices_Reset()
    {
        // Continuing the "Hi\nA" example, 4 layer quads plus 1 FullSize slot give 5 quads, 20
        // vertices and 30 triangle indices (two triangles per quad).
        TotalQuads = Glyphs_GetTotalQuads();

        TotalQuads++; //Space For FullSize Quad

        TotalVerts = TotalQuads * 4;
        TotalTris = TotalQuads * 6;

        // Every per-vertex array is reallocated at the new size, so the old contents are discarded
        // on each rebuild.
        vertices = new Vector3[TotalVerts];
        uv1 = new Vector2[TotalVerts];
        uv2 = new Vector2[TotalVerts];
        uv3 = new Vector2[TotalVerts];
        colors = new Color[TotalVerts];

        normals = new Vector3[TotalVerts];
        tangents = new Vector4[TotalVerts];

        Indexes_Reset();

        // Lines is cleared here as well as in Glyphs_Reset, so Glyphs_Format always starts from an
        // empty line list.
        Lines.Clear();

        Tris_Reset();
    }

    /// <summary>
    /// Keeps the submesh entries but empties their index lists and resets each entry's cursor, so
    /// the submesh count stays the same across rebuilds.
    /// </summary>
    public void Tris_Reset()
    {
        for (int i = 0; i < trianglesList.Count; i++)
        {
            trianglesList[i].idx = 0;
            trianglesList[i].tris.Clear();
        }
    }

    public void Indexes_Reset()
    {
        vert_idx = 0;
        uv1_idx = 0;
        uv2_idx = 0;
        uv3_idx = 0;
        clr_idx = 0;
        chan_idx = 0;
    }


    /// <summary>
    /// Lays out the given text without building a mesh and returns (width, height), using the same
    /// rules as Glyphs_Format.
    /// </summary>
    public Vector2 GetEstimateSize(string Text)
    {
        // Assigning the public field makes the measured string the new EstimateText, and the reset
        // re-parses it into EstimateGlyphs.
        EstimateText = Text;
        EstimateGlyphs_Reset();

        kissGlyph glyph;

        FormatData1 fd1 = new FormatData1();
        fd1.posX = 0;
        // posY starts at LineSpacing and moves downward, becoming more negative, for each new
        // line. The height returned at the end is the negated final posY.
        fd1.posY = this.Parent.LineSpacing;

        fd1.lineNumber = 0;
        fd1.charNumber = 0;
        fd1.MaxWidth = 0;
        fd1.MaxCharHeight = 0;

        // Word and character wrapping only break lines when this flag is set.
        fd1.doWidthSizeCheck = false;
        // Wrapping only applies when the parent width is not sized to the Text; a computed width grows to
        // fit instead.
        if (Parent.ResizeWidthTo != kissObject.ResizeTo.Text)
        {
            fd1.doWidthSizeCheck = true;
        }

        fd1.Word_Wrapping = false;
        fd1.Char_Wrapping = false;
        if (Parent.TextWrapping == kissText.WrapType.Word)
        {
            fd1.Word_Wrapping = true;
        }
        else if (Parent.TextWrapping == kissText.WrapType.Character)
        {
            fd1.Char_Wrapping = true;
        }

        for (fd1.idx = 0; fd1.idx < EstimateGlyphs.Count; fd1.idx++)
        {
            // Guards against reading past the end after RemoveAt shrinks the list.
            if (fd1.idx > EstimateGlyphs.Count - 1)
                continue;

            glyph = EstimateGlyphs[fd1.idx];

            if (glyph == null)
            {
                EstimateGlyphs.RemoveAt(fd1.idx);
                continue;
            }

            // Glyphs whose selected font is missing take no part in the layout.
            if (glyph.isBMFont == true && glyph.BitmapFont == null)
                continue;
            if (glyph.isBMFont == false && glyph.UnityFont == null)
                continue;

            if (glyph.isBMFont == false)
            {
                if (glyph.UnityFont.characterInfo.Length == 0)
                    glyph.UnityFont.RequestCharactersInTexture(" ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890-=`[]\\;',./~!@#$%^&*()_+{}|:\"<>?");
            }

            fd1.currentChr = Convert.ToChar(glyph.CharID);

            // Word wrapping is only considered at a glyph whose previous glyph is a space, meaning
            // at the start of a word.
            fd1.wasLastCharASpace = false;
            if (fd1.idx > 0)
            {
                fd1.wasLastCharASpace = EstimateGlyphs[fd1.idx - 1].Char == " ";
            }

            // Font data is refreshed for every non-newline glyph. A bitmap glyph with a resolved
            // CharIndex reloads its entry from the font's Chars list instead of looking it up by
            // character.
            if (glyph.type != kissGlyphType.NewLine)
            {
                if (glyph.isBMFont == true)
                {
                    if (glyph.CharIndex == -1)
                    {
                        glyph.CharIndex = glyph.BitmapFont.GetCharacterInfo(fd1.currentChr, ref glyph.BitmapFontChar);
                    }
                    else
                    {
                        glyph.BitmapFontChar = glyph.BitmapFont.Chars[glyph.CharIndex];
                    }
                }
                else
                {
                    glyph.UnityFont.GetCharacterInfo(fd1.currentChr, out glyph.CharInfo);
                }
            }

            // Newline and FullSize glyphs always pass; a Char glyph needs font data, either a
            // BitmapFontChar or a dynamic CharInfo with index > 0.
            if (
                   glyph.type != kissGlyphType.Char
                   ||
                   (glyph.isBMFont == true && (glyph.BitmapFontChar != null))
                   ||
                   (glyph.isBMFont == false && glyph.CharInfo.index > 0)
                   )
            {
                glyph.LineNumber = fd1.lineNumber;
                glyph.CharNumber = fd1.charNumber;

                if (glyph.isBMFont == true && glyph.KernIndex == -1)
                {
                    //Update Glyph
                    if (fd1.idx > 0)
                    {
                        fd1.previousChr = Convert.ToChar(EstimateGlyphs[fd1.idx - 1].CharID);
                        glyph.KernIndex = glyph.BitmapFont.GetKerningInfo(fd1.previousChr, fd1.currentChr, ref glyph.BitmapFontKern);
                    }
                }

                // A newline records the widest line so far, closes the current line and moves posY
                // down by the font's lineHeight plus LineSpacing. For example, with LineSpacing 2
                // and lineHeight 20, posY goes from 2 to -20.
                if (glyph.type == kissGlyphType.NewLine)
                {
                    if (fd1.MaxWidth < fd1.posX)
                        fd1.MaxWidth = fd1.posX;

                    fd1.lineNumber++;
                    fd1.charNumber = 0;
                    fd1.posX = 0;
                    //Lines Data
                    kissLine newLine = new kissLine();


                    if (glyph.isBMFont)
                    {
                        if (fd1.MaxCharHeight < glyph.BitmapFont.lineHeight)
                        {
                            fd1.MaxCharHeight = (int)glyph.BitmapFont.lineHeight;
                        }
                    }
                    else
                    {
                        if (fd1.MaxCharHeight < glyph.UnityFont.lineHeight)
                        {
                            fd1.MaxCharHeight = glyph.UnityFont.lineHeight;
                        }
                    }

                    newLine.MaxCharHeight = fd1.MaxCharHeight;
                    newLine.OffsetY = fd1.posY;
                    newLine.CharBegin = fd1.lineCharBegin;
                    newLine.CharEnd = fd1.lineCharEnd;
                    EstimateLines.Add(newLine);

                    if (glyph.isBMFont)
                    {
                        fd1.posY -= (int)glyph.BitmapFont.lineHeight + this.Parent.LineSpacing;
                    }
                    else
                    {
                        fd1.posY -= glyph.UnityFont.lineHeight + this.Parent.LineSpacing;
                    }
                    fd1.MaxCharHeight = 0;
                }
                else
                {


                    // Closes the layout with the last line's height: the tallest line height seen
                    // on that line, or, if the line is empty, the line height of the glyph before
                    // last. The result is stored in EstimateSize.
                    if (glyph.type == kissGlyphType.FullSize)
                    {
                        int height_to_use = fd1.posY;
                        if (fd1.MaxCharHeight == 0)
                        {
                            if (glyph.isBMFont)
                            {
                                if (EstimateGlyphs.Count > 1 && EstimateGlyphs[EstimateGlyphs.Count - 2].BitmapFont != null)
                                {
                                    height_to_use -= (int)EstimateGlyphs[EstimateGlyphs.Count - 2].BitmapFont.lineHeight + this.Parent.LineSpacing;
                                }
                            }else
                            {
                                if(EstimateGlyphs.Count > 1 && EstimateGlyphs[EstimateGlyphs.Count - 2].UnityFont != null)
                                {
                                    height_to_use -= (EstimateGlyphs[EstimateGlyphs.Count - 2].UnityFont.lineHeight + this.Parent.LineSpacing);
                                }
                            }
                        }
                        else
                            height_to_use -= fd1.MaxCharHeight + this.Parent.LineSpacing;


                        
                        Parent.Text_WidthClamp(ref fd1.MaxWidth);

                        EstimateSize = new Vector2(fd1.MaxWidth, -height_to_use);


                        kissLine newLine = new kissLine();
                        newLine.MaxCharHeight = fd1.MaxCharHeight;
                        newLine.OffsetY = fd1.posY;
                        newLine.CharBegin = fd1.lineCharBegin;
                        fd1.lineCharEnd = fd1.idx;
                        newLine.CharEnd = fd1.lineCharEnd;
                        EstimateLines.Add(newLine);
                    }
                    else
                    {
                        // At a word start, if the whole next word would reach the box width, the
                        // line breaks before this glyph is advanced. With Width 100, posX 80 and a
                        // 25-wide word, 105 >= 100, so the glyph starts the new line at posX 0.
                        if (fd1.doWidthSizeCheck == true && fd1.Word_Wrapping && fd1.wasLastCharASpace == true)
                        {
                            Vector2 nextWordSize = GetNextWordSize(fd1.idx, EstimateGlyphs);
                            if (fd1.posX + nextWordSize.x >= Parent.Width)
                            {
                                fd1.lineNumber++;
                                fd1.lineCharEnd = fd1.idx;//Include this Char in current line then
                                fd1.charNumber = 0;
                                fd1.posX = 0;

                                //Lines Data
                                kissLine newLine = new kissLine();

                                if (glyph.isBMFont)
                                {
                                    if (fd1.MaxCharHeight < glyph.BitmapFont.lineHeight)
                                    {
                                        fd1.MaxCharHeight = (int)glyph.BitmapFont.lineHeight;
                                    }
                                }
                                else
                                {
                                    if (fd1.MaxCharHeight < glyph.UnityFont.lineHeight)
                                    {
                                        fd1.MaxCharHeight = glyph.UnityFont.lineHeight;
                                    }
                                }

                                newLine.MaxCharHeight = fd1.MaxCharHeight;
                                newLine.OffsetY = fd1.posY;
                                newLine.CharBegin = fd1.lineCharBegin;
                                newLine.CharEnd = fd1.lineCharEnd;
                                EstimateLines.Add(newLine);

                                if (glyph.isBMFont)
                                {
                                    fd1.posY -= (int)glyph.BitmapFont.lineHeight + this.Parent.LineSpacing;
                                }
                                else
                                {
                                    fd1.posY -= glyph.UnityFont.lineHeight + this.Parent.LineSpacing;
                                }
                                fd1.MaxCharHeight = 0;

                                fd1.lineCharBegin = fd1.idx + 1;//After this char we start new
                                
                            }
                        }
                        

                        // Advance is xAdvance plus the kerning amount when a pair was found, plus
                        // the parent's CharSpacing.
                        if (glyph.isBMFont)
                        {
                            if (glyph.BitmapFontKern != null)
                            {
                                fd1.posX += (int)glyph.BitmapFontChar.xAdvance + (int)glyph.BitmapFontKern.Amount + Parent.CharSpacing;
                            }
                            else
                            {
                                fd1.posX += (int)glyph.BitmapFontChar.xAdvance + Parent.CharSpacing;
                            }
                        }
                        else
                        {
                            fd1.posX += glyph.CharInfo.advance + Parent.CharSpacing;
                        }

                        if (fd1.MaxWidth < fd1.posX)
                            fd1.MaxWidth = fd1.posX;

                        // Looks ahead at the next glyph's width for character wrapping. A bitmap
                        // next glyph is only read when its CharIndex falls inside the font's Chars
                        // list; otherwise the width stays 0.
                        int nextGlyphWidth = 0;
                        if (fd1.idx + 1 < EstimateGlyphs.Count && EstimateGlyphs[fd1.idx + 1].type != kissGlyphType.FullSize)
                        {
                            if (glyph.isBMFont)
                            {
                                if (EstimateGlyphs[fd1.idx + 1].CharIndex >= 0 && EstimateGlyphs[fd1.idx + 1].CharIndex < EstimateGlyphs[fd1.idx + 1].BitmapFont.Chars.Count)
                                {
                                    nextGlyphWidth = (fd1.idx +1) < EstimateGlyphs.Count ? EstimateGlyphs[fd1.idx + 1].BitmapFont.Chars[EstimateGlyphs[fd1.idx + 1].CharIndex].width : 0;
                                }
                            }
                            else
                            {
                                nextGlyphWidth = fd1.idx + 1 < EstimateGlyphs.Count ? EstimateGlyphs[fd1.idx + 1].CharInfo.glyphWidth : 0;
                            }
                        }

                        // Character wrapping breaks after this glyph when the next glyph would
                        // reach the width, but not before the last glyph or a newline. With Width
                        // 100, posX 92 and a next width of 10, 102 >= 100, so the line breaks. The
                        // continue then skips the char count and line-height update for this
                        // glyph.
                        if (fd1.posX + nextGlyphWidth >= Parent.Width)
                        {
                            bool isLastChar = fd1.idx + 1 == EstimateGlyphs.Count;
                            bool isNextCharLine = fd1.idx + 1 < EstimateGlyphs.Count ? EstimateGlyphs[fd1.idx + 1].type == kissGlyphType.NewLine : false;
                            if (fd1.doWidthSizeCheck == true && fd1.Char_Wrapping == true && isLastChar == false && isNextCharLine == false)
                            {
                                fd1.lineNumber++;
                                fd1.charNumber = 0;
                                fd1.posX = 0;
                                if (glyph.isBMFont)
                                {
                                    fd1.posY -= (int)glyph.BitmapFont.lineHeight + this.Parent.LineSpacing;
                                }
                                else
                                {
                                    fd1.posY -= glyph.UnityFont.lineHeight + this.Parent.LineSpacing;
                                }
                                fd1.MaxCharHeight = 0;
                                continue;
                            }
                        }
                    }

                    // Line height tracks the largest font lineHeight seen on the current line.
                    fd1.charNumber++;

                    if (glyph.isBMFont)
                    {
                        if (fd1.MaxCharHeight < glyph.BitmapFont.lineHeight)
                        {
                            fd1.MaxCharHeight = (int)glyph.BitmapFont.lineHeight;
                        }
                    }
                    else
                    {
                        if (fd1.MaxCharHeight < glyph.UnityFont.lineHeight)
                        {
                            fd1.MaxCharHeight = glyph.UnityFont.lineHeight;
                        }
                    }
                }
            }
        }



        // Adds the height of the final line after the loop. For "AB" with lineHeight 20 and
        // LineSpacing 2, posY is 2, then becomes 2 - 22 = -20, and the height is 20. For "AB\n",
        // posY is already -20 after the newline and MaxCharHeight is 0, so the line height of the
        // glyph before last ('B') is used, giving -42 and a height of 42.
        if (fd1.MaxCharHeight == 0)
        {
            if (EstimateGlyphs.Count >= 2)
            {
                if (EstimateGlyphs[EstimateGlyphs.Count - 2].isBMFont)
                {
                    if (EstimateGlyphs.Count > 1 && EstimateGlyphs[EstimateGlyphs.Count - 2].BitmapFont != null) //If it's the last char, we want to pull from the previous char
                    {
                        fd1.posY -= (int)EstimateGlyphs[EstimateGlyphs.Count - 2].BitmapFont.lineHeight + this.Parent.LineSpacing;
                    }
                }
                else
                {
                    if (EstimateGlyphs.Count > 1 && EstimateGlyphs[EstimateGlyphs.Count - 2].UnityFont != null) //If it's the last char, we want to pull from the previous char
                    {
                        fd1.posY -= (EstimateGlyphs[EstimateGlyphs.Count - 2].UnityFont.lineHeight + this.Parent.LineSpacing);
                    }
                }
            }
        }
        else
        {
            fd1.posY -= (fd1.MaxCharHeight + this.Parent.LineSpacing);
        }

        // The parent clamps the measured width by reference before it is returned.
        Parent.Text_WidthClamp(ref fd1.MaxWidth);
        return new Vector2(fd1.MaxWidth, -fd1.posY);
    }



    /// <summary>
    /// Calls Colors_Update on every glyph except newlines, including the FullSize quad.
    /// </summary>
    public void Glyphs_Colors_Update()
    {
        for (int i = 0; i < Glyphs.Count; i++)
        {
            if (Glyphs[i].type != kissGlyphType.NewLine)
            {
                Glyphs[i].Colors_Update();
            }
        }
    }

    //Positions all the glyphs
    public void Glyphs_Format()
    {
        // Lays out Glyphs in one pass: it keeps a pen at (posX, posY), records a kissLine for
        // every explicit or wrapped line break, sets each glyph's Pos, LineNumber, CharNumber and
        // AdvanceXBy, and calls ReMesh. It then writes the size to the parent and shifts glyph and
        // line y values so that the first line hangs from the top of the box. Glyphs_Reset and
        // Vertices_Reset must have run first.
        kissGlyph glyph;
        FormatData1 fd1 = new FormatData1();
        fd1.posX = 0;
        fd1.posY = this.Parent.LineSpacing;

        fd1.lineNumber = 0;
        fd1.charNumber = 0;
        fd1.MaxCharHeight = 0;
        fd1.lineCharBegin = 0;
        fd1.lineCharEnd = 0;
        fd1.idx = 0;
        fd1.wasLastCharASpace = false;

        // Unlike GetEstimateSize, which starts its width at 0, this pass starts from the clamped
        // parent width, so Size.x never falls below it.
        fd1.MaxWidth = Parent.Width; //Set width minimum must be same or greater than set width
        fd1.doWidthSizeCheck = false;
        Parent.Text_WidthClamp(ref fd1.MaxWidth);

        if (Parent.ResizeWidthTo != kissObject.ResizeTo.Text)
        {
            fd1.doWidthSizeCheck = true;
        }

        fd1.Word_Wrapping = false;
        fd1.Char_Wrapping = false;
        // (-1, -1) stays in place until the FullSize branch sets a real size; the block after the
        // loop checks for it.
        Size = new Vector2(-1, -1);
        if (Parent.TextWrapping == kissText.WrapType.Word)
        {
            fd1.Word_Wrapping = true;
        }
        else if (Parent.TextWrapping == kissText.WrapType.Character)
        {
            fd1.Char_Wrapping = true;
        }

        for (fd1.idx = 0; fd1.idx < Glyphs.Count; fd1.idx++)
        {
            if (fd1.idx > Glyphs.Count - 1)
                continue;

            glyph = Glyphs[fd1.idx];

            // A null entry is removed from Glyphs itself, which shifts the remaining glyphs down
            // by one.
            if (glyph == null)
            {
                Glyphs.RemoveAt(fd1.idx);
                continue;
            }

            if (glyph.isBMFont == true && glyph.BitmapFont == null)
                continue;
            if (glyph.isBMFont == false && glyph.UnityFont == null)
                continue;

            if (glyph.isBMFont == false)
            {
                if (glyph.UnityFont.characterInfo.Length == 0)
                    glyph.UnityFont.RequestCharactersInTexture(" ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890-=`[]\\;',./~!@#$%^&*()_+{}|:\"<>?");
            }

            // The character is re-resolved against the glyph's current font on every format.
            // BitmapFontChanged relies on this, because a CharIndex of -1 forces a fresh lookup.
            fd1.currentChr = Convert.ToChar(glyph.CharID);

            fd1.wasLastCharASpace = false;
            if (fd1.idx > 0)
            {
                fd1.wasLastCharASpace = Glyphs[fd1.idx - 1].Char == " ";
            }

            if (glyph.type != kissGlyphType.NewLine)
            {
                if (glyph.isBMFont == true)
                {
                    if (glyph.CharIndex == -1)
                    {
                        glyph.CharIndex = glyph.BitmapFont.GetCharacterInfo(fd1.currentChr, ref glyph.BitmapFontChar);
                    }
                    else
                    {
                        glyph.BitmapFontChar = glyph.BitmapFont.Chars[glyph.CharIndex];
                    }
                }
                else
                {
                    glyph.UnityFont.GetCharacterInfo(fd1.currentChr, out glyph.CharInfo);
                }
            }

            //Qualify
            if (
                glyph.type != kissGlyphType.Char
                ||
                (glyph.isBMFont == true && (glyph.BitmapFontChar != null))
                ||
                (glyph.isBMFont == false && glyph.CharInfo.index > 0)
                )
                {
                glyph.LineNumber = fd1.lineNumber;
                glyph.CharNumber = fd1.charNumber;

                // Kerning is only looked up while KernIndex is -1, so a glyph keeps its pair from
                // parsing across later formats.
                if (glyph.isBMFont == true && glyph.KernIndex == -1)
                {
                    //Update Glyph
                    if (fd1.idx > 0)
                    {
                        fd1.previousChr = Convert.ToChar(Glyphs[fd1.idx - 1].CharID);
                        glyph.KernIndex = glyph.BitmapFont.GetKerningInfo(fd1.previousChr, fd1.currentChr, ref glyph.BitmapFontKern);
                    }
                }

                if (glyph.type == kissGlyphType.NewLine)
                {
                    if (fd1.MaxWidth < fd1.posX)
                        fd1.MaxWidth = fd1.posX;

                    fd1.lineNumber++;
                    fd1.lineCharEnd = fd1.idx;
                    fd1.charNumber = 0;
                    fd1.posX = 0;
                    //Lines Data
                    kissLine newLine = new kissLine();


                    if (glyph.isBMFont)
                    {
                        if (fd1.MaxCharHeight < glyph.BitmapFont.lineHeight)
                        {
                            fd1.MaxCharHeight = (int)glyph.BitmapFont.lineHeight;
                        }
                    }
                    else
                    {
                        if (fd1.MaxCharHeight < glyph.UnityFont.lineHeight)
                        {
                            fd1.MaxCharHeight = glyph.UnityFont.lineHeight;
                        }
                    }

                    newLine.MaxCharHeight = fd1.MaxCharHeight;
                    newLine.OffsetY = fd1.posY;
                    newLine.CharBegin = fd1.lineCharBegin;
                    newLine.CharEnd = fd1.lineCharEnd;
                    Lines.Add(newLine);

                    if (glyph.isBMFont)
                    {
                        fd1.posY -= (int)glyph.BitmapFont.lineHeight + this.Parent.LineSpacing;
                    }
                    else
                    {
                        fd1.posY -= glyph.UnityFont.lineHeight + this.Parent.LineSpacing;
                    }
                    fd1.MaxCharHeight = 0;
                    fd1.lineCharBegin = fd1.idx + 1;
                }
                else
                {
                    // Width is recorded before the FullSize check, so the final line's width is
                    // included when the layout closes.
                    if (fd1.MaxWidth < fd1.posX)
                        fd1.MaxWidth = fd1.posX;

                    // The FullSize quad is the last glyph, so this branch closes the layout: it
                    // takes the final line height, sets Size, copies the size to the parent for
                    // any axis sized to Text, clamps both axes, records the last line and fits the
                    // quad to the box.
                    if (glyph.type == kissGlyphType.FullSize)
                    {
                        int height_to_use = fd1.posY;

                        // With LineSpacing 2, lineHeight 20 and the single line "AB", posY is 2
                        // and MaxCharHeight is 20, so height_to_use = 2 - 22 = -20 and Size.y is
                        // 20. An empty last line instead uses the line height of the glyph before
                        // the FullSize quad.
                        if (fd1.MaxCharHeight == 0)
                        {
                            if (glyph.isBMFont)
                            {
                                if (Glyphs.Count > 1 && Glyphs[Glyphs.Count - 2].BitmapFont != null)
                                {
                                    height_to_use -= (int)Glyphs[Glyphs.Count - 2].BitmapFont.lineHeight + this.Parent.LineSpacing;
                                }
                            }else
                            {
                                if(Glyphs.Count > 1 && Glyphs[Glyphs.Count - 2].UnityFont != null)
                                {
                                    height_to_use -= (Glyphs[Glyphs.Count - 2].UnityFont.lineHeight + this.Parent.LineSpacing);
                                }
                            }
                        }
                        else
                            height_to_use -= fd1.MaxCharHeight + this.Parent.LineSpacing;


                        Size = new Vector2(fd1.MaxWidth, -height_to_use);
                        // With a width sized to the Text the parent takes the laid-out width; either way
                        // the width is clamped afterwards.
                        if (Parent.ResizeWidthTo == kissObject.ResizeTo.Text)
                        {
                            Parent.Width = (int)Size.x;
                        }
                        // The clamp is applied whether or not the width was just taken from the
                        // text, so a fixed width is also kept within the parent's limits.
                        int MaxWidth_Clamped = this.Parent.Width;
                        Parent.Text_WidthClamp(ref MaxWidth_Clamped);
                        Parent.Width = MaxWidth_Clamped;

                        if (Parent.ResizeHeightTo == kissObject.ResizeTo.Text)
                        {
                            Parent.Height = (int)Size.y;
                        }
                        int MaxHeight_Clamped = Parent.Height;
                        Parent.Text_HeightClamp(ref MaxHeight_Clamped);
                        Parent.Height = MaxHeight_Clamped;


                        // The last line runs from lineCharBegin to the FullSize quad's own index.
                        kissLine newLine = new kissLine();
                        newLine.MaxCharHeight = fd1.MaxCharHeight;
                        newLine.OffsetY = fd1.posY;
                        newLine.CharBegin = fd1.lineCharBegin;
                        fd1.lineCharEnd = fd1.idx;
                        newLine.CharEnd = fd1.lineCharEnd;
                        Lines.Add(newLine);

                        //Resize fullsize quad
                        {
                            // This is the same FullSize glyph. Its quad sits at the origin and is
                            // given the parent's final width and height, after the clamping above.
                            glyph = Glyphs[Glyphs.Count - 1];
                            glyph.Pos.x = 0;//Fullsize quad always touches the top left...
                            glyph.Pos.y = 0;
                            glyph.Pos.z = 0;
                            glyph.layers[0].Width = glyph.TextMesh.Parent.Width;
                            glyph.layers[0].Height = glyph.TextMesh.Parent.Height;
                        }
                        
                    }
                    else
                    {



                        // Same word-start wrap rule as the estimate pass. Here the glyph's
                        // LineNumber and CharNumber are also moved to the new line, while the line
                        // record still ends at this glyph's index.
                        if (fd1.doWidthSizeCheck == true && fd1.Word_Wrapping && fd1.wasLastCharASpace == true)
                        {
                            Vector2 nextWordSize = GetNextWordSize(fd1.idx, Glyphs);
                            if (fd1.posX + nextWordSize.x >= Parent.Width)
                            {
                                fd1.lineNumber++;
                                fd1.lineCharEnd = fd1.idx;//Include this Char in current line then
                                fd1.charNumber = 0;
                                fd1.posX = 0;
                                glyph.LineNumber = fd1.lineNumber;
                                glyph.CharNumber = fd1.charNumber;

                                //Lines Data
                                kissLine newLine = new kissLine();

                                if (glyph.isBMFont)
                                {
                                    if (fd1.MaxCharHeight < glyph.BitmapFont.lineHeight)
                                    {
                                        fd1.MaxCharHeight = (int)glyph.BitmapFont.lineHeight;
                                    }
                                }
                                else
                                {
                                    if (fd1.MaxCharHeight < glyph.UnityFont.lineHeight)
                                    {
                                        fd1.MaxCharHeight = glyph.UnityFont.lineHeight;
                                    }
                                }

                                newLine.MaxCharHeight = fd1.MaxCharHeight;
                                newLine.OffsetY = fd1.posY;
                                newLine.CharBegin = fd1.lineCharBegin;
                                newLine.CharEnd = fd1.lineCharEnd;
                                Lines.Add(newLine);

                                if (glyph.isBMFont)
                                {
                                    fd1.posY -= ((int)glyph.BitmapFont.lineHeight + this.Parent.LineSpacing);
                                }
                                else
                                {
                                    fd1.posY -= glyph.UnityFont.lineHeight + this.Parent.LineSpacing;
                                }
                                fd1.MaxCharHeight = 0;

                                fd1.lineCharBegin = fd1.idx + 1;//After this char we start new
                                
                            }
                        }
                        


                        // For bitmap fonts, x is posX plus the character's xOffset and any
                        // kerning. y places the glyph's bottom at lineHeight - (yOffset + height)
                        // above posY: with posY 2, lineHeight 20, yOffset 4 and height 12, y = 2 +
                        // 20 - 16 = 6.
                        if (glyph.isBMFont)
                        {
                            if (glyph.BitmapFontKern != null)
                            {
                                glyph.Pos.x = fd1.posX + (int)glyph.BitmapFontChar.xOffset + (int)glyph.BitmapFontKern.Amount;
                                glyph.Pos.y = fd1.posY + (glyph.BitmapFont.lineHeight - ((int)glyph.BitmapFontChar.yOffset + glyph.BitmapFontChar.height));
                            }
                            else
                            {
                                glyph.Pos.x = fd1.posX + (int)glyph.BitmapFontChar.xOffset;
                                glyph.Pos.y = fd1.posY + (glyph.BitmapFont.lineHeight - ((int)glyph.BitmapFontChar.yOffset + glyph.BitmapFontChar.height));
                            }

                        }
                        else
                        {
                            // For dynamic fonts, x is posX plus minX, and y is posY plus
                            // (lineHeight - ascent) plus minY. With posY 2, lineHeight 20, ascent
                            // 16 and minY -3, y = 2 + 4 - 3 = 3.
                            glyph.Pos.x = fd1.posX + glyph.CharInfo.minX;

                            int calculated_height = glyph.UnityFont.lineHeight - glyph.UnityFont.ascent;

                            glyph.Pos.y = fd1.posY + calculated_height + glyph.CharInfo.minY;
                        }
                    }

                    if (glyph.isBMFont)
                    {
                        if (fd1.MaxCharHeight < glyph.BitmapFont.lineHeight)
                        {
                            fd1.MaxCharHeight = (int)glyph.BitmapFont.lineHeight;
                        }
                    }
                    else
                    {
                        if (fd1.MaxCharHeight < glyph.UnityFont.lineHeight)
                        {
                            fd1.MaxCharHeight = glyph.UnityFont.lineHeight;
                        }
                    }

                    // ReMesh runs after Pos is set, so it sees the final x but the y from before
                    // the top-padding shift applied after the loop.
                    glyph.ReMesh();

                    // AdvanceXBy stores the font advance, including kerning but not CharSpacing,
                    // while the pen moves by the advance plus CharSpacing.
                    if (glyph.type != kissGlyphType.FullSize)
                    {
                        if (glyph.isBMFont == true)
                        {
                            if (glyph.BitmapFontKern != null)
                            {
                                glyph.AdvanceXBy = (int)glyph.BitmapFontChar.xAdvance + (int)glyph.BitmapFontKern.Amount;
                                fd1.posX += (int)glyph.BitmapFontChar.xAdvance + (int)glyph.BitmapFontKern.Amount + Parent.CharSpacing;
                            }
                            else
                            {
                                glyph.AdvanceXBy = (int)glyph.BitmapFontChar.xAdvance;
                                fd1.posX += (int)glyph.BitmapFontChar.xAdvance + Parent.CharSpacing;
                            }
                        }
                        else
                        {
                            glyph.AdvanceXBy = glyph.CharInfo.advance;
                            fd1.posX = fd1.posX + (glyph.CharInfo.advance + Parent.CharSpacing);
                        }

                        // The lookahead width comes from the next glyph's BitmapFontChar or
                        // CharInfo, as filled in during parsing.
                        int nextQuadWidth = 0;
                        if (fd1.idx + 1 < Glyphs.Count && Glyphs[fd1.idx + 1].type != kissGlyphType.FullSize)
                        {
                            if (glyph.isBMFont)
                            {
                                if (fd1.idx + 1 < Glyphs.Count)
                                {
                                    if (Glyphs[fd1.idx + 1].BitmapFontChar != null)
                                        nextQuadWidth = Glyphs[fd1.idx + 1].BitmapFontChar.width;
                                }
                                else
                                {
                                    nextQuadWidth = 0;
                                }
                            }
                            else
                            {
                                nextQuadWidth = fd1.idx + 1 < Glyphs.Count ? Glyphs[fd1.idx + 1].CharInfo.glyphWidth : 0;
                            }
                        }

                        // Character wrap: closes the line at this glyph and starts the next one
                        // after it. Glyphs[idx + 1] exists here because the FullSize quad is
                        // always last and never reaches this branch. The continue skips the char
                        // count for this glyph.
                        if (fd1.posX + nextQuadWidth >= Parent.Width) 
                        {
                            bool isLastChar = Glyphs[fd1.idx + 1].type == kissGlyphType.FullSize;
                            bool isNextCharLine = Glyphs[fd1.idx + 1].type == kissGlyphType.NewLine;
                            if (fd1.doWidthSizeCheck == true && fd1.Char_Wrapping == true && isLastChar == false && isNextCharLine == false)
                            {
                                fd1.lineNumber++;
                                fd1.lineCharEnd = fd1.idx;
                                fd1.charNumber = 0;
                                fd1.posX = 0;

                                //Lines Data
                                kissLine newLine = new kissLine();

                                if (glyph.isBMFont)
                                {
                                    if (fd1.MaxCharHeight < glyph.BitmapFont.lineHeight)
                                    {
                                        fd1.MaxCharHeight = (int)glyph.BitmapFont.lineHeight;
                                    }
                                }
                                else
                                {
                                    if (fd1.MaxCharHeight < glyph.UnityFont.lineHeight)
                                    {
                                        fd1.MaxCharHeight = glyph.UnityFont.lineHeight;
                                    }
                                }

                                newLine.MaxCharHeight = fd1.MaxCharHeight;
                                newLine.OffsetY = fd1.posY;
                                newLine.CharBegin = fd1.lineCharBegin;
                                newLine.CharEnd = fd1.lineCharEnd;
                            
                                Lines.Add(newLine);

                                if (glyph.isBMFont)
                                {
                                    fd1.posY -= (int)glyph.BitmapFont.lineHeight + this.Parent.LineSpacing;
                                }
                                else
                                {
                                    fd1.posY -= glyph.UnityFont.lineHeight + this.Parent.LineSpacing;
                                }
                                fd1.MaxCharHeight = 0;

                                fd1.lineCharBegin = fd1.idx + 1;//After this char we start new
                                continue;
                            }
                        }
                    }

                    fd1.charNumber++;
                }
            }
        }

        // Fallback for when the FullSize branch never ran: the same final-height, size and clamp
        // logic, using the glyph before last for an empty final line.
        if (Size.x == -1 && Size.y == -1)
        {
            int height_to_use = fd1.posY;
            if (fd1.MaxCharHeight == 0)
            {
                if (Glyphs[Glyphs.Count - 2].isBMFont)
                {
                    if (Glyphs.Count > 1 && Glyphs[Glyphs.Count - 2].BitmapFont != null) //If it's the last char, we want to pull from the previous char
                    {
                        height_to_use -= (int)Glyphs[Glyphs.Count - 2].BitmapFont.lineHeight + this.Parent.LineSpacing;
                    }
                }
                else
                {
                    if (Glyphs.Count > 1 && Glyphs[Glyphs.Count - 2].UnityFont != null) //If it's the last char, we want to pull from the previous char
                    {
                        height_to_use -= (Glyphs[Glyphs.Count - 2].UnityFont.lineHeight + this.Parent.LineSpacing);
                    }
                }
            }
            else
                height_to_use -= fd1.MaxCharHeight + this.Parent.LineSpacing;


           
            Size = new Vector2(fd1.MaxWidth, -height_to_use);
            if (Parent.ResizeWidthTo == kissObject.ResizeTo.Text)
            {
                Parent.Width = (int)Size.x;
            }
            int MaxWidth_Clamped = this.Parent.Width;
            Parent.Text_WidthClamp(ref MaxWidth_Clamped);
            Parent.Width = MaxWidth_Clamped;

            if (Parent.ResizeHeightTo == kissObject.ResizeTo.Text)
            {
                Parent.Height = (int)Size.y;
            }
            int MaxHeight_Clamped = Parent.Height;
            Parent.Text_HeightClamp(ref MaxHeight_Clamped);
            Parent.Height = MaxHeight_Clamped;
        }


        //Moves text downwards to account for first lines overflow
        fd1.MaxCharHeight = 0;
        vert_idx = 0;

        // The first line's height plus LineSpacing, subtracted from the box height, gives the
        // downward shift that puts the first line at the top. With Height 100, a first-line height
        // of 20 and LineSpacing 2, padY is 78. This reads Lines[0], which the FullSize branch
        // guarantees exists.
        int mch = Lines[0].MaxCharHeight + Parent.LineSpacing;
        int padY = Parent.Height - mch;
        for (int i = 0; i < Glyphs.Count; i++)
        {
            // Newlines and the FullSize quad keep their y; every other glyph moves by padY.
            if (Glyphs[i].type != kissGlyphType.NewLine && Glyphs[i].type != kissGlyphType.FullSize)
            {
                Glyphs[i].Pos.y += padY;

                // Rewrites only the y of four consecutive vertices per shifted glyph: the first
                // two at Pos.y and the last two at Pos.y plus layer 0's height. This assumes
                // ReMesh wrote each glyph's quad in Glyphs order, starting at vertex 0.
                for (fd1.idx = 0; fd1.idx < 4; fd1.idx++)
                {
                    if (fd1.idx == 0)
                        vertices[vert_idx].y = Glyphs[i].Pos.y;
                    else if (fd1.idx == 1)
                        vertices[vert_idx].y = Glyphs[i].Pos.y;
                    else if (fd1.idx == 2)
                        vertices[vert_idx].y = Glyphs[i].Pos.y+ Glyphs[i].layers[0].Height;
                    else if (fd1.idx == 3)
                        vertices[vert_idx].y = Glyphs[i].Pos.y+ Glyphs[i].layers[0].Height;

                    vert_idx++;
                }
            }
        }
        
        // Line records get the same shift so that their OffsetY matches the moved glyphs.
        for (int i = 0; i < Lines.Count; i++)
        {
            Lines[i].OffsetY += padY;
        }
    }

    /// <summary>
    /// Closes the current line at fd1.idx and starts the next one, with the same bookkeeping as the
    /// inline wrap code in Glyphs_Format: it records the line range and height into Lines, drops
    /// posY by lineHeight plus LineSpacing, and moves lineCharBegin past this glyph.
    /// </summary>
    void Format_SetNewLine(FormatData1 fd1, kissGlyph glyph)
    {
        fd1.lineNumber++;
        fd1.lineCharEnd = fd1.idx;
        fd1.charNumber = 0;
        fd1.posX = 0;

        //Lines Data
        kissLine newLine = new kissLine();

        if (glyph.isBMFont)
        {
            if (fd1.MaxCharHeight < glyph.BitmapFont.lineHeight)
            {
                fd1.MaxCharHeight = (int)glyph.BitmapFont.lineHeight;
            }
        }
        else
        {
            if (fd1.MaxCharHeight < glyph.UnityFont.lineHeight)
            {
                fd1.MaxCharHeight = glyph.UnityFont.lineHeight;
            }
        }

        newLine.MaxCharHeight = fd1.MaxCharHeight;
        newLine.OffsetY = fd1.posY;
        newLine.CharBegin = fd1.lineCharBegin;
        newLine.CharEnd = fd1.lineCharEnd;
        
        Lines.Add(newLine);

        if (glyph.isBMFont)
        {
            fd1.posY -= (int)glyph.BitmapFont.lineHeight + this.Parent.LineSpacing;
        }
        else
        {
            fd1.posY -= glyph.UnityFont.lineHeight + this.Parent.LineSpacing;
        }
        fd1.MaxCharHeight = 0;

        fd1.lineCharBegin = fd1.idx + 1;//After this char we start new
    }

    /// <summary>
    /// Measures the word starting at startAt: it stops at a newline, the FullSize quad, or the
    /// glyph after a space, so a trailing space still counts in the width. It returns (-1, -1) when
    /// nothing is measured. It reads the glyph list it is given (Glyphs, or EstimateGlyphs from the
    /// estimate pass).
    /// </summary>
    internal Vector2 GetNextWordSize(int startAt, List<kissGlyph> Glyphs)
    {
        Vector2 size = new Vector2(-1, -1);
        bool lastCharWasASpace = false;
        kissGlyph glyph = null;
        int posX = 0;
        int MaxWidth = -1;
        int MaxCharHeight = -1;
        
        // Starting at startAt, the loop adds each glyph's advance plus CharSpacing and tracks the
        // tallest font lineHeight.
        for (int i = startAt; i < Glyphs.Count; i++)
        {
            glyph = Glyphs[i];

            //Qualify to be inline chars
            if (glyph.type == kissGlyphType.NewLine || glyph.type == kissGlyphType.FullSize)
            {
                break;
            }

            // The space test looks at the previous glyph, so the first glyph is always measured
            // and a space ends the word only after it has been counted. For "ab c" from index 0,
            // the loop measures 'a', 'b' and ' ', then stops at 'c'.
            if (i > startAt)
            {
                lastCharWasASpace = Glyphs[i - 1].Char == " ";
            }

            if (lastCharWasASpace == true)
            {
                break;
            }

            if (glyph.isBMFont == true)
            {
                if (glyph.BitmapFontKern != null)
                {
                    posX += (int)glyph.BitmapFontChar.xAdvance + (int)glyph.BitmapFontKern.Amount + Parent.CharSpacing;
                }
                else
                {
                    posX += (int)glyph.BitmapFontChar.xAdvance + Parent.CharSpacing;
                }

            }
            else
            {
                posX += glyph.CharInfo.advance + Parent.CharSpacing;
            }

            if (MaxWidth < posX)
                MaxWidth = posX;

            if (glyph.isBMFont)
            {
                if (MaxCharHeight < glyph.BitmapFont.lineHeight)
                {
                    MaxCharHeight = (int)glyph.BitmapFont.lineHeight;
                }
            }
            else
            {
                if (MaxCharHeight < glyph.UnityFont.lineHeight)
                {
                    MaxCharHeight = glyph.UnityFont.lineHeight;
                }
            }
        }
        // x is the measured width and y the tallest line height. Both stay -1 when the first glyph
        // is a newline or the FullSize quad, and word wrapping then compares posX - 1 with the
        // width.
        size = new Vector2(MaxWidth, MaxCharHeight);

        return size;

    }

    /// <summary>
    /// Full rebuild in a fixed order: rebuild glyphs, size the arrays from them, lay out only when
    /// the selected font exists, then upload to the mesh and fit the collider. Without a font the
    /// mesh still receives freshly allocated arrays from Vertices_Reset.
    /// </summary>
    public void Refresh()
    {
        Glyphs_Reset();
        Vertices_Reset();

        Text = Parent.Text;

        bool isValid = true;
        if (Parent.FontType == kissText.kissFontType.BitmapFont && Parent.BitmapFont == null)
        {
            isValid = false;
        }
        else if (Parent.FontType == kissText.kissFontType.UnityFont && Parent.UnityFont == null)
        {
            isValid = false;
        }


        if (isValid)
        {
            Glyphs_Format();
        }

        if(mesh_filt.sharedMesh != null)
        {
            // Clearing first drops the old triangles, so assigning a vertex array of a different
            // length does not conflict with stale indices; subMeshCount is set before SetTriangles
            // fills each submesh.
            mesh_filt.sharedMesh.Clear();


            mesh_filt.sharedMesh.subMeshCount = trianglesList.Count;

            mesh_filt.sharedMesh.vertices = vertices;
            mesh_filt.sharedMesh.uv = uv1;
            mesh_filt.sharedMesh.uv2 = uv2;
            mesh_filt.sharedMesh.uv3 = uv3;

            for (int i = 0; i < trianglesList.Count; i++)
            {
                // Each submesh gets its index list in trianglesList order.
                mesh_filt.sharedMesh.SetTriangles(trianglesList[i].tris.ToArray(), i);
            }

            mesh_filt.sharedMesh.colors = colors;
        }

        // The collider is found or added, made a trigger, sized to the parent's box with its
        // corner at the local origin (Width 200 and Height 50 give center (100, 25)), and left
        // disabled.
        if (box_cldr == null)
            box_cldr = this.gameObject.GetComponent<BoxCollider>();
        if (box_cldr == null)
            box_cldr = this.gameObject.AddComponent<BoxCollider>();
        if (box_cldr != null)
        {
            box_cldr.isTrigger = true;
            box_cldr.size = new Vector3(Parent.Width, Parent.Height, 0);
            box_cldr.center = new Vector3(Parent.Width/2.0f, Parent.Height/2.0f, 0);
            box_cldr.enabled = false;
        }
        if (ForceRefresh)
        {
            ForceRefresh = false;
        }
    }

    /// <summary>
    /// Points every existing glyph at the new dynamic font and updates the material. Layout is not
    /// redone here; that needs Refresh.
    /// </summary>
    public void UnityFontChanged()
    {
        for (int i = 0; i < Glyphs.Count; i++)
        {
            Glyphs[i].UnityFont = Parent.UnityFont;
        }
        Update_Material();
    }

    /// <summary>
    /// Points every glyph at the new bitmap font and sets CharIndex to -1, so the next
    /// Glyphs_Format looks each character up again in the new font. Then it updates the material.
    /// </summary>
    public void BitmapFontChanged()
    {
        for (int i = 0; i < Glyphs.Count; i++)
        {
            Glyphs[i].BitmapFont = Parent.BitmapFont;
            Glyphs[i].CharIndex = -1;
        }
        Update_Material();
    }

    public void Mesh_Verts_ApplyClipping()
    {
        // Logs when uv2 is empty or does not have one entry per vertex.
        if (uv2.Length == 0 || uv2.Length != vertices.Length)
        {
            Debug.Log("err", Parent);
        }

        // Restarts the uv2 and uv3 cursors so that the per-glyph clipping below writes from the
        // beginning of the arrays.
        uv2_idx = 0;
        uv3_idx = 0;
        for (int i = 0; i < Glyphs.Count; i++)
        {
            UniqueClipping_Set(i);
        }

        if (uv2.Length == 0 || uv2.Length != vertices.Length)
        {
            Debug.Log("err", Parent);
        }

        //Apply changes!
        if (mesh_filt.sharedMesh == null)
            return;
        // uv2 and uv3 are pushed to the mesh only when the mesh's existing channels match the
        // arrays' lengths, that is, when the mesh was last built from arrays of this size.
        if (mesh_filt.sharedMesh.uv2.Length == uv2.Length)
        {
            if (mesh_filt.sharedMesh.uv3.Length != uv3.Length)
                return;
            mesh_filt.sharedMesh.uv2 = uv2;
            mesh_filt.sharedMesh.uv3 = uv3;
        }

    }
    /// <summary>
    /// Applies clipping for one glyph by calling UniqueClipping_Set on each of its layers with that
    /// layer's index.
    /// </summary>
    private void UniqueClipping_Set(int idx)
    {
        kissTextData state_current = this.Parent.StateData[(int)this.Parent.CurrentState];
        kissTextData state_normal = this.Parent.StateData[(int)kissState.Normal];


        var glyph = Glyphs[idx];
        kissGlyphLayer layer = null;

        for (int k = 0; k < glyph.layers.Count; k++)
        {
            layer = glyph.layers[k];

            // Layers missing their back-references get them restored from the glyph before
            // clipping runs.
            if (layer.Glyph == null)
                layer.Glyph = glyph;
            if (layer.TextMesh == null)
                layer.TextMesh = glyph.TextMesh;

            layer.UniqueClipping_Set(k);
        }
    }
}
