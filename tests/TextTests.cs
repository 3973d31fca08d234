/*
 * Checks the text component's layout, wrapping, font lookup, material sharing, state colouring,
 * clipping and placement in scenes built with the SceneTest helpers. A test builds a camera, then
 * a group, layout or image, then the text, and sets properties before Play. It then reads back
 * sizes, mesh vertices, uvs, colours and renderer materials. Where a property changes after Play,
 * a test calls Refresh, Update_State or a utility setter before asserting. The clipping tests call
 * AddClipping only after Play and then Refresh, so the clip sides exist when the mesh is rebuilt.
 */
using System;
using UnityEngine;
using Xunit;
using galneZo;

public class TextTests : SceneTest
{
    // An engine font the host fills in: 'A', ' ' and '.' (the whole-area quad uses '.').
    static Font NewEngineFont(string textureName, int lineHeight = 20, int ascent = 16)
    {
        // The loaded material is copied, so setting mainTexture changes only this font's material
        // and not the resource asset. Each call also makes a new texture, so two fonts built here
        // can be told apart by reference.
        var mat = new Material(Resources.Load("Materials/kissText.ef.Blend", typeof(Material)) as Material);
        mat.mainTexture = new Texture2D(64, 64, TextureFormat.RGBA32, false) { name = textureName };
        // The space has only an advance of 5 and no glyph size. 'A' uses the left quarter and
        // upper half of the texture.
        return new Font {
            material = mat, lineHeight = lineHeight, ascent = ascent,
            characterInfo = new[] {
                new CharacterInfo { index = 'A', advance = 10, glyphWidth = 9, glyphHeight = 12, minX = 1, minY = 2,
                    uvBottomLeft = new Vector2(0f, 0.5f), uvBottomRight = new Vector2(0.25f, 0.5f), uvTopLeft = new Vector2(0f, 1f), uvTopRight = new Vector2(0.25f, 1f) },
                new CharacterInfo { index = ' ', advance = 5 },
                new CharacterInfo { index = '.', advance = 4, glyphWidth = 2, glyphHeight = 2 },
            }
        };
    }

    // A 30 wide group that clips its children.
    static kissGroup ClippingGroup(kissCamera cam)
    {
        kissGroup grp = NewGroup(cam);
        // Width is set explicitly, which the size rule here allows; a text left to size itself
        // takes its width from its content instead.
        grp.ResizeWidthTo = kissObject.ResizeTo.CustomSize;
        grp.Width = 30;
        // With "Hello" 40 wide inside these 30 units, 10 units overhang on the right, which the
        // clipping tests trace.
        grp.ClipChildren = true;
        return grp;
    }

    /// <summary>
    /// Reads sharedMesh, so the assertions see the mesh the component built and do not make a
    /// per-renderer copy.
    /// </summary>
    static Mesh MeshOf(kissText txt) { return txt.CharsMesh.mesh_filt.sharedMesh; }

    /// <summary>
    /// Vertex positions are compared exactly.
    /// </summary>
    static void AssertV(float x, float y, Vector3 v) { Assert.Equal(x, v.x); Assert.Equal(y, v.y); }
    /// <summary>
    /// Uvs are ratios such as 83/128 or -23/7, so they are compared to five decimal places.
    /// </summary>
    static void AssertV(float x, float y, Vector2 v) { Assert.Equal(x, v.x, 5); Assert.Equal(y, v.y, 5); }

