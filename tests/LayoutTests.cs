/*
 * Tests the layout engine end to end. Each test builds a camera with groups, layouts, images or
 * texts under it and sets sizing modes, alignment, padding and margins. It then runs Play, Frames
 * or Refresh and checks the resulting sizes, local positions and depths. Several tests set
 * Screen.width and Screen.height before creating the camera, since camera and default child sizes
 * follow the screen; tests that leave the screen alone expect 800 by 600. Tests that change static
 * state (AutoDepthSorting, the global object events) restore it in a finally block so the next
 * test starts from the same defaults.
 */
using System.Collections.Generic;
using UnityEngine;
using galneZo;
using Xunit;

public class LayoutTests : SceneTest
{
    [Fact]
    public void CameraAndRootGroupTakeTheScreenSize()
    {
        // The screen size is set before the camera exists, so the asserts after Play show the
        // camera and a default child group both taking it.
        Screen.width = 640;
        Screen.height = 480;
        kissCamera cam = NewCamera();
        kissGroup panel = NewGroup(cam);
        Play();
        Assert.Equal(640, cam.Width);
        Assert.Equal(480, cam.Height);
        Assert.Equal(640, panel.Width);
        Assert.Equal(480, panel.Height);
    }

    /// <summary>
    /// Builds a group under parent with both ResizeTo modes set to CustomSize before w and h, so
    /// the tests below can rely on it keeping those numbers. Callers pass 0 for a side they then
    /// switch to ExpandToFill.
    /// </summary>
    static kissGroup Sized(Component parent, string name, int w, int h)
    {
        kissGroup g = NewGroup(parent, name);
        g.ResizeWidthTo = kissObject.ResizeTo.CustomSize; g.Width = w;
        g.ResizeHeightTo = kissObject.ResizeTo.CustomSize; g.Height = h;
        return g;
    }

    /// <summary>
    /// Reads the transform's local position, which unlike Pos also holds the pivot and offsets;
    /// GroupsSizeAndPlaceInTheCamera checks both to show the difference.
    /// </summary>
    static Vector3 At(kissObject ko) { return ko.transform.localPosition; }

    [Fact]
    public void NodeTreeFindsAndMovesSiblings()
    {
        kissCamera cam = NewCamera();
        kissGroup a = NewGroup(cam, "A"), b = NewGroup(cam, "B");
        kissLayout c = NewLayout(cam, "C");
        kissGroup d = NewGroup(c, "D");
        Play();
        // Children keep creation order, A, B then C, and D sits under C, so D's grandparent is the
        // camera.
        Assert.Equal(new kissObject[] { a, b, c }, cam.Node.Children.ConvertAll(n => n.obj));
        Assert.Same(cam, d.Node.Parent.Parent.obj);
        // With only a type given, Find returns the first matching child in order, so A wins over
        // B.
        Assert.Same(a, cam.Node.Find(kissObjectType.Group));
        // With these flags the search from D finds its direct parent, layout C.
        Assert.Same(c, d.Node.Find(kissObjectType.Layout, true, false, false));
        // With these flags all three groups under the camera are counted, A and B plus D inside
        // layout C.
        Assert.Equal(3, cam.Node.FindAll(kissObjectType.Group, false, true, true).Count);
        // Moving C to first and then A to last turns A, B, C into C, B, A.
        c.SetSiblingToFirst();
        a.SetSiblingToLast();
        Assert.Equal(new kissObject[] { c, b, a }, cam.Node.Children.ConvertAll(n => n.obj));
        // ParentTo returns true here; afterwards D hangs under A and C has no children left.
        Assert.True(d.ParentTo(a));
        Assert.Same(a, d.Node.Parent.obj);
        Assert.Empty(c.Node.Children);
    }

