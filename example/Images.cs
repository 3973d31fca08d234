// Images: a 40 x 30 nine-slice image in a group, its zone mesh, UVs, colours, states,
// visibility and clipping as the library computed them.
using System;
using galneZo;
using UnityEngine;

static class Images
{
    public static void Run()
    {
        Engine.Reset();
        GameObject cam_go = kissCamera.Create_kissCamera(false, null, "UI Camera");
        GameObject grp_go = kissGroup.Create_kissGroup(false, cam_go.transform, "Panel");
        kissGroup grp = grp_go.GetComponent<kissGroup>();
        grp.ResizeWidthTo = grp.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
        grp.Width = 30;
        grp.Height = 20;
        GameObject go = null;
        kissImage.Create_kissImage(false, grp_go.transform, "Image", ref go);
        kissImage img = go.GetComponent<kissImage>();
        img.ResizeWidthTo = img.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
        img.Width = 40;
        img.Height = 30;
        img.StateData[0].ts_Bottom = kissImageData.FillMethod.Tile;
        img.StateData[0].sh_FullArea1.From = new Color(1, 0, 0, 1);
        kissImageData hover = img.StateData[(int)kissState.Hover];
        hover.isStateEnabled = true;
        hover.stateReUse = kissUtility.StateInfoReUsage.UseCustomInfo;
        img.Refresh();
        kissUtility.Children_SetClippedBy(grp, grp, true);

        Application.isEditor = false;
        Application.isPlaying = true;
        for (int i = 0; i < 3; i++) Engine.RunFrame();

        kissImageZone z = img.sliceZones[0];
        Mesh m = z.mesh_filt.sharedMesh;
        Console.WriteLine($"image: {img.Width}x{img.Height}, zone {z.Width}x{z.Height}, vertices {m.vertices.Length}, bottom tiles {z.meshData.quadsBottom}, top-right corner {m.vertices[m.vertices.Length - 1]}");
        Console.WriteLine($"image uv: middle {m.uv[z.meshData.LVerts]} .. {m.uv[z.meshData.MVerts - 1]}, colours bottom {m.colors32[0]} top {m.colors32[m.vertices.Length - 1]}");
        Console.WriteLine($"image clip: ClipTest right {img.ClipTest.right} top {img.ClipTest.top}, last uv3 {m.uv3[m.vertices.Length - 1]}");
        kissUtility.CurrentState_SetTo(img, kissState.Hover);
        Console.WriteLine($"image state Hover (own regions): active data is Hover's {kissUtility.GetActiveImageData(img) == hover}");
        img.Hide();
        bool hidden = z.mesh_rend.enabled;
        img.Show();
        Console.WriteLine($"image renderer enabled: after Hide {hidden}, after Show {z.mesh_rend.enabled}");
    }
}