    [Fact]
    public void LaysOutGlyphQuadsFromTheBitmapFont()
    {
        // The newline is part of the text, so it takes a glyph slot and a quad of its own.
        kissText txt = NewText(NewGroup(NewCamera()), "AV\n.");
        // CharSpacing is added after each advance: 'A' moves on 8 + 2 = 10, and the kerning pair
        // then pulls 'V' back to 9.
        txt.CharSpacing = 2;
        txt.LineSpacing = 3;
        txt.StateData[0].FillFrom = Color.red;
        txt.StateData[0].FillTo = new Color(0f, 0f, 1f, 1f);
        Play();

        // A at 0; V kerned by -1 after 8 + 2; '.' on line 2 at xOffset 1. Lines 16 + 3 apart,
        // size 19 x (3 + 16 + 16) = 35, moved up so line 1 touches the top (padY 35 - 19 = 16).
        Assert.Equal(19, txt.Width);
        Assert.Equal(35, txt.Height);
        Mesh mesh = MeshOf(txt);
        Vector3[] v = mesh.vertices;
        Assert.Equal(20, v.Length); // A, V, newline, '.', whole area
        // In each quad, index 0 is the bottom-left corner and index 3 is the top-right corner.
        AssertV(0, 20, v[0]); AssertV(7, 33, v[3]);
        AssertV(9, 20, v[4]); AssertV(16, 33, v[7]);
        AssertV(1, 3, v[8]); AssertV(3, 5, v[11]);
        AssertV(0, 0, v[12]); AssertV(19, 35, v[15]); Assert.Equal(-2, v[15].z);
        // Each drawn quad is the triangles (0,2,1) and (3,1,2) shifted by 4. The indices stop at
        // vertex 15, so four of the five quads are drawn.
        Assert.Equal(new[] { 0, 2, 1, 3, 1, 2, 4, 6, 5, 7, 5, 6, 8, 10, 9, 11, 9, 10, 12, 14, 13, 15, 13, 14 }, mesh.triangles);
        // 'A' is 7x13 at (8,32) on the 128x128 page, rows counted from the top.
        Vector2[] uv = mesh.uv;
        // Uvs flip the top-down rows: the bottom is (128 - 32 - 13) / 128 = 83/128 and the top is
        // (128 - 32) / 128 = 96/128.
        AssertV(8 / 128f, 83 / 128f, uv[0]);
        AssertV(15 / 128f, 96 / 128f, uv[3]);
        Color[] c = mesh.colors;
        // FillFrom lands on the first corner and FillTo on the fourth corner.
        Assert.Equal(Color.red, c[0]);
        Assert.Equal(new Color(0f, 0f, 1f, 1f), c[3]);
        // The whole-area quad has zero alpha, so it covers the text's area without being seen.
        Assert.Equal(0f, c[12].a);
        Assert.Equal(2, txt.CharsMesh.Lines.Count);
        // Glyphs[3] is the '.', because the newline counts as glyph 2. Line numbers start at 0.
        Assert.Equal(1, txt.CharsMesh.Glyphs[3].LineNumber);
    }

    [Fact]
    public void SizesItselfToTheText()
    {
        kissText txt = NewText(NewGroup(NewCamera()), "Hello World");
        Play();
        Assert.Equal(84, txt.Width); // 10 letters of 8 and a space of 4
        Assert.Equal(16, txt.Height);
        // The collider follows the text size, and its centre is half that size.
        BoxCollider box = txt.CharsMesh.GetComponent<BoxCollider>();
        Assert.Equal(new Vector3(84, 16, 0), box.size);
        Assert.Equal(new Vector3(42, 8, 0), box.center);

        txt.Text = "Hi";
        // Text changes take effect through Refresh, which resizes both the text and the same
        // collider component.
        txt.Refresh();
        Assert.Equal(16, txt.Width);
        Assert.Equal(new Vector3(16, 16, 0), box.size);
    }