    [Fact]
    public void GroupsSizeAndPlaceInTheCamera()
    {
        Screen.width = 640; Screen.height = 480;
        kissCamera cam = NewCamera();
        // The camera's top padding of 20 shrinks the inner height both groups are measured against
        // to 460.
        cam.Padding.top = 20;
        kissGroup g = NewGroup(cam, "G");
        g.ResizeWidthTo = kissObject.ResizeTo.CustomSize; g.Width = 100;
        g.ResizeHeightTo = kissObject.ResizeTo.Percentage; g.HeightPercent = 50; g.HeightMax = 200;
        g.PosAlignHori = AlignHori.Right; g.PosAlignVerti = AlignVerti.Top;
        g.Margin.right = 10; g.Margin.top = 5;
        g.PivotAlignHori = AlignHori.Center; g.PivotAlignVerti = AlignVerti.Middle;
        // PivotOffset is subtracted from the pivot point, while PosOffset is added on top of Pos.
        g.PivotOffset = new Vector3(4, 2, 0);
        g.PosOffset = new Vector3(7, 0, 0);
        kissGroup e = NewGroup(cam, "E");
        e.Margin.left = 10; e.Margin.bottom = 4;
        Play();
        // Percentage: (480 - 20 - 5) * 50% = 227, clamped to the max 200.
        Assert.Equal(new[] { 100, 200 }, new[] { g.Width, g.Height });
        // Right/Top: x = 640 - 10 - 100 = 530, y = 480 - 20 - 5 - 200 = 255; pivot (50,100).
        Assert.Equal(new Vector3(530, 255, g.Pos.z), g.Pos);
        // Local position = Pos + PosOffset (7,0) + pivot (50,100) - PivotOffset (4,2): x 530 + 7 +
        // 50 - 4 = 583, y 255 + 100 - 2 = 353.
        Assert.Equal(new Vector3(530 + 7 + 50 - 4, 255 + 100 - 2, g.Pos.z), At(g));
        // ExpandToFill: the camera's inner size less the margins, placed at the margins.
        Assert.Equal(new[] { 630, 456 }, new[] { e.Width, e.Height });
        // E is placed by its left and bottom margins alone; the camera's top padding only costs it
        // height, 480 - 20 - 4 = 456.
        Assert.Equal(new Vector3(10, 4, e.Pos.z), At(e));
    }

    [Fact]
    public void LayoutRowsShareFreeSpaceAmongExpanders()
    {
        Screen.width = 640; Screen.height = 480;
        kissCamera cam = NewCamera();
        kissLayout lo = NewLayout(cam);
        // Spacing falls between the three rows, so two gaps of 10 come out of the free height.
        lo.VertiSpacing = 10; lo.Padding.top = 5;
        kissGroup a = Sized(lo, "a", 0, 40);
        // Row a keeps its fixed height of 40 but fills the layout's width.
        a.ResizeWidthTo = kissObject.ResizeTo.ExpandToFill;
        kissGroup b = NewGroup(lo, "b"), c = NewGroup(lo, "c");
        // B and C both expand; an even share of 415 would be 207, under C's minimum 300, so C is
        // pinned and B gets 415 - 300 = 115.
        c.HeightMin = 300;
        // Positions trace as 480 - 5 - 40 = 435 for a, 435 - 10 - 115 = 310 for b, and 310 - 10 -
        // 300 = 0 for c.
        Play();
        // Free: 480 - 5 - 40 - 10 - 10 = 415; c is pinned at its min 300, b takes the rest.
        Assert.Equal(new[] { 40, 115, 300 }, new[] { a.Height, b.Height, c.Height });
        Assert.Equal(640, b.Width);
        // Top origin: stacked down from 480 - 5 with the spacing between.
        Assert.Equal(new[] { 435f, 310f, 0f }, new[] { At(a).y, At(b).y, At(c).y });
    }

