// Images: the nine-slice zone mesh of kissImage (kissImageZone), its UVs, colours, clipping,
// states, visibility and the single-quad path. The default atlas is Textures/circle1 (24 x 24);
// state 0's default rects (padding 40) are corners 11 x 11 and edges/middle 4 wide or high, so
// every rect less the padding lies inside the 24 x 24 atlas.
using System;
using galneZo;
using UnityEngine;
using Xunit;

public class ImageTests : SceneTest
{
    kissCamera cam;
    kissGroup grp;

    // A camera (640 x 480), a group filling it, and an image of w x h (CustomSize) in the group.
    kissImage NewScene(int w = 40, int h = 30)
    {
        Screen.width = 640;
        Screen.height = 480;
        cam = NewCamera();
        grp = NewGroup(cam);
        return Sized(NewImage(grp), w, h);
    }

    static kissImage Sized(kissImage img, int w, int h)
    {
        img.ResizeWidthTo = kissObject.ResizeTo.CustomSize;
        img.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
        img.Width = w;
        img.Height = h;
        return img;
    }

    static Mesh ZoneMesh(kissImage img) { return img.sliceZones[0].mesh_filt.sharedMesh; }

    static void Near(float expected, float actual) { Assert.Equal(expected, actual, 4); }

    static void NearV(float x, float y, Vector2 v) { Near(x, v.x); Near(y, v.y); }

    // Reset gives ten states with state 0's default rects at padding 40, the corner
    // minimum size, the default atlas and the zone child with its 36-vertex mesh and collider
    // (laid out at once in the group, still 0 x 0 before play: the 22 minimum).
    [Fact]
    public void NewImageGetsDefaultRegionsAndZoneMesh()
    {
        cam = NewCamera();
        kissImage img = NewImage(NewGroup(cam));
        Assert.Equal(10, img.StateData.Count);
        kissImageData d = img.StateData[0];
        Assert.Equal(new Rect(40, 40, 11, 11), d.rc_TopLeft);
        Assert.Equal(new Rect(50, 40, 4, 11), d.rc_Top);
        Assert.Equal(new Rect(53, 40, 11, 11), d.rc_TopRight);
        Assert.Equal(new Rect(50, 50, 4, 4), d.rc_Middle);
        Assert.Equal(new Rect(53, 53, 11, 11), d.rc_BottomRight);
        Assert.Equal(new Rect(40, 40, 24, 24), d.rc_FullArea);
        Assert.Equal(new[] { true, false, false, false, false, true, false, false, false, false }, img.StateData.ConvertAll(s => s.isStateEnabled).ToArray());
        Assert.Equal(22, img.WidthMin);
        Assert.Equal(22, img.HeightMin);
        Assert.Equal("circle1", img.Atlas.name);
        kissImageZone z = img.sliceZones[0];
        Assert.Equal("Image Mesh Verts", z.name);
        Assert.Equal(img.transform, z.transform.parent);
        Assert.Equal(22, z.Width);
        Assert.Equal(36, ZoneMesh(img).vertices.Length);
        Assert.Equal(54, ZoneMesh(img).triangles.Length);
        Assert.NotNull(z.GetComponent<BoxCollider>());
    }