    [Fact]
    public void WrapsByWordAndByCharacterAtTheWidth()
    {
        kissGroup grp = NewGroup(NewCamera());
        kissText word = NewText(grp, "ab cd ef", "Word");
        kissText chr = NewText(grp, "abcdefgh", "Char");
        foreach (kissText t in new[] { word, chr }) {
            t.ResizeWidthTo = kissObject.ResizeTo.CustomSize;
            // CustomSize keeps these widths, so the wrap width is 48 for the word text and 40 for
            // the character text.
            t.Width = t == word ? 48 : 40;
        }
        word.TextWrapping = kissText.WrapType.Word;
        chr.TextWrapping = kissText.WrapType.Character;
        Play();

        // "ab cd " ends at 40 and "ef" (16) would reach 56 >= 48: it moves to line 2.
        Assert.Equal(48, word.Width);
        Assert.Equal(32, word.Height);
        // Glyph 6 is the 'e' of "ef", counting the spaces. Its CharNumber restarts at 0 on the new
        // line.
        kissGlyph e = word.CharsMesh.Glyphs[6];
        Assert.Equal(new Vector3(0, 1, 0), e.Pos);
        Assert.Equal(1, e.LineNumber);
        Assert.Equal(0, e.CharNumber);
        // "abcde" ends at 40, and 40 + 7 >= 40: "fgh" goes to line 2.
        Assert.Equal(32, chr.Height);
        // Glyph 5 is 'f', the first glyph to cross the width.
        kissGlyph f = chr.CharsMesh.Glyphs[5];
        Assert.Equal(new Vector3(0, 1, 0), f.Pos);
        Assert.Equal(1, f.LineNumber);
    }

    [Fact]
    public void LooksUpBitmapFontCharactersAndKerning()
    {
        BFont font = Resources.Load("Fonts/bf.Tahoma.13", typeof(BFont)) as BFont;
        BFontChar ch = null;
        // The method returns the index into Chars and also fills the ref argument with that entry.
        int i = font.GetCharacterInfo('A', ref ch);
        Assert.Equal("A", font.Chars[i].Char);
        Assert.Same(font.Chars[i], ch);
        // A character missing from the font returns -1 and leaves the ref argument as it was,
        // still 'A'.
        Assert.Equal(-1, font.GetCharacterInfo('\u00e9', ref ch));
        Assert.Equal("A", ch.Char);

        BFontKern kern = null;
        // Kerning pairs are looked up in order, so A-V and V-A are separate entries, each with its
        // own FirstChar.
        Assert.True(font.GetKerningInfo('A', 'V', ref kern) >= 0);
        Assert.Equal(-1f, kern.Amount);
        Assert.Equal("A", kern.FirstChar);
        Assert.True(font.GetKerningInfo('V', 'A', ref kern) >= 0);
        Assert.Equal("V", kern.FirstChar);
        // A pair the font lacks returns -1 and keeps the previous kern.
        Assert.Equal(-1, font.GetKerningInfo('A', 'B', ref kern));
        Assert.Equal("V", kern.FirstChar);
    }

    [Fact]
    public void LaysOutAnEngineFont()
    {
        kissText txt = NewText(NewGroup(NewCamera()), "A A");
        Font font = NewEngineFont("ef64");
        txt.UnityFont = font;
        txt.FontType = kissText.kissFontType.UnityFont;
        Play();

        // advance 10 + 5 + 10; line height 20; a glyph sits at minX and lineHeight - ascent + minY.
        Assert.Equal(25, txt.Width);
        Assert.Equal(20, txt.Height);
        Mesh mesh = MeshOf(txt);
        Vector3[] v = mesh.vertices;
        // The first 'A' runs from x 1 to 1 + 9 = 10 and from y 20 - 16 + 2 = 6 up to 6 + 12 = 18.
        AssertV(1, 6, v[0]); AssertV(10, 18, v[3]);
        // Vertex 8 starts the third quad, so the space also gets a quad. The second 'A' sits at 15
        // + minX 1 = 16.
        AssertV(16, 6, v[8]);
        AssertV(0, 0.5f, mesh.uv[0]); AssertV(0.25f, 1f, mesh.uv[3]);
        Assert.Same(font.material.mainTexture, txt.CharsMesh.mesh_rend.sharedMaterial.mainTexture);
        var block = new MaterialPropertyBlock();
        txt.CharsMesh.mesh_rend.GetPropertyBlock(block);
        // The engine font sets _MainTex_Invert to 1; the bitmap font test below expects 0.
        Assert.Equal(1f, block.GetFloat("_MainTex_Invert"));
    }