    [Fact]
    public void LayoutColumnsReversedAndFlowingColumnsWrap()
    {
        Screen.width = 640; Screen.height = 480;
        kissCamera cam = NewCamera();
        kissLayout cols = NewLayout(cam, "cols");
        // Right origin with Last2First order places z first against the right edge and walks back
        // towards x.
        cols.LayoutChildren = LayoutType.Columns; cols.HoriOrigin = OriginHori.Right; cols.Sorting = Order.Last2First;
        cols.HoriSpacing = 5;
        // Each column is 50 wide with 5 between: z at 590, y at 590 - 5 - 50 = 535, x at 535 - 5 -
        // 50 = 480.
        kissGroup x = Sized(cols, "x", 50, 0), y = Sized(cols, "y", 50, 0), z = Sized(cols, "z", 50, 0);
        // Heights fill the layout, which itself fills the 480-high camera.
        x.ResizeHeightTo = y.ResizeHeightTo = z.ResizeHeightTo = kissObject.ResizeTo.ExpandToFill;
        kissLayout flow = NewLayout(cam, "flow");
        // FlowingColumns fill a row left to right before stepping down; 50 + 50 fits in 120, and a
        // third child would need 150.
        flow.LayoutChildren = LayoutType.FlowingColumns;
        flow.ResizeWidthTo = kissObject.ResizeTo.CustomSize; flow.Width = 120;
        flow.ResizeHeightTo = kissObject.ResizeTo.CustomSize; flow.Height = 100;
        kissGroup f0 = Sized(flow, "f0", 50, 40), f1 = Sized(flow, "f1", 50, 40), f2 = Sized(flow, "f2", 50, 40);
        Play();
        // Walked last to first from the right edge: z at 640 - 50, then 5 apart.
        Assert.Equal(new[] { 480f, 535f, 590f }, new[] { At(x).x, At(y).x, At(z).x });
        Assert.Equal(480, x.Height);
        // Two fit in 120, the third wraps to the next row down (100 - 40 - 40).
        Assert.Equal(new Vector2(0, 60), (Vector2)At(f0));
        Assert.Equal(new Vector2(50, 60), (Vector2)At(f1));
        Assert.Equal(new Vector2(0, 20), (Vector2)At(f2));
    }

    [Fact]
    public void FlowingRowsLeftOriginKeepsEachColumnAtItsMargin()
    {
        kissCamera cam = NewCamera();
        kissLayout lo = NewLayout(cam);
        // FlowingRows fill a column top to bottom first; 40 + 40 fits the height of 100, but a
        // third child would need 120, so a new column starts.
        lo.LayoutChildren = LayoutType.FlowingRows;
        lo.ResizeWidthTo = kissObject.ResizeTo.CustomSize; lo.Width = 300;
        lo.ResizeHeightTo = kissObject.ResizeTo.CustomSize; lo.Height = 100;
        var f = new List<kissGroup>();
        for (int i = 0; i < 4; i++) { kissGroup g = Sized(lo, "f" + i, 50, 40); g.Margin.left = 3; f.Add(g); }
        Play();
        // Columns of two; the second column starts past the widest (3 + 50) of the first.
        Assert.Equal(new Vector2(3, 60), (Vector2)At(f[0]));
        Assert.Equal(new Vector2(3, 20), (Vector2)At(f[1]));
        // Second column x = 3 + 50 + 3 = 56: the first column's widest child with its margin, then
        // this child's own left margin.
        Assert.Equal(new Vector2(56, 60), (Vector2)At(f[2]));
        Assert.Equal(new Vector2(56, 20), (Vector2)At(f[3]));
    }

    /// <summary>
    /// Builds a fixed 500 by 300 layout with different padding on each side and different spacings,
    /// so each number in the flowing-layout asserts traces to one setting. Its inner area is 470
    /// wide (500 - 10 - 20) and 260 high (300 - 15 - 25).
    /// </summary>
    static kissLayout Padded(Component parent, LayoutType type)
    {
        kissLayout lo = NewLayout(parent);
        lo.LayoutChildren = type;
        lo.ResizeWidthTo = lo.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
        lo.Width = 500; lo.Height = 300;
        lo.Padding.left = 10; lo.Padding.right = 20; lo.Padding.bottom = 15; lo.Padding.top = 25;
        lo.HoriSpacing = 8; lo.VertiSpacing = 6;
        return lo;
    }

    [Fact]
    public void FlowingLayoutsCountTheChildThatStartsEachColumnOrRow()
    {
        kissCamera cam = NewCamera();
        kissLayout rows = Padded(cam, LayoutType.FlowingRows), cols = Padded(cam, LayoutType.FlowingColumns);
        var r = new List<kissGroup>();
        var c = new List<kissGroup>();
        for (int i = 0; i < 5; i++) {
            // Row children are 100 by 90, but the third is 150 wide; column children are 150 by
            // 40, but the third is 60 high.
            r.Add(Sized(rows, "r" + i, i == 2 ? 150 : 100, 90));
            c.Add(Sized(cols, "c" + i, 150, i == 2 ? 60 : 40));
            r[i].Margin.left = c[i].Margin.left = 4;
        }
        // In the columns layout, row two hangs from 235 - 6 = 229: c2, 60 high, sits at 169 and
        // c3, 40 high, at 189; row three starts 6 below c2, at 123.
        Play();
        // Two a column; column two is as wide as its 150 child: 10 + 112 + 162 + 4.
        Assert.Equal(new[] { 14f, 14f, 126f, 126f, 288f }, r.ConvertAll(g => At(g).x));
        // Two a row; row two is as high as its 60 child: 300 - 25 - 46 - 66 - 40.
        Assert.Equal(new[] { 235f, 235f, 169f, 189f, 123f }, c.ConvertAll(g => At(g).y));
    }