    // Each resize rule in a 640 x 480 group, with the 22 x 22 minimum and a maximum; the
    // zone and its mesh follow the image's size.
    [Fact]
    public void SizingRulesReachTheZone()
    {
        kissImage custom = NewScene(10, 100);
        kissImage fill = NewImage(grp, "Fill");
        fill.WidthMax = 500;
        kissImage pct = NewImage(grp, "Pct");
        pct.ResizeWidthTo = kissObject.ResizeTo.Percentage;
        pct.ResizeHeightTo = kissObject.ResizeTo.Percentage;
        pct.WidthPercent = 50;
        pct.HeightPercent = 25;
        kissImage tex = NewImage(grp, "Tex");
        tex.ResizeWidthTo = (kissObject.ResizeTo)kissImage.ImageResizeTo.TextureSize;
        tex.ResizeHeightTo = (kissObject.ResizeTo)kissImage.ImageResizeTo.TextureSize;
        kissImage content = NewImage(grp, "Content");
        content.ResizeWidthTo = kissObject.ResizeTo.ContentSize;
        content.ResizeHeightTo = kissObject.ResizeTo.ContentSize;
        Sized(NewImage(content, "Child"), 60, 50);
        Play();
        var sizes = new[] { custom, fill, pct, tex, content };
        Assert.Equal(new[] { "22x100", "500x480", "320x120", "24x24", "60x50" },
            Array.ConvertAll(sizes, i => i.Width + "x" + i.Height));
        Assert.Equal(new[] { "22x100", "500x480", "320x120", "24x24", "60x50" },
            Array.ConvertAll(sizes, i => i.sliceZones[0].Width + "x" + i.sliceZones[0].Height));
        Assert.Equal(new Vector3(500, 480, 0), ZoneMesh(fill).vertices[35]);
    }

    // The nine zones BL, B, BR, L, M, R, TL, T, TR of a 40 x 30 image: corners 11 x 11,
    // the rest stretched between them; triangles bl, tl, tr, tr, br, bl.
    [Fact]
    public void NineSliceMeshStretched()
    {
        kissImage img = NewScene();
        Play();
        Mesh m = ZoneMesh(img);
        Assert.Equal(36, m.vertices.Length);
        float[] xs = { 0, 11, 11, 29, 29, 40, 0, 11, 11, 29, 29, 40, 0, 11, 11, 29, 29, 40 };
        float[] ys = { 0, 11, 11, 19, 19, 30 };
        for (int zone = 0; zone < 9; zone++)
            for (int k = 0; k < 4; k++)
            {
                Vector3 v = m.vertices[zone * 4 + k];
                Assert.Equal(xs[(zone % 3) * 2 + k % 2], v.x);
                Assert.Equal(ys[(zone / 3) * 2 + k / 2], v.y);
            }
        Assert.Equal(new[] { 0, 2, 3, 3, 1, 0, 4, 6, 7, 7, 5, 4 }, m.triangles[0..12]);
        Assert.Equal(new Vector3(40, 30, 0), img.sliceZones[0].box_cldr.size);
    }

    // A tiled bottom edge repeats the 2-pixel source (middle width 4 less its border) over
    // the 18 pixels between the corners: 9 quads, 11..13, 13..15, ... 27..29; with Shared verts
    // the count stays and the quads meet exactly.
    [Fact]
    public void NineSliceMeshTiledUniqueAndShared()
    {
        NewScene();
        kissImage img = NewImage(grp, "Unique");
        img.StateData[0].ts_Bottom = kissImageData.FillMethod.Tile;
        Sized(img, 40, 30);
        kissImage shared = NewImage(grp, "Shared");
        shared.StateData[0].ts_Bottom = kissImageData.FillMethod.Tile;
        shared.VertType = kissImage.MeshVertType.Shared;
        Sized(shared, 40, 30);
        Play();
        foreach (kissImage i in new[] { img, shared })
        {
            Mesh m = ZoneMesh(i);
            Assert.Equal(4 * (8 + 9), m.vertices.Length);
            Assert.Equal(9, i.sliceZones[0].meshData.quadsBottom);
            for (int q = 0; q < 9; q++)
            {
                Assert.Equal(11 + 2 * q, m.vertices[4 + 2 * q].x);
                Assert.Equal(13 + 2 * q, m.vertices[4 + 2 * q + 1].x);
                Assert.Equal(11, m.vertices[4 + 18 + 2 * q].y);
            }
            Assert.Equal(new Vector3(29, 0, 0), m.vertices[40]);
        }
    }