    [Fact]
    public void SharesOneTextMaterialPerFontTextureAndBlend()
    {
        kissGroup grp = NewGroup(NewCamera());
        kissText a = NewText(grp, "a", "A"), b = NewText(grp, "b", "B");
        Play();
        Material shared = a.CharsMesh.mesh_rend.sharedMaterial;
        // Texts with the same font page and blend share one material by reference.
        Assert.Same(shared, b.CharsMesh.mesh_rend.sharedMaterial);
        Assert.Equal("kissText.bf.Blend", shared.name);
        Assert.Same(a.BitmapFont.Pages[0], shared.mainTexture);
        var block = new MaterialPropertyBlock();
        a.CharsMesh.mesh_rend.GetPropertyBlock(block);
        Assert.Equal(0f, block.GetFloat("_MainTex_Invert"));

        // Changing the blend moves only b to a material named for that blend, still on the same
        // page texture. The shared material stays with a.
        b.BlendType = kissText.AlphaBlendType.AlphaClip;
        Assert.Equal("kissText.bf.Clip", b.CharsMesh.mesh_rend.sharedMaterial.name);
        Assert.Same(a.BitmapFont.Pages[0], b.CharsMesh.mesh_rend.sharedMaterial.mainTexture);
        Assert.Same(shared, a.CharsMesh.mesh_rend.sharedMaterial);
    }

    [Fact]
    public void AppliesStateFillsDirectlyAndThroughAnImageMirror()
    {
        kissGroup grp = NewGroup(NewCamera());
        kissText txt = NewText(grp, "Hi");
        kissImage img = NewImage(grp);
        // A state's fills are applied only when isStateEnabled is set on that slot.
        txt.StateData[(int)kissState.Hover].isStateEnabled = true;
        txt.StateData[(int)kissState.Hover].FillFrom = new Color(0f, 1f, 0f, 1f);
        txt.StateData[(int)kissState.Pressed].isStateEnabled = true;
        txt.StateData[(int)kissState.Pressed].FillTo = new Color(1f, 1f, 0f, 1f);
        // Slot 0 of the image mirrors its state onto the text.
        img.StateMirrors[0] = txt;
        img.MirrorTos[0] = MirrorTo.Text;
        Play();

        txt.CurrentState = kissState.Hover;
        // Setting CurrentState alone does not recolour the mesh; Update_State applies the Hover
        // FillFrom to the mesh colours.
        txt.Update_State();
        Assert.Equal(new Color(0f, 1f, 0f, 1f), MeshOf(txt).colors[0]);

        // Setting the image's state passes it through the mirror to the text and recolours the
        // text, with no extra call.
        kissUtility.CurrentState_SetTo(img, kissState.Pressed);
        Assert.Equal(kissState.Pressed, txt.CurrentState);
        Assert.Equal(new Color(1f, 1f, 0f, 1f), MeshOf(txt).colors[3]);
    }