    [Fact]
    public void FlowingLayoutsFromTheTopOrRightStepPastTheMargins()
    {
        kissCamera cam = NewCamera();
        kissLayout rows = Padded(cam, LayoutType.FlowingRows), cols = Padded(cam, LayoutType.FlowingColumns);
        // Only the origins change from Padded's setup; each margin lies on the side the stacking
        // moves toward, so it adds to the gap after each child.
        rows.VertiOrigin = OriginVerti.Top;
        cols.HoriOrigin = OriginHori.Right;
        var r = new List<kissGroup>();
        var c = new List<kissGroup>();
        for (int i = 0; i < 2; i++) {
            r.Add(Sized(rows, "r" + i, 100, 90));
            c.Add(Sized(cols, "c" + i, 150, 40));
            r[i].Margin.bottom = c[i].Margin.left = 4;
        }
        Play();
        // Down from 300 - 25: 90 high, then 4 + 6 below it.
        Assert.Equal(new[] { 185f, 85f }, r.ConvertAll(g => At(g).y));
        // Left from 500 - 20: 150 wide, then 4 + 8 left of it.
        Assert.Equal(new[] { 330f, 168f }, c.ConvertAll(g => At(g).x));
    }

    [Fact]
    public void ExpandToFillSharesStayWhenAChildIsCapped()
    {
        kissCamera cam = NewCamera();
        kissLayout lo = Padded(cam, LayoutType.Rows);
        Sized(lo, "d0", 100, 40);
        var d = new List<kissGroup> { NewGroup(lo, "d1"), NewGroup(lo, "d2"), NewGroup(lo, "d3") };
        // An even split of 202 (260 - 40 - three gaps of 6) would give 67 each, over d1's max of
        // 50, so d1 is capped and the other two split 152.
        d[0].HeightMax = 50;
        Play();
        // Refresh lays the layout out a second time after Play, so the capped split must come out
        // the same on a repeat pass.
        lo.Refresh();
        // 260 - 40 - 6, less the capped 50 and its spacing 6: 76 + 6 + 76 down to the bottom padding.
        Assert.Equal(new[] { "50@179", "76@97", "76@15" }, d.ConvertAll(g => g.Height + "@" + At(g).y));
    }

    [Fact]
    public void ContentSizeGroupFitsAndFollowsItsChildren()
    {
        kissCamera cam = NewCamera();
        kissGroup outer = NewGroup(cam, "outer");
        Sized(outer, "c1", 120, 90);
        kissGroup c2 = Sized(outer, "c2", 60, 30);
        outer.ResizeWidthTo = kissObject.ResizeTo.ContentSize;
        outer.ResizeHeightTo = kissObject.ResizeTo.ContentSize;
        kissImage pic = NewImage(cam, "pic");
        kissGroup fit = NewGroup(pic, "fit");
        Sized(fit, "c", 70, 30);
        fit.ResizeWidthTo = fit.ResizeHeightTo = kissObject.ResizeTo.ContentSize;
        // Padding of 5 on every side adds 10 to each dimension of the content-sized group.
        fit.Padding.left = fit.Padding.right = fit.Padding.top = fit.Padding.bottom = 5;
        Play();
        Assert.Equal(new[] { 120, 90 }, new[] { outer.Width, outer.Height });
        // C2 is widened past c1 after Play; a refresh of c2 and one frame let outer grow to 200,
        // while its height stays at c1's 90.
        c2.Width = 200;
        c2.Refresh();
        Frames(1);
        Assert.Equal(new[] { 200, 90 }, new[] { outer.Width, outer.Height });
        // Sized for its image again and again: the content plus its padding each time.
        kissGroup.Group_InImage_SetSize(pic, fit);
        kissGroup.Group_InImage_SetSize(pic, fit);
        Assert.Equal(new[] { 80, 40 }, new[] { fit.Width, fit.Height });
    }

