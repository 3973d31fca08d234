// The text's part of the start: authors texts in a fresh scene, plays frames, and prints what the
// library laid out, meshed, sized, clipped and placed.
using System;
using UnityEngine;
using galneZo;

/// <summary>
/// Lays out texts under several parents, runs three frames in player mode, and prints each text's
/// mesh, size, wrap, font, material, state and placement.
/// </summary>
static class Text
{
    public static void Run()
    {
        Engine.Reset();
        kissCamera cam = New<kissCamera>(kissCamera.Create_kissCamera(false, null, "Camera"));
        kissGroup grp = New<kissGroup>(kissGroup.Create_kissGroup(false, cam.transform, "Group"));
        kissGroup clip = New<kissGroup>(kissGroup.Create_kissGroup(false, cam.transform, "Clip"));
        kissLayout lay = New<kissLayout>(kissLayout.Create_kissLayout(false, grp.transform, "Layout"));
        GameObject go = null;
        kissImage.Create_kissImage(false, grp.transform, "Image", ref go);
        kissImage img = go.GetComponent<kissImage>();
        clip.ResizeWidthTo = kissObject.ResizeTo.CustomSize;
        clip.Width = 30;
        // Clip is 30 wide and clips its children, so the five-letter "Hello" inside it overflows
        // and can be clipped.
        clip.ClipChildren = true;

        // Two lines, "AV" and ".", with char spacing 2, line spacing 3 and a red fill in state 0.
        kissText quads = NewText(grp, "AV\n.");
        quads.CharSpacing = 2;
        quads.LineSpacing = 3;
        quads.StateData[0].FillFrom = Color.red;
        kissText sized = NewText(grp, "Hello World");
        // Glyph indexes count spaces. In "ab cd ef", 'e' is index 6, and in "abcdefgh", 'f' is
        // index 5; the wrap print reads these.
        kissText word = NewText(grp, "ab cd ef"), chars = NewText(grp, "abcdefgh");
        word.ResizeWidthTo = chars.ResizeWidthTo = kissObject.ResizeTo.CustomSize;
        word.Width = 48;
        chars.Width = 40;
        word.TextWrapping = kissText.WrapType.Word;
        chars.TextWrapping = kissText.WrapType.Character;
        // auto wraps by word without a custom width. tail wraps by character at 40, and
        // Text_GetSize's estimate is compared with its laid-out size.
        kissText auto = NewText(grp, "hello world foo"), tail = NewText(grp, "abcdefghij");
        auto.TextWrapping = kissText.WrapType.Word;
        tail.TextWrapping = kissText.WrapType.Character;
        tail.ResizeWidthTo = kissObject.ResizeTo.CustomSize;
        tail.Width = 40;
        kissText engine = NewText(grp, "A A");
        var fontMat = new Material(Resources.Load("Materials/kissText.ef.Blend", typeof(Material)) as Material);
        fontMat.mainTexture = new Texture2D(64, 64, TextureFormat.RGBA32, false) { name = "engine64" };
        // A Font built in code: 'A' advances 10, space 5 and '.' 4. "A A" uses only the first two.
        engine.UnityFont = new Font { material = fontMat, lineHeight = 20, ascent = 16, dynamicGlyphs = new[] {
            new CharacterInfo { index = 'A', advance = 10, glyphWidth = 9, glyphHeight = 12, minX = 1, minY = 2 },
            new CharacterInfo { index = ' ', advance = 5 }, new CharacterInfo { index = '.', advance = 4, glyphWidth = 2, glyphHeight = 2 } } };
        engine.FontType = kissText.kissFontType.UnityFont;
        kissText mirrored = NewText(img, "Hi");
        mirrored.StateData[(int)kissState.Pressed].isStateEnabled = true;
        mirrored.StateData[(int)kissState.Pressed].FillFrom = Color.white;
        // Slot 0 links the image's state to the text, so setting Pressed on the image is read back
        // on the text.
        img.StateMirrors[0] = mirrored;
        img.MirrorTos[0] = MirrorTo.Text;
        kissText clipped = NewText(clip, "Hello"), row = NewText(lay, "Row");
        mirrored.PosAlignHori = AlignHori.Center;
        mirrored.PosAlignVerti = AlignVerti.Middle;

        Application.isEditor = false;
        Application.isPlaying = true;
        for (int i = 0; i < 3; i++) Engine.RunFrame();

        Mesh mesh = quads.CharsMesh.mesh_filt.sharedMesh;
        // Vertex 4 is printed as V's. That holds when each glyph takes four vertices, which puts
        // 'V' second.
        Vector3 v = mesh.vertices[4];
        Console.WriteLine($"text quads: {quads.Width}x{quads.Height}, {mesh.vertices.Length} vertices, {mesh.triangles.Length} indices, V at {v.x},{v.y}, uv0 {mesh.uv[0].x},{mesh.uv[0].y}, colour0 {mesh.colors[0]}, lines {quads.CharsMesh.Lines.Count}");
        Console.WriteLine($"text size: {sized.Width}x{sized.Height}, collider {sized.CharsMesh.box_cldr.size}");
        sized.Text = "Hi";
        sized.Refresh();
        Console.WriteLine($"text resized: {sized.Width}x{sized.Height}, collider {sized.CharsMesh.box_cldr.size}");
        kissGlyph e = word.CharsMesh.Glyphs[6], f = chars.CharsMesh.Glyphs[5];
        Console.WriteLine($"text wrap: word {word.Width}x{word.Height} 'e' line {e.LineNumber} at {e.Pos.x},{e.Pos.y}; char {chars.Width}x{chars.Height} 'f' line {f.LineNumber} at {f.Pos.x},{f.Pos.y}");
        int tw = 0, th = 0;
        // The estimate comes back through the two ref ints, which start at zero.
        tail.Text_GetSize(ref tw, ref th);
        Console.WriteLine($"text wrap at text width: word {auto.Width}x{auto.Height}; char at 40 laid out {tail.Width}x{tail.Height}, estimated {tw}x{th}");
        BFontChar bc = null;
        BFontKern bk = null;
        // The lookups fill bc and bk through ref and print the returned index. 'é' probes a
        // character the font may lack, so bc is printed only for 'A'.
        Console.WriteLine($"text bfont: 'A' #{quads.BitmapFont.GetCharacterInfo('A', ref bc)} x {bc.x} y {bc.y}, kern A-V #{quads.BitmapFont.GetKerningInfo('A', 'V', ref bk)} {bk.Amount}, 'é' #{quads.BitmapFont.GetCharacterInfo('\u00e9', ref bc)}");
        Console.WriteLine($"text engine font: {engine.Width}x{engine.Height}, glyphs {engine.CharsMesh.Glyphs.Count}, first at {engine.CharsMesh.Glyphs[0].Pos.x},{engine.CharsMesh.Glyphs[0].Pos.y}");
        var block = new MaterialPropertyBlock();
        // The property block is copied from the renderer before _MainTex_Invert is read.
        engine.CharsMesh.mesh_rend.GetPropertyBlock(block);
        Material bf = quads.CharsMesh.mesh_rend.sharedMaterial, ef = engine.CharsMesh.mesh_rend.sharedMaterial;
        Console.WriteLine($"text materials: {bf.name}/{bf.mainTexture.name} shared {ReferenceEquals(bf, sized.CharsMesh.mesh_rend.sharedMaterial)}, {ef.name}/{ef.mainTexture.name} _MainTex_Invert {block.GetFloat("_MainTex_Invert")}");
        // The key joins a material prefix with the page texture's name, and dTextMatsCount is
        // indexed with it. The count is read before the font swap, after it, and after destroying
        // that text.
        string bfKey = "kissText.bf.Blend: " + bf.mainTexture.name;
        int users = kissUtility.dTextMatsCount[bfKey];
        auto.BitmapFont = UnityEngine.Object.Instantiate(auto.BitmapFont);
        int usersSwapped = kissUtility.dTextMatsCount[bfKey];
        UnityEngine.Object.Destroy(auto.gameObject);
        Console.WriteLine($"text material users: {users}, after a font on the same page {usersSwapped}, after destroying that text {kissUtility.dTextMatsCount[bfKey]}");
        kissUtility.CurrentState_SetTo(img, kissState.Pressed);
        Console.WriteLine($"text state mirrored: {mirrored.CurrentState}, colour0 {mirrored.CharsMesh.mesh_filt.sharedMesh.colors[0]}");
        kissUtility.AddClipping(cam);
        clipped.Refresh();
        // "Hello" has five glyphs, so 20 vertices at four each. Index 16 starts the last glyph.
        // uv3 is taken before HideChildren, and visibility is read after it.
        Vector2 uv3 = clipped.CharsMesh.mesh_filt.sharedMesh.uv3[16];
        clip.HideChildren = true;
        clipped.Refresh();
        Console.WriteLine($"text clipped: right {clipped.ClipSide.right}, last glyph uv3 {uv3.x},{uv3.y}, visible {clipped.CharsMesh.mesh_rend.enabled}");
        Console.WriteLine($"text placed: in image {mirrored.transform.localPosition}, in layout {row.transform.localPosition}");
    }

    static T New<T>(GameObject go) { return go.GetComponent<T>(); }

    /// <summary>
    /// The GameObject takes the text as its name.
    /// </summary>
    static kissText NewText(Component parent, string text)
    {
        GameObject go = null;
        kissText.Create_kissText(false, parent.transform, text, ref go);
        kissText txt = go.GetComponent<kissText>();
        txt.Text = text;
        return txt;
    }
}