    [Fact]
    public void ClipsGlyphsByAClippingParentAndHidesWithIt()
    {
        kissCamera cam = NewCamera();
        kissGroup grp = ClippingGroup(cam);
        kissText txt = NewText(grp, "Hello");
        Play();
        kissUtility.AddClipping(cam);
        txt.Refresh();

        // 40 wide in a 30 wide group: 10 overhang on the right.
        Assert.Equal(-10, txt.ClipSide.right);
        Assert.Equal(0, txt.ClipSide.left);
        Mesh mesh = MeshOf(txt);
        // 'H' (7x13 at 0,1): left 0/7, bottom 1/13; right (10 - (40 - 7)) / 7, top -(16 - 14) / 13.
        AssertV(0f, 1 / 13f, mesh.uv2[0]);
        AssertV(-23 / 7f, -2 / 13f, mesh.uv3[0]);
        AssertV(1f, 14 / 13f, mesh.uv2[3]);
        AssertV(-16 / 7f, 11 / 13f, mesh.uv3[3]);
        // 'o' at 32: right (10 - 1) / 7.
        AssertV(32 / 7f, 1 / 13f, mesh.uv2[16]);
        AssertV(9 / 7f, -2 / 13f, mesh.uv3[16]);

        MeshRenderer rend = txt.CharsMesh.mesh_rend;
        // IsVisible switches the renderer at once.
        txt.IsVisible = false;
        Assert.False(rend.enabled);
        txt.IsVisible = true;
        Assert.True(rend.enabled);
        // A parent's HideChildren reaches the renderer only after Refresh.
        grp.HideChildren = true;
        txt.Refresh();
        Assert.False(rend.enabled);
    }

    [Fact]
    public void PlacesItselfInCameraGroupLayoutAndImage()
    {
        kissCamera cam = NewCamera();
        kissGroup grp = NewGroup(cam);
        kissLayout lay = NewLayout(grp);
        kissImage img = NewImage(grp);
        kissText inCam = NewText(cam, "Hi", "C"), inGrp = NewText(grp, "Hi", "G"), inImg = NewText(img, "Hi", "I");
        kissText row1 = NewText(lay, "Hi", "R1"), row2 = NewText(lay, "Hello", "R2"), capped = NewText(lay, "Hi", "R3");
        // HeightMax caps this row's height at 10.
        capped.HeightMax = 10;
        kissGroup fill = NewGroup(lay, "Fill");
        foreach (kissText t in new[] { inCam, inGrp, inImg }) {
            t.PosAlignHori = AlignHori.Center;
            t.PosAlignVerti = AlignVerti.Middle;
        }
        Play();

        // 16x16 centred in 800x600: 400 - 8, 300 - 8.
        foreach (kissText t in new[] { inCam, inGrp, inImg }) {
            Assert.Equal(392f, t.transform.localPosition.x);
            Assert.Equal(292f, t.transform.localPosition.y);
        }
        // Rows from the top of the 600 high layout, 16 each.
        Assert.Equal(new Vector2(0, 584), (Vector2)row1.transform.localPosition);
        Assert.Equal(new Vector2(0, 568), (Vector2)row2.transform.localPosition);
        // "Hello" is five letters of 8, so 40 wide.
        Assert.Equal(40, row2.Width);
        // The capped row uses up 10 of the height, and the filling group takes the rest.
        Assert.Equal(600 - 16 - 16 - 10, fill.Height);
    }

    [Fact]
    public void EngineFontRequestsTheSpaceAndSwapsTextureWithTheFont()
    {
        kissText txt = NewText(NewGroup(NewCamera()), "A A");
        Font font = NewEngineFont("ef64");
        // The glyphs are moved into dynamicGlyphs and the static table is emptied. A width of 25
        // then shows the layout still gets its glyphs through that table.
        font.dynamicGlyphs = font.characterInfo;
        font.characterInfo = new CharacterInfo[0];
        txt.UnityFont = font;
        txt.FontType = kissText.kissFontType.UnityFont;
        Play();
        Assert.Equal(25, txt.Width);

        Font other = NewEngineFont("ef64b");
        // Assigning a font swaps the material's texture at once, without Refresh.
        txt.UnityFont = other;
        Assert.Same(other.material.mainTexture, txt.CharsMesh.mesh_rend.sharedMaterial.mainTexture);
    }