    [Fact]
    public void ContentSizeCountsChildMarginsAndFollowsALaterChild()
    {
        kissCamera cam = NewCamera();
        kissGroup box = NewGroup(cam, "box");
        box.ResizeWidthTo = box.ResizeHeightTo = kissObject.ResizeTo.ContentSize;
        kissGroup late = Sized(box, "late", 70, 120);
        late.Margin.left = late.Margin.right = late.Margin.top = late.Margin.bottom = 5;
        kissImage pic = NewImage(box, "pic");
        pic.ResizeWidthTo = pic.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
        pic.Width = pic.Height = 30;
        kissText txt = NewText(box, "hi");
        Play();
        // Width 70 + 5 + 5 = 80 and height 120 + 5 + 5 = 130: child margins count toward the
        // content size.
        Assert.Equal(new[] { 80, 130 }, new[] { box.Width, box.Height });
        late.Width = 90;
        late.Refresh();
        // No frame runs here; refreshing the child alone resizes the box straight away.
        Assert.Equal(new[] { 100, 130 }, new[] { box.Width, box.Height });
        // Images and texts made after the box are followed too.
        pic.Height = 150;
        pic.Refresh();
        // The image's height of 150 is more than late's 130, so the image now sets the box height.
        Assert.Equal(150, box.Height);
        txt.Text = "a much longer line of text";
        txt.Refresh();
        // After the longer line is set, the box width equals the text's width.
        Assert.Equal(txt.Width, box.Width);
    }

    [Fact]
    public void ContentSizeMeasuresNestedLayoutsAndRootGroups()
    {
        Screen.width = 640; Screen.height = 480;
        kissCamera cam = NewCamera();
        kissGroup outer = NewGroup(cam, "outer");
        kissLayout lo = NewLayout(outer);
        lo.ResizeWidthTo = kissObject.ResizeTo.CustomSize; lo.Width = 50;
        lo.ResizeHeightTo = kissObject.ResizeTo.CustomSize; lo.Height = 20;
        Sized(lo, "r1", 30, 40); Sized(lo, "r2", 30, 30);
        Sized(outer, "last", 10, 10);
        outer.ResizeWidthTo = kissObject.ResizeTo.ContentSize;
        outer.ResizeHeightTo = kissObject.ResizeTo.ContentSize;
        // Created with a null parent, this group has no camera above it.
        kissGroup pct = kissGroup.Create_kissGroup(false, null, "pct").GetComponent<kissGroup>();
        pct.ResizeWidthTo = kissObject.ResizeTo.Percentage; pct.WidthPercent = 50;
        pct.ResizeHeightTo = kissObject.ResizeTo.Percentage; pct.HeightPercent = 25;
        // Widths and heights come from the screen: 50% of 640 = 320 and 25% of 480 = 120.
        pct.WidthMax = 0;
        kissGroup fit = kissGroup.Create_kissGroup(false, null, "fit").GetComponent<kissGroup>();
        Sized(fit, "child", 70, 30);
        fit.ResizeWidthTo = kissObject.ResizeTo.ContentSize;
        fit.ResizeHeightTo = kissObject.ResizeTo.ContentSize;
        kissLayout rows = kissLayout.Create_kissLayout(false, null, "rows").GetComponent<kissLayout>();
        Sized(rows, "row", 120, 45);
        rows.ResizeWidthTo = rows.ResizeHeightTo = kissObject.ResizeTo.ContentSize;
        Play();
        // These parentless objects are refreshed by hand after Play before their sizes are read.
        pct.Refresh();
        fit.Refresh();
        rows.Refresh();
        // Rows 40 + 30 stacked, the layout's own width 50; the last small child does not win.
        Assert.Equal(new[] { 50, 70 }, new[] { outer.Width, outer.Height });
        // Root groups and layouts: a share of the screen (a max of 0 is no limit), and the size of their content.
        Assert.Equal(new[] { 320, 120 }, new[] { pct.Width, pct.Height });
        Assert.Equal(new[] { 70, 30 }, new[] { fit.Width, fit.Height });
        Assert.Equal(new[] { 120, 45 }, new[] { rows.Width, rows.Height });
    }