    // Tiling the left edge and the middle of a 32 x 22 atlas whose middle rect is 7 x 2 (no
    // vertical source once its 1-pixel border is off): as in the horizontal case, one stretched
    // span up to the top-left corner (v 11/22), with Unique and Shared verts; 4 middle columns.
    [Fact]
    public void TiledWithNoVerticalSourceStretches()
    {
        NewScene();
        foreach (kissImage.MeshVertType vt in new[] { kissImage.MeshVertType.Unique, kissImage.MeshVertType.Shared })
        {
            kissImage img = NewImage(grp, vt.ToString());
            img.VertType = vt;
            img.Atlas = new Texture2D(32, 22, TextureFormat.RGBA32, false);
            kissImageData d = img.StateData[0];
            d.rc_Middle = new Rect(50, 50, 7, 2);
            d.ts_Left = d.ts_Middle = kissImageData.FillMethod.Tile;
            Sized(img, 40, 30).Refresh();
            MeshData md = img.sliceZones[0].meshData;
            Assert.Equal(new[] { 1, 1, 4 }, new[] { md.quadsLeft, md.quadsCenterRows, md.quadsMiddleCols });
            NearV(0, 11 / 22f, ZoneMesh(img).uv[14]);
        }
    }

    // The uv is (rect - padding) / 24, y flipped (24 - y). Unique: corners whole, middle inset
    // by 1; Shared: middle inset by 1 + AntiAlias_UVOffset (0.5 here).
    [Fact]
    public void AtlasUVsPerZone()
    {
        kissImage img = NewScene();
        kissImage shared = Sized(NewImage(grp, "Shared"), 40, 30);
        shared.VertType = kissImage.MeshVertType.Shared;
        shared.AntiAlias_UVOffset_Hori = 0.5f;
        shared.AntiAlias_UVOffset_Vert = 0.5f;
        Play();
        Vector2[] uv = ZoneMesh(img).uv;
        NearV(0, 0, uv[0]);
        NearV(11 / 24f, 11 / 24f, uv[3]);
        NearV(11 / 24f, 11 / 24f, uv[16]);
        NearV(13 / 24f, 13 / 24f, uv[19]);
        NearV(13 / 24f, 13 / 24f, uv[32]);
        NearV(1, 1, uv[35]);
        uv = ZoneMesh(shared).uv;
        NearV(11 / 24f, 11 / 24f, uv[3]);
        NearV(11.5f / 24f, 11.5f / 24f, uv[16]);
        NearV(12.5f / 24f, 12.5f / 24f, uv[19]);
        NearV(1, 1, uv[35]);
    }

    // Vertex colours run from From at the top to To at the bottom (TopToBottom) or from
    // left to right (angle 0); the property block carries the state's desaturate and brightness.
    [Fact]
    public void VertexColoursAndPropertyBlock()
    {
        kissImage img = NewScene();
        kissImageShaderData sh = img.StateData[0].sh_FullArea1;
        sh.From = new Color(1, 0, 0, 1);
        sh.To = new Color(0, 0, 1, 1);
        sh.Desaturate = 0.25f;
        sh.Brightness = 0.75f;
        kissImage angled = Sized(NewImage(grp, "Angled"), 40, 30);
        kissImageShaderData sh2 = angled.StateData[0].sh_FullArea1;
        sh2.From = new Color(1, 0, 0, 1);
        sh2.To = new Color(0, 0, 1, 1);
        sh2.GradientDir = kissImageData.GradientDirection.SetAngleValue;
        sh2.GradientAngle = 0;
        Play();
        Color32[] c = ZoneMesh(img).colors32;
        Assert.Equal(new Color32(0, 0, 255, 255), c[0]);
        Assert.Equal(new Color32(255, 0, 0, 255), c[35]);
        c = ZoneMesh(angled).colors32;
        Assert.Equal(new Color32(255, 0, 0, 255), c[2]);
        Assert.Equal(new Color32(0, 0, 255, 255), c[35]);
        var block = new MaterialPropertyBlock();
        img.sliceZones[0].mesh_rend.GetPropertyBlock(block);
        Assert.Equal(0.25f, block.GetFloat("_desaturate"));
        Assert.Equal(0.75f, block.GetFloat("_brightness"));
    }

