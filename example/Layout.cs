// The layout's part of the start: authors groups and layouts in a fresh scene, plays frames, changes
// the screen, moves and destroys objects, and prints what the library sized, placed and stacked.
using System;
using System.Collections.Generic;
using UnityEngine;
using galneZo;

/// <summary>
/// Builds layouts in two fresh scenes and prints sizes, positions and depths. It also prints the
/// object events raised while objects are moved, reparented, resized and destroyed.
/// </summary>
static class Layout
{
    public static void Run()
    {
        Engine.Reset();
        Screen.width = 640;
        Screen.height = 480;
        var events = new List<string>();
        // The handlers are kept in locals so the same delegate instances can be removed at the
        // end. The events are reached through the type, so they are shared by every kissObject.
        kissObject.del_OnParentChanged onParent = (ko, o, n) => events.Add("parent " + ko.name + " " + o.name + ">" + n.name);
        kissObject.del_OnSiblingIndexChanged onSibling = (ko, o, n) => events.Add("sibling " + ko.name + " " + o + ">" + n);
        kissObject.del_OnObjectCreated onCreated = ko => events.Add("created " + ko.name);
        kissObject.del_OnObjectDestroyed onDestroyed = ko => events.Add("destroyed " + ko.name);
        kissObject.OnParentChanged += onParent;
        kissObject.OnSiblingIndexChanged += onSibling;
        kissObject.OnObjectCreated += onCreated;
        kissObject.OnObjectDestroyed += onDestroyed;

        kissCamera cam = kissCamera.Create_kissCamera(false, null, "Camera").GetComponent<kissCamera>();
        kissLayout rows = New<kissLayout>(kissLayout.Create_kissLayout(false, cam.transform, "Rows"));
        rows.VertiSpacing = 10;
        // Inside Rows, 10 apart: a is fixed at 40 high and expands in width, b is plain, and c has
        // a minimum height of 300.
        kissGroup a = Sized(rows, "a", 0, 40), b = Group(rows, "b"), c = Group(rows, "c");
        a.ResizeWidthTo = kissObject.ResizeTo.ExpandToFill;
        c.HeightMin = 300;
        kissLayout flow = New<kissLayout>(kissLayout.Create_kissLayout(false, cam.transform, "Flow"));
        flow.LayoutChildren = LayoutType.FlowingRows;
        flow.ResizeWidthTo = flow.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
        flow.Width = 300;
        flow.Height = 100;
        var items = new List<kissGroup>();
        // Three 50 x 40 items, each with a left margin of 3, flow inside a 300 x 100 layout.
        for (int i = 0; i < 3; i++) { kissGroup g = Sized(flow, "f" + i, 50, 40); g.Margin.left = 3; items.Add(g); }
        kissGroup box = Group(cam, "Box");
        Sized(box, "big", 120, 90);
        Sized(box, "small", 60, 30);
        // Box takes its size from its two children, 120 x 90 and 60 x 30.
        box.ResizeWidthTo = box.ResizeHeightTo = kissObject.ResizeTo.ContentSize;

        Application.isEditor = false;
        Application.isPlaying = true;
        for (int i = 0; i < 20; i++) Engine.RunFrame();
        // The camera transform's first child is read as the Unity camera rig, for its orthographic
        // size and position.
        Transform rig = cam.transform.GetChild(0);
        Console.WriteLine($"layout rows: a {a.Height} at {At(a).y}, b {b.Height} at {At(b).y}, c {c.Height} at {At(c).y}");
        Console.WriteLine("layout flowing rows: " + string.Join(" ", items.ConvertAll(g => "(" + At(g).x + "," + At(g).y + ")")));
        Console.WriteLine($"layout content box: {box.Width}x{box.Height}; depths a {At(a).z} box {At(box).z}");
        Console.WriteLine($"layout unity camera: size {rig.GetComponent<Camera>().orthographicSize} at {rig.position.x},{rig.position.y}");

        // These handlers are added after the first frames, so only the changes below log a size or
        // offset event for a.
        a.OnSizeChanged += () => events.Add("size a " + a.Width);
        a.OnPosOffsetChanged += () => events.Add("offset a " + a.PosOffset.x);
        Console.WriteLine($"layout node tree: first group {cam.Node.Find(kissObjectType.Group).name}, groups {cam.Node.FindAll(kissObjectType.Group, false, true, true).Count}");
        // The changes are applied in sequence: c becomes the first sibling, a is moved 7 along x,
        // and the screen becomes 1024 x 768. After two frames, box goes into Rows and b is
        // destroyed, with one more frame to apply it.
        c.SetSiblingToFirst();
        a.PosOffset = new Vector3(7, 0, 0);
        Screen.width = 1024;
        Screen.height = 768;
        Engine.RunFrame();
        Engine.RunFrame();
        box.ParentTo(rows);
        UnityEngine.Object.Destroy(b.gameObject);
        Engine.RunFrame();
        Console.WriteLine($"layout after resize: camera {cam.Width}x{cam.Height}, a {a.Height}, c {c.Height}, box {box.Height} at {At(box).y}; events: {string.Join(", ", events)}");
        // Moves the camera's tree to layer 12. The printed culling mask shows what the rig's
        // camera now renders.
        kissCamera.ChangeLayerMask_Recursive(cam.transform, 12);
        Console.WriteLine($"layout layer: rows {rows.gameObject.layer}, a {a.gameObject.layer}, culling mask {rig.GetComponent<Camera>().cullingMask}");
        // Unsubscribing here keeps the second scene from adding to this list.
        kissObject.OnParentChanged -= onParent;
        kissObject.OnSiblingIndexChanged -= onSibling;
        kissObject.OnObjectCreated -= onCreated;
        kissObject.OnObjectDestroyed -= onDestroyed;

        // A fresh scene: flowing wraps, a capped expander, a content box's later child, root sizes.
        Engine.Reset();
        cam = kissCamera.Create_kissCamera(false, null, "Camera").GetComponent<kissCamera>();
        // The two flowing layouts each get five items with a larger third one: 80 wide in the
        // 300-wide rows, and 60 high in the 300-high columns.
        kissLayout wrapRows = Lay(cam, LayoutType.FlowingRows, 300, 100), wrapCols = Lay(cam, LayoutType.FlowingColumns, 100, 300);
        kissLayout capped = Lay(cam, LayoutType.Rows, 100, 300), root = Lay(null, LayoutType.Rows, 0, 0);
        for (int i = 0; i < 5; i++) { Sized(wrapRows, "r" + i, i == 2 ? 80 : 50, 40); Sized(wrapCols, "c" + i, 50, i == 2 ? 60 : 40); }
        Sized(capped, "d0", 100, 40);
        kissGroup d1 = Group(capped, "d1"), d2 = Group(capped, "d2"), fit = Group(cam, "Fit");
        capped.VertiSpacing = 10;
        // Between a fixed 40-high d0 and a plain d2, d1 is capped at 50 high.
        d1.HeightMax = 50;
        fit.ResizeWidthTo = fit.ResizeHeightTo = root.ResizeWidthTo = root.ResizeHeightTo = kissObject.ResizeTo.ContentSize;
        kissGroup late = Sized(fit, "late", 70, 120);
        // The late child, 70 x 120 with margins of 5, is added after Fit was set to ContentSize.
        // Its width changes to 90 after the frames.
        late.Margin.left = late.Margin.right = late.Margin.top = late.Margin.bottom = 5;
        Sized(root, "row", 120, 45);
        kissGroup screen = New<kissGroup>(kissGroup.Create_kissGroup(false, null, "Screen"));
        // Screen is a root group with its maximum width set to 0.
        screen.WidthMax = 0;
        Application.isEditor = false;
        Application.isPlaying = true;
        for (int i = 0; i < 5; i++) Engine.RunFrame();
        // The changes after the frames are applied with Refresh rather than another frame.
        late.Width = 90;
        late.Refresh();
        root.Refresh();
        screen.Refresh();
        Console.WriteLine($"layout wraps: third column x {At(wrapRows.Node.Children[4].obj).x}, third row y {At(wrapCols.Node.Children[4].obj).y}; capped rows d1 {d1.Height}, d2 {d2.Height} at {At(d2).y}; content box {fit.Width}x{fit.Height}; root layout {root.Width}x{root.Height}, root group with max 0 {screen.Width} wide");
    }

    static kissLayout Lay(Component parent, LayoutType type, int w, int h)
    {
        // A null parent makes the layout a root object. The object is named after its layout type.
        kissLayout lo = New<kissLayout>(kissLayout.Create_kissLayout(false, parent == null ? null : parent.transform, type.ToString()));
        lo.LayoutChildren = type;
        lo.ResizeWidthTo = lo.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
        lo.Width = w;
        lo.Height = h;
        return lo;
    }

    /// <summary>
    /// Positions are read from localPosition, so they are relative to each parent.
    /// </summary>
    static Vector3 At(kissObject ko) { return ko.transform.localPosition; }

    static T New<T>(GameObject go) { return go.GetComponent<T>(); }

    static kissGroup Group(Component parent, string name)
    {
        return kissGroup.Create_kissGroup(false, parent.transform, name).GetComponent<kissGroup>();
    }

    static kissGroup Sized(Component parent, string name, int w, int h)
    {
        kissGroup g = Group(parent, name);
        g.ResizeWidthTo = g.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
        g.Width = w;
        g.Height = h;
        return g;
    }
}