    [Fact]
    public void CameraFollowsALaterScreenSizeChange()
    {
        kissCamera cam = NewCamera();
        kissGroup panel = NewGroup(cam);
        Play();
        // With the screen left alone, the panel starts at 800 by 600.
        Assert.Equal(new[] { 800, 600 }, new[] { panel.Width, panel.Height });
        Screen.width = 1024; Screen.height = 768;
        // Two frames let the camera pick up the new screen size and pass it on to its child.
        Frames(2);
        Assert.Equal(new[] { 1024, 768 }, new[] { cam.Width, cam.Height });
        Assert.Equal(new[] { 1024, 768 }, new[] { panel.Width, panel.Height });
    }

    [Fact]
    public void CameraRigIsBuiltAndKeptOverTheScreen()
    {
        Screen.width = 640; Screen.height = 480;
        kissCamera cam = NewCamera();
        // The camera's first child is the Unity camera object it builds, hidden from the
        // hierarchy.
        Transform rig = cam.transform.GetChild(0);
        Camera unity = rig.GetComponent<Camera>();
        Assert.Equal("UniCamera", rig.name);
        Assert.Equal(HideFlags.HideInHierarchy, rig.gameObject.hideFlags);
        Assert.True(unity.orthographic);
        Assert.Equal(new[] { 11f, 0f, 400f }, new[] { unity.depth, unity.nearClipPlane, unity.farClipPlane });
        // The culling mask holds layer 10 alone, the same layer FactoriesGiveWorkingObjects finds
        // on a new group.
        Assert.Equal(1 << 10, unity.cullingMask);
        Play(20);
        Assert.Same(unity, cam.UnityCam);
        // Half the screen high, centred so world (0,0) is the bottom-left corner (+ its offsets).
        Assert.Equal(240f, unity.orthographicSize);
        Assert.Equal(320.01f, rig.position.x, 3);
        Assert.Equal(239.99f, rig.position.y, 3);
        // A centred camera pivot moves the camera object, not the view.
        cam.PivotAlignHori = AlignHori.Center; cam.PivotAlignVerti = AlignVerti.Middle;
        // Update_Position is called directly and 20 frames run; the rig's world position is then
        // checked to be unchanged.
        cam.Update_Position();
        Frames(20);
        Assert.Equal(320f, cam.transform.localPosition.x);
        Assert.Equal(320.01f, rig.position.x, 3);
        Assert.Equal(239.99f, rig.position.y, 3);
    }

    [Fact]
    public void DepthStacksSiblingsAboveEarlierSubtrees()
    {
        kissCamera cam = NewCamera();
        kissGroup g1 = NewGroup(cam, "g1"), g2 = NewGroup(cam, "g2");
        kissGroup child = NewGroup(g1, "child");
        Play();
        // One step per level; g2 goes one step past g1's deepest child (0.1 + 0.1 + 0.1).
        Assert.Equal(-0.1f, g1.Pos.z, 3);
        Assert.Equal(-0.1f, child.Pos.z, 3);
        Assert.Equal(-0.3f, g2.Pos.z, 3);
        // For g2, Pos.z and the local z agree at -0.3.
        Assert.Equal(-0.3f, At(g2).z, 3);
        // Once g2 is moved first it takes the first step, -0.1, and g1 with its childless
        // successor order follows one step later, at -0.2.
        g2.SetSiblingToFirst();
        Assert.Equal(-0.1f, At(g2).z, 3);
        Assert.Equal(-0.2f, At(g1).z, 3);
    }

    [Fact]
    public void AutoDepthSortingOffLeavesDepthsAlone()
    {
        // AutoDepthSorting is static, so the finally block turns it back on even when an assert
        // fails, keeping it from leaking into other tests.
        kissUtility.AutoDepthSorting = false;
        try {
            kissCamera cam = NewCamera();
            kissGroup g1 = NewGroup(cam, "g1"), g2 = NewGroup(cam, "g2");
            NewGroup(g1, "child");
            Play();
            // With sorting off, g2 keeps a z of 0 instead of the -0.3 it gets in
            // DepthStacksSiblingsAboveEarlierSubtrees.
            Assert.Equal(0f, g2.Pos.z);
        } finally {
            kissUtility.AutoDepthSorting = true;
        }
    }