    [Fact]
    public void SingleQuadClipsThroughTheMeshMaterial()
    {
        kissCamera cam = NewCamera();
        kissGroup grp = ClippingGroup(cam);
        kissText txt = NewText(grp, "Hello");
        // SingleQuad draws the whole text as one quad. Clipping then comes from material floats,
        // which are read here from the renderer's material instance.
        txt.PlaneType = kissText.QuadStructure.SingleQuad;
        Play();
        kissUtility.AddClipping(cam);
        txt.Refresh();
        Material mat = txt.CharsMesh.mesh_rend.material;
        Assert.Equal(0.75f, mat.GetFloat("_Right")); // 1 - 10 / 40
        // A value of 1 leaves the top edge unclipped.
        Assert.Equal(1f, mat.GetFloat("_Top"));
    }

    [Fact]
    public void EstimateWrapsWordsOfTheNewText()
    {
        kissText txt = NewText(NewGroup(NewCamera()), "a");
        txt.ResizeWidthTo = kissObject.ResizeTo.CustomSize;
        txt.Width = 48;
        txt.TextWrapping = kissText.WrapType.Word;
        Play();
        // "abcd " ends at 36 and "efgh" (32) would reach 68 >= 48: two lines.
        txt.Text = "abcd efgh";
        int w = 0, h = 0;
        txt.Text_GetSize(ref w, ref h);
        Assert.Equal(32, h);
    }

    [Fact]
    public void WrapsOnlyAtASetWidthAndEstimatesAsItLaysOut()
    {
        kissGroup grp = NewGroup(NewCamera());
        // The word text is not given CustomSize, so it grows to fit and never wraps: 13 letters of
        // 8 plus 2 spaces of 4 is 112.
        kissText word = NewText(grp, "hello world foo", "Word"), set = NewText(grp, "abcdefghij", "Set");
        word.TextWrapping = kissText.WrapType.Word;
        set.TextWrapping = kissText.WrapType.Character;
        set.ResizeWidthTo = kissObject.ResizeTo.CustomSize;
        set.Width = 40;
        Play();

        // A width sized to the text grows to fit: one line of 112, in the layout and the estimate.
        Assert.Equal(112, word.Width);
        Assert.Equal(16, word.Height);
        int w = 0, h = 0;
        word.Text_GetSize(ref w, ref h);
        Assert.Equal(16, h);
        // "abcde" / "fghij": the last glyph reaching the width starts no third line.
        Assert.Equal(32, set.Height);
        set.Text_GetSize(ref w, ref h);
        // The estimated width is the set width of 40.
        Assert.Equal(40, w);
        Assert.Equal(32, h);
    }

    [Fact]
    public void CountsEachTextMaterialUserOnce()
    {
        kissGroup grp = NewGroup(NewCamera());
        kissText p = NewText(grp, "p", "P"), q = NewText(grp, "q", "Q");
        Play();
        // Material use is counted per key, which is the material name followed by the page
        // texture's name.
        string key = "kissText.bf.Blend: " + p.BitmapFont.Pages[0].name;
        Assert.Equal(2, kissUtility.dTextMatsCount[key]);

        // Another font on the same page texture keeps the same material and its two users.
        p.BitmapFont = UnityEngine.Object.Instantiate(p.BitmapFont);
        Assert.Equal(2, kissUtility.dTextMatsCount[key]);
        Material mat = q.CharsMesh.mesh_rend.sharedMaterial;
        UnityEngine.Object.Destroy(p.gameObject);
        UnityEngine.Object.Destroy(q.gameObject);
        // Once both users are destroyed, the key is removed and the material itself is destroyed,
        // which Unity's overloaded == reports as null.
        Assert.False(kissUtility.dTextMatsCount.ContainsKey(key));
        Assert.True(mat == null);
    }

    [Fact]
    public void ResetAgainKeepsTenStateSlots()
    {
        kissText txt = NewText(NewGroup(NewCamera()), "Hi");
        txt.StateData[2].FillFrom = Color.red;
        // Reset_Self rebuilds the ten state slots, and their fills go back to black.
        txt.Reset_Self();
        Assert.Equal(10, txt.StateData.Count);
        Assert.Equal(Color.black, txt.StateData[2].FillFrom);
    }
}