    // A new image's first refresh gives its zone the shared material for its atlas name
    // and blend type: one for both Blend images, another for the one a style sets to Clip.
    [Fact]
    public void SharedAtlasMaterialByBlendType()
    {
        kissImage a = NewScene();
        kissImage b = NewImage(grp, "B");
        kissImage clip = NewImage(grp, "Clip");
        kissStyleImage style = ScriptableObject.CreateInstance<kissStyleImage>();
        kissStyle.TransferImageDataToStyleData(clip, style);
        style.BlendType = kissImage.AlphaBlendType.AlphaClip;
        clip.Style = style;
        kissImage[] imgs = { a, b, clip };
        for (int i = 0; i < 3; i++)
        {
            imgs[i].PosOffset = new Vector3(100 * i, 0, 0);
            Sized(imgs[i], 40, 30);
        }
        Play(15);
        Material ma = a.sliceZones[0].mesh_rend.sharedMaterial;
        Material mc = clip.sliceZones[0].mesh_rend.sharedMaterial;
        Assert.NotNull(ma);
        Assert.Same(ma, b.sliceZones[0].mesh_rend.sharedMaterial);
        Assert.Same(a.Atlas, ma.mainTexture);
        Assert.NotSame(ma, mc);
        Assert.Same(a.Atlas, mc.mainTexture);
        Assert.Same(ma, kissUtility.ImageBlend_GetMaterial("circle1", null));
        Assert.Same(mc, kissUtility.ImageClip_GetMaterial("circle1", null));
        // Caching again with an image whose material has no texture keeps the others.
        b.sliceZones[0].mesh_rend.sharedMaterial = new Material(ma) { mainTexture = null };
        kissUtility.CacheMaterials();
        Assert.Same(ma, kissUtility.ImageBlend_GetMaterial("circle1", null));
    }

    // A state set to UseCustomInfo shows its own regions (here state 0's rects with the
    // bottom-left corner taken from x 53) and colours; a state left at ReuseNormalInfo borrows
    // the regions of ReUseRegionsFromState (Normal).
    [Fact]
    public void StateShowsItsOwnOrBorrowedRegions()
    {
        kissImage img = NewScene();
        kissImageData n = img.StateData[0];
        kissImageData hover = img.StateData[(int)kissState.Hover];
        hover.isStateEnabled = true;
        hover.stateReUse = kissUtility.StateInfoReUsage.UseCustomInfo;
        hover.rc_TopLeft = n.rc_TopLeft; hover.rc_Top = n.rc_Top; hover.rc_TopRight = n.rc_TopRight;
        hover.rc_Left = n.rc_Left; hover.rc_Middle = n.rc_Middle; hover.rc_Right = n.rc_Right;
        hover.rc_Bottom = n.rc_Bottom; hover.rc_BottomRight = n.rc_BottomRight;
        hover.rc_BottomLeft = new Rect(53, 53, 11, 11);
        hover.sh_FullArea1.From = hover.sh_FullArea1.To = new Color(0, 1, 0, 1);
        img.StateData[(int)kissState.Pressed].isStateEnabled = true;
        Play();
        kissUtility.CurrentState_SetTo(img, kissState.Hover);
        kissImage.Update_ShaderFX(img);
        Assert.Same(hover, kissUtility.GetActiveImageData(img));
        NearV(13 / 24f, 0, ZoneMesh(img).uv[0]);
        Assert.Equal(new Color32(0, 255, 0, 255), ZoneMesh(img).colors32[0]);
        kissUtility.CurrentState_SetTo(img, kissState.Pressed);
        kissImage.Update_ShaderFX(img);
        Assert.Same(n, kissUtility.GetActiveImageData(img));
        NearV(0, 0, ZoneMesh(img).uv[0]);
    }