    [Fact]
    public void ChangeEventsAreRaised()
    {
        var seen = new List<string>();
        kissObject.del_OnObjectCreated created = ko => seen.Add("created " + ko.name);
        kissObject.del_OnObjectDestroyed destroyed = ko => seen.Add("destroyed " + ko.name);
        kissObject.del_OnParentChanged parent = (ko, o, n) => seen.Add("parent " + ko.name + " " + o.name + ">" + n.name);
        kissObject.del_OnSiblingIndexChanged sibling = (ko, o, n) => seen.Add("sibling " + ko.name + " " + o + ">" + n);
        // These handlers are static and stay attached across tests, so the finally block must
        // remove each one.
        kissObject.OnObjectCreated += created; kissObject.OnObjectDestroyed += destroyed;
        kissObject.OnParentChanged += parent; kissObject.OnSiblingIndexChanged += sibling;
        try {
            kissCamera cam = NewCamera();
            kissGroup a = NewGroup(cam, "a");
            // OnChildAdded is attached after a is created, so only b's addition appears in the
            // list.
            cam.OnChildAdded += (ko, ch) => seen.Add("child " + ch.name);
            kissGroup b = NewGroup(cam, "b");
            // Attached before Play, yet the expected list has a single offset entry, the explicit
            // change to 5.
            a.OnPosOffsetChanged += () => seen.Add("offset " + a.PosOffset.x);
            Play();
            // The size and property handlers join after Play, so only the width change from the
            // new screen width of 1000 is seen, with the property event first.
            a.OnSizeChanged += () => seen.Add("size " + a.Width);
            a.OnPropertyChanged += (ko, name) => { if (name == "Width") seen.Add("property Width"); };
            Screen.width = 1000;
            Frames(2);
            a.PosOffset = new Vector3(5, 0, 0);
            // Sibling events report transform indices; the camera's hidden Unity camera is child
            // 0, so b moves from 2 to 0.
            b.SetSiblingToFirst();
            Assert.Equal(cam.transform, b.ParentTran);
            b.ParentTo(a);
            Assert.Equal(a.transform, b.ParentTran);
            // DestroyImmediate raises the destroyed event before the list is compared.
            Object.DestroyImmediate(b.gameObject);
            Assert.Equal(new[] { "created Camera", "created a", "child b", "created b", "property Width", "size 1000",
                "offset 5", "sibling b 2>0", "parent b Camera>a", "destroyed b" }, seen);
        } finally {
            kissObject.OnObjectCreated -= created; kissObject.OnObjectDestroyed -= destroyed;
            kissObject.OnParentChanged -= parent; kissObject.OnSiblingIndexChanged -= sibling;
        }
    }

    [Fact]
    public void DestroyingAChildReLaysOutItsSiblings()
    {
        kissCamera cam = NewCamera();
        kissLayout lo = NewLayout(cam);
        kissGroup a = NewGroup(lo, "a"), b = NewGroup(lo, "b"), c = NewGroup(lo, "c");
        Play();
        // Three expanding children share the 600 height at 200 each.
        Assert.Equal(200, b.Height);
        // Destroy takes effect at the end of the frame, so one frame passes before the remaining
        // two split 600 as 300 each, with c at the bottom.
        Object.Destroy(b.gameObject);
        Frames(1);
        Assert.Equal(new[] { 300, 300 }, new[] { a.Height, c.Height });
        Assert.Equal(new[] { 300f, 0f }, new[] { At(a).y, At(c).y });
    }

    [Fact]
    public void LayerChangeReachesTheWholeTree()
    {
        kissCamera cam = NewCamera();
        kissLayout lo = NewLayout(cam);
        kissGroup g = NewGroup(lo);
        Camera unity = cam.transform.GetChild(0).GetComponent<Camera>();
        // Starting from the camera's transform, the change reaches the layout, the group and the
        // hidden Unity camera, and the culling mask moves to layer 12 alone.
        kissCamera.ChangeLayerMask_Recursive(cam.transform, 12);
        Assert.Equal(12, cam.ActiveLayer);
        Assert.Equal(new[] { 12, 12, 12, 12 }, new[] { cam.gameObject.layer, lo.gameObject.layer, g.gameObject.layer, unity.gameObject.layer });
        Assert.Equal(1 << 12, unity.cullingMask);
        // A camera added inside the tree takes its parent's layer and culls by it.
        kissCamera inner = kissCamera.Create_kissCamera(false, g.transform, "Inner").GetComponent<kissCamera>();
        Assert.Equal(1 << 12, inner.transform.GetChild(0).GetComponent<Camera>().cullingMask);
    }

    [Fact]
    public void FactoriesGiveWorkingObjects()
    {
        GameObject cam_go = kissCamera.Create_kissCamera(false, null, "Cam");
        GameObject lo_go = kissLayout.Create_kissLayout(false, cam_go.transform, "Lo");
        GameObject grp_go = kissGroup.Create_kissGroup(false, lo_go.transform, "Grp");
        // The camera factory also adds a kissRaycast component.
        Assert.NotNull(cam_go.GetComponent<kissRaycast>());
        kissCamera cam = cam_go.GetComponent<kissCamera>();
        kissLayout lo = lo_go.GetComponent<kissLayout>();
        kissGroup grp = grp_go.GetComponent<kissGroup>();
        Assert.Equal(new[] { kissObjectType.Camera, kissObjectType.Layout, kissObjectType.Group }, new[] { cam.ObjectType, lo.ObjectType, grp.ObjectType });
        // A new layout starts with a maximum size of 1920 by 1080.
        Assert.Equal(new[] { 1920, 1080 }, new[] { lo.WidthMax, lo.HeightMax });
        // A new group starts in layer 10, the layer the camera culls by default.
        Assert.Equal(10, grp_go.layer);
        Play();
        Assert.Same(lo, grp.Node.Parent.obj);
        // After Play the group fills the 800 by 600 space passed down through the layout.
        Assert.Equal(new[] { 800, 600 }, new[] { grp.Width, grp.Height });
    }

    // A new image joins its parent's node: laid out, depth-stacked and reached by its style.
    [Fact]
    public void NewImagesAreJoinedToTheirParentsNode()
    {
        kissCamera cam = NewCamera();
        kissGroup g = Sized(cam, "G", 300, 200);
        kissImage a = NewImage(g, "A"), b = NewImage(g, "B");
        Play(5);
        Assert.Equal(new kissObject[] { a, b }, g.Node.Children.ConvertAll(n => n.obj));
        // Both images take the group's full 300 by 200.
        Assert.Equal(new[] { 300, 200, 300, 200 }, new[] { a.Width, a.Height, b.Width, b.Height });
        // Each image gets its own depth step, -0.1 and then -0.2.
        Assert.Equal(new[] { -0.1f, -0.2f }, new[] { At(a).z, At(b).z });
        kissStyleImage style = ScriptableObject.CreateInstance<kissStyleImage>();
        // The style is first filled from a; the later change on the style reaches a only through
        // RefreshObjectsUsingStyle.
        kissStyle.TransferImageDataToStyleData(a, style);
        a.Style = style;
        style.AntiAlias_QuadDepth = 0.5f;
        kissStyle.RefreshObjectsUsingStyle(style);
        Assert.Equal(0.5f, a.AntiAlias_QuadDepth);
    }

    [Fact]
    public void FindInParentsWithoutRecursionLooksOneLevelUp()
    {
        kissCamera cam = NewCamera();
        kissGroup a = NewGroup(cam, "A");
        kissLayout b = NewLayout(a, "B"), c = NewLayout(b, "C");
        kissGroup d = NewGroup(c, "D");
        // From D with these flags only the nearest parent, layout C, is tried, so A higher up is
        // not found.
        Assert.Null(d.Node.Find(kissObjectType.Group, true, false, false));
        // FindAll with the same flags returns C alone, not B as well.
        Assert.Single(d.Node.FindAll(kissObjectType.Layout, true, false, false));
        // With the last flag set, the search carries on up the tree to A.
        Assert.Same(a, d.Node.Find(kissObjectType.Group, true, false, true));
    }

    [Fact]
    public void LayoutStyleKeepsTheArrangement()
    {
        kissCamera cam = NewCamera();
        kissLayout from = NewLayout(cam, "from"), to = NewLayout(cam, "to");
        from.LayoutChildren = LayoutType.Columns;
        kissStyleLayout style = ScriptableObject.CreateInstance<kissStyleLayout>();
        // The style is filled from a Columns layout, and assigning it to another layout carries
        // that arrangement over.
        kissStyle.TransferLayoutDataToStyleData(from, style);
        to.Style = style;
        Assert.Equal(LayoutType.Columns, to.LayoutChildren);
    }
}