    // A 30 x 20 group that clips its children and a 40 x 30 image in it: ClipTest keeps
    // the 10 pixels the image sticks out right and top; uv2/uv3 are in units of each zone
    // (11 wide), uv3 passing 1 where the group ends (x 30, y 20).
    [Fact]
    public void ClippingByAContainerWritesUV2AndUV3()
    {
        cam = NewCamera();
        grp = NewGroup(cam);
        grp.ClipChildren = true;
        grp.ResizeWidthTo = kissObject.ResizeTo.CustomSize;
        grp.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
        grp.Width = 30;
        grp.Height = 20;
        kissImage img = Sized(NewImage(grp), 40, 30);
        kissUtility.Children_SetClippedBy(grp, grp, true);
        Play();
        Assert.Equal(new[] { 0, -10, -10, 0 }, new[] { img.ClipTest.left, img.ClipTest.right, img.ClipTest.top, img.ClipTest.bottom });
        Mesh m = ZoneMesh(img);
        NearV(1, 1, m.uv2[3]);
        NearV(-8 / 11f, 2 / 11f, m.uv3[3]);
        NearV(40 / 11f, 30 / 11f, m.uv2[35]);
        NearV(21 / 11f, 21 / 11f, m.uv3[35]);
    }

    // Hide() turns the zone's renderer and collider off, Show() on again; an enabled
    // HiddenBy entry hides the image too.
    [Fact]
    public void HideAndShow()
    {
        kissImage img = NewScene();
        Play();
        kissImageZone z = img.sliceZones[0];
        img.Hide();
        Assert.False(z.mesh_rend.enabled);
        Assert.False(z.box_cldr.enabled);
        img.Show();
        Assert.True(z.mesh_rend.enabled);
        Assert.True(z.box_cldr.enabled);
        kissImage.HiddenBy_Add(img, grp);
        kissImage.HiddenBy_ApplyVisibility(img);
        Assert.False(z.mesh_rend.enabled);
        img.HiddenBy[0].enabled = false;
        kissImage.HiddenBy_ApplyVisibility(img);
        Assert.True(z.mesh_rend.enabled);
    }

    // The zone sits at -(Pivot + offset) + PivotOffset, so the pivot point of the image
    // is at the image object's position (pivot centre/top of 40 x 30: 20, 30).
    [Fact]
    public void ZonePlacedAgainstThePivot()
    {
        kissImage img = NewScene();
        img.PivotAlignHori = AlignHori.Center;
        img.PivotAlignVerti = AlignVerti.Top;
        img.PivotOffset = new Vector3(5, 0, 0);
        img.Refresh();
        Play();
        Assert.Equal(new Vector3(20, 30, 0), img.Pivot);
        Assert.Equal(new Vector3(-15, -30, 0), img.sliceZones[0].transform.localPosition);
    }

    // A single-quad image: CreateMesh gives one quad of the full-area size, and the
    // nine slices are drawn into a texture of the image's size: corners copied, edges stretched.
    [Fact]
    public void SingleQuadDrawsTheNineSliceIntoATexture()
    {
        cam = NewCamera();
        kissImage img = NewImage(NewGroup(cam));
        img.PlaneType = kissImage.QuadStructure.SingleQuad;
        img.gameObject.AddComponent<MeshRenderer>();
        img.gameObject.AddComponent<MeshFilter>();
        kissImage.CreateMaterial(img);
        kissImage.CreateMesh(img);
        Mesh m = img.GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(0, 24, 0), new Vector3(24, 24, 0), new Vector3(24, 0, 0) }, m.vertices);
        img.Width = 40;
        img.Height = 30;
        kissImage.Image_Texture_ReSize_ReDraw(img);
        Texture2D tx = (Texture2D)img.GetComponent<MeshRenderer>().sharedMaterial.mainTexture;
        Assert.Equal(40, tx.width);
        Assert.Equal(30, tx.height);
        Color32[] atlas = img.Atlas.GetPixels32();
        Color32[] drawn = tx.GetPixels32();
        // Bottom-left corner: atlas (0..10, 0..10) bottom-up; top-right: atlas (13..23, 13..23)
        // to (29..39, 19..29); the left edge, atlas x 0..10 rows 11..12, stretched over rows 11..18.
        Assert.Equal(atlas[5 * 24 + 5], drawn[5 * 40 + 5]);
        Assert.Equal(atlas[20 * 24 + 20], drawn[26 * 40 + 36]);
        Assert.Equal(atlas[11 * 24 + 3], drawn[11 * 40 + 3]);
        Assert.Equal(atlas[12 * 24 + 3], drawn[18 * 40 + 3]);
    }
}
