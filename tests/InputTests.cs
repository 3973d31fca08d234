// Input: hit-testing, mouse and key events, focus and input handlers, driven through queued
// IMGUI events as a built player gets them.
using System;
using System.Collections.Generic;
using UnityEngine;
using galneZo;
using Xunit;

public enum ProbeMode { Alpha, Beta, Gamma }

// A user script that input handlers call and whose fields they get and set.
public class InputProbe : MonoBehaviour
{
    public int count = 6;
    public string last = "";
    public void Ping() { last = "ping"; }
    public void Take(int i, float f, string s, bool b, ProbeMode m) { last = i + "|" + f + "|" + s + "|" + b + "|" + m; }
}

public class InputTests : SceneTest
{
    // User scripts live in Assembly-CSharp in a player; here that name resolves to this assembly.
    static InputTests()
    {
        AppDomain.CurrentDomain.AssemblyResolve += (s, a) => a.Name.StartsWith("Assembly-CSharp") ? typeof(InputProbe).Assembly : null;
    }

    kissCamera cam;
    kissRaycast ray;
    kissGroup panel;
    readonly List<string> log = new List<string>();

    void NewScene()
    {
        cam = NewCamera();
        ray = cam.GetComponent<kissRaycast>();
        panel = NewGroup(cam);
    }

    // An image of a fixed size at (x, y) from the panel's bottom-left, laid out by its parent.
    static kissImage NewButton(Component parent, string name, int x, int y, int w, int h, params kissState[] states)
    {
        kissImage img = NewImage(parent, name);
        img.ResizeWidthTo = kissObject.ResizeTo.CustomSize;
        img.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
        img.Width = w;
        img.Height = h;
        img.PosOffset = new Vector3(x, y, 0);
        foreach (kissState s in states) img.StateData[(int)s].isStateEnabled = true;
        return img;
    }

    // Long enough for the Unity camera to follow the screen (kissUniCamera updates every 0.2 s).
    static void Start() { Play(15); }

    static void Mouse(EventType type, float x, float y, int button = 0, bool shift = false)
    {
        Engine.QueueEvent(new Event { type = type, button = button, shift = shift, mousePosition = new Vector2(x, Screen.height - y) });
        Frames(2);
    }

    static void Wheel(float x, float y, float dy)
    {
        Engine.QueueEvent(new Event { type = EventType.ScrollWheel, delta = new Vector2(0, dy), mousePosition = new Vector2(x, Screen.height - y) });
        Frames(2);
    }

    static void Key(EventType type, KeyCode code, char ch = (char)0, bool shift = false, bool control = false)
    {
        Engine.QueueEvent(new Event { type = type, keyCode = code, character = ch, shift = shift, control = control });
        Frames(2);
    }

    static void Wait(float seconds) { Frames((int)(seconds * 60) + 1); }

    // Repeats of the same entry (held events come every frame) are logged once.
    void Add(string entry) { if (log.Count == 0 || log[log.Count - 1] != entry) log.Add(entry); }

    void Track(kissImage img)
    {
        string n = img.name;
        img.OnMouseEnter += i => Add(n + " enter");
        img.OnMouseLeave += i => Add(n + " leave");
        img.OnMouseDown += i => Add(n + " down " + i.MouseButton + " " + i.MousePos + (i.Shift ? " shift" : ""));
        img.OnMouseUp += i => Add(n + " up " + i.MousePos + " over " + i.IsMouseOver);
        img.OnMouseHeld += i => Add(n + " held");
        img.OnMouseDoubleClick += i => Add(n + " double");
        img.OnMouseDrag += i => Add(n + " drag " + i.MousePos);
        img.OnMouseDrop += i => Add(n + " drop from " + i.DragSourceImage.name);
        img.OnMouseWheel += i => Add(n + " wheel " + i.MouseWheelDelta.y);
        img.OnFocusReceived += i => Add(n + " focus");
        img.OnFocusLost += i => Add(n + " unfocus");
        img.OnKeyCodeDown += i => Add(n + " keydown " + i.KeyCode);
        img.OnKeyCodeHeld += i => Add(n + " keyheld " + i.KeyCode);
        img.OnKeyCodeUp += i => Add(n + " keyup " + i.KeyCode);
        img.OnKeyCharDown += i => Add(n + " chardown " + i.KeyChar);
        img.OnKeyCharHeld += i => Add(n + " charheld " + i.KeyChar);
        img.OnKeyCharUp += i => Add(n + " charup " + i.KeyChar);
    }

    string Log() { string s = string.Join(", ", log); log.Clear(); return s; }

    // Enter, moved, down, up, leave; states Hover, Pressed, Hover, Focused; the position
    // is relative to the image's bottom-left (image at 100,50; pointer at 120,60 gives 20,10).
    // A move is stored as the mouse event type, so OnMouseMoved fires (with no button pressed yet).
    [Fact]
    public void MouseEventsAndStatesOnAnImage()
    {
        NewScene();
        kissImage a = NewButton(panel, "A", 100, 50, 80, 40, kissState.Hover, kissState.Pressed, kissState.Focused);
        Track(a);
        a.OnMouseMoved += i => Add("A moved " + i.MousePos);
        Start();
        var states = new List<kissState>();
        Mouse(EventType.MouseMove, 120, 60);
        states.Add(a.CurrentState);
        Mouse(EventType.MouseDown, 120, 60);
        states.Add(a.CurrentState);
        Mouse(EventType.MouseUp, 120, 60);
        states.Add(a.CurrentState);
        Mouse(EventType.MouseMove, 500, 500);
        states.Add(a.CurrentState);
        Assert.Equal("A enter, A moved (20.00, 10.00), A focus, A down Left (20.00, 10.00), A up (20.00, 10.00) over True, A leave", Log());
        Assert.Equal(new[] { kissState.Hover, kissState.Pressed, kissState.Hover, kissState.Focused }, states);
        Assert.Equal(a.Tran, ray.hitInfo.tran_Focused);
    }
    // Held after 0.6 s, toggle on each valid release, double click on the second quick
    // click, drag with the position relative to the image, and a Shift right press when the
    // Pressed state's masks ask for them.
    [Fact]
    public void HeldToggleDoubleClickDragAndModifiers()
    {
        NewScene();
        kissImage a = NewButton(panel, "A", 100, 50, 80, 40, kissState.Hover, kissState.Pressed);
        a.HasToggleOnStates = true;
        Track(a);
        Start();
        Mouse(EventType.MouseMove, 120, 60);
        Mouse(EventType.MouseDown, 120, 60);
        Wait(0.7f);
        Mouse(EventType.MouseUp, 120, 60);
        Assert.Equal("A enter, A down Left (20.00, 10.00), A held, A up (20.00, 10.00) over True", Log());
        Assert.True(a.isToggledOn);
        Mouse(EventType.MouseDown, 120, 60);
        Mouse(EventType.MouseUp, 120, 60);
        Mouse(EventType.MouseDown, 120, 60);
        Mouse(EventType.MouseUp, 120, 60);
        Assert.Equal("A down Left (20.00, 10.00), A up (20.00, 10.00) over True, A down Left (20.00, 10.00), A up (20.00, 10.00) over True, A double", Log());
        Assert.True(a.isToggledOn);
        Wait(0.7f);
        Mouse(EventType.MouseDown, 120, 60);
        Mouse(EventType.MouseDrag, 130, 65);
        Mouse(EventType.MouseUp, 130, 65);
        Assert.Equal("A down Left (20.00, 10.00), A drag (30.00, 15.00), A up (30.00, 15.00) over True", Log());
        a.StateData[(int)kissState.Pressed].inputMaskForPress = (InputOptionsForPress)(1 << (int)kissMouseButton.Right);
        a.StateData[(int)kissState.Pressed].inputMaskForModifierKey = (InputOptionsForModifierKey)(1 << (int)InputOptionsForModifierKey.AndShift);
        Wait(0.7f);
        Mouse(EventType.MouseDown, 120, 60, 0, true);
        Mouse(EventType.MouseUp, 120, 60, 0, true);
        Mouse(EventType.MouseDown, 120, 60, 1, true);
        Assert.Equal("A down Right (20.00, 10.00) shift", Log());
    }

    // Over empty space the raycaster's OverNothing delegates fire, and a press there
    // takes the focus away from the focused image.
    [Fact]
    public void OverNothingEventsAndFocusSteal()
    {
        NewScene();
        kissImage a = NewButton(panel, "A", 100, 50, 80, 40, kissState.Pressed, kissState.Focused);
        Track(a);
        ray.OverNothing_OnMouseMoved += p => Add("moved " + p);
        ray.OverNothing_OnMouseDown += (b, m, p) => Add("down " + b + " " + m + " " + p);
        ray.OverNothing_OnMouseHeld += (b, m, p) => Add("held " + b);
        ray.OverNothing_OnMouseUp += (b, m, p) => Add("up " + b + " " + p);
        ray.OverNothing_OnMouseWheel += (x, y, m) => Add("wheel " + x + "," + y);
        Start();
        Mouse(EventType.MouseDown, 120, 60);
        Mouse(EventType.MouseUp, 120, 60);
        Assert.Equal(a.Tran, ray.hitInfo.tran_Focused);
        Log();
        Mouse(EventType.MouseMove, 500, 400);
        Mouse(EventType.MouseDown, 500, 400);
        Wait(0.7f);
        Mouse(EventType.MouseUp, 500, 400);
        Wheel(500, 400, 2);
        Frames(3);
        Assert.Equal("A leave, moved (500.00, 400.00), A unfocus, down Left None (500.00, 400.00), held Left, up Left (500.00, 400.00), wheel 0,2", Log());
        Assert.Null(ray.hitInfo.tran_Focused);
        Assert.Equal(kissState.Normal, a.CurrentState);
    }

    // Each move over empty space raises OverNothing_OnMouseMoved once, not on every later pass:
    // the move is consumed there as the release and the wheel are.
    [Fact]
    public void OneMovedPerMoveOverNothing()
    {
        NewScene();
        int moved = 0;
        ray.OverNothing_OnMouseMoved += p => moved++;
        Start();
        Mouse(EventType.MouseMove, 600, 500);
        Frames(10);
        Mouse(EventType.MouseMove, 610, 505);
        Frames(10);
        Assert.Equal(2, moved);
    }

    // A wheel over an image before any click: OnMouseWheel gets the delta once, and the
    // raycaster reports it rounded.
    [Fact]
    public void ScrollWheelOverAnImage()
    {
        NewScene();
        kissImage a = NewButton(panel, "A", 100, 50, 80, 40);
        Track(a);
        Start();
        Mouse(EventType.MouseMove, 120, 60);
        Wheel(120, 60, -3);
        Frames(3);
        Assert.Equal("A enter, A wheel -3", Log());
        Assert.Equal(-3, ray.GetScrollWheelDeltaY());
    }

    // The first press of a key is Down (the counters start at their reset value -1); a
    // repeat after 0.6 s is Held, and a char that does not repeat again counts as released.
    [Fact]
    public void KeysAndCharsGoToTheFocusedImage()
    {
        NewScene();
        kissImage a = NewButton(panel, "A", 100, 50, 80, 40, kissState.Focused);
        kissImage b = NewButton(panel, "B", 300, 50, 80, 40);
        Track(a);
        Track(b);
        Start();
        Mouse(EventType.MouseMove, 320, 60);
        ray.SetFocusTo(a);
        Log();
        Key(EventType.KeyDown, KeyCode.A, 'a');
        Assert.Equal("A keydown A, A chardown a", Log());
        Wait(0.7f);
        Key(EventType.KeyDown, KeyCode.A, 'a');
        Key(EventType.KeyUp, KeyCode.A);
        Assert.Equal("A keyheld A, A charheld a, A keyup A, A charup a", Log());
        Key(EventType.KeyDown, KeyCode.F1);
        Key(EventType.KeyUp, KeyCode.F1);
        Assert.Equal("A keydown F1, A keyup F1", Log());
    }

    // SetFocusTo on the raycaster and on a focus group, Tab and Shift+Tab round the
    // group's ring, with the focus events.
    [Fact]
    public void FocusByCallsAndTabKeys()
    {
        NewScene();
        kissImage a = NewButton(panel, "A", 100, 50, 80, 40, kissState.Focused);
        kissImage b = NewButton(panel, "B", 200, 50, 80, 40, kissState.Focused);
        kissImage c = NewButton(panel, "C", 300, 50, 80, 40, kissState.Focused);
        kissFocusGroup fg = panel.gameObject.AddComponent<kissFocusGroup>();
        Track(a); Track(b); Track(c);
        Start();
        Assert.Equal(3, fg.FocusList.Count);
        Mouse(EventType.MouseMove, 120, 60);
        Log();
        ray.SetFocusTo(a);
        Assert.Equal("A focus", Log());
        Key(EventType.KeyDown, KeyCode.Tab);
        Key(EventType.KeyUp, KeyCode.Tab);
        Assert.Equal("A keydown Tab, A keyup Tab, A unfocus, B focus", Log());
        Assert.Equal(1, fg.FocusedIndex);
        Key(EventType.KeyDown, KeyCode.Tab, (char)0, true);
        Key(EventType.KeyUp, KeyCode.Tab, (char)0, true);
        Assert.Equal("B keydown Tab, B keyup Tab, B unfocus, A focus", Log());
        Assert.Equal(kissState.Focused, a.CurrentState);
        Assert.Equal(kissState.Normal, b.CurrentState);
        fg.SetFocusTo(c);
        Assert.Equal(2, fg.FocusedIndex);
        Assert.Equal(c, ray.hitInfo.img_Focused);
        Assert.Equal(kissState.Focused, c.CurrentState);
        Assert.Equal(kissState.Normal, a.CurrentState);
        // Destroying B, before the focused C, keeps the focus on C and links A to C.
        UnityEngine.Object.DestroyImmediate(b.gameObject);
        Assert.Equal(1, fg.FocusedIndex);
        ray.SetFocusTo(a);
        Key(EventType.KeyDown, KeyCode.Tab);
        Key(EventType.KeyUp, KeyCode.Tab);
        Assert.Equal(c, ray.hitInfo.img_Focused);
    }

    // Ctrl+Tab moves between focus groups and wraps; AddFocusGroup adds once,
    // SetActiveFocusGroupTo and RemoveFocusGroup move the active group, with the group events.
    [Fact]
    public void FocusGroupsCtrlTabAndActiveGroup()
    {
        NewScene();
        kissGroup p2 = NewGroup(cam, "Panel2");
        kissImage a = NewButton(panel, "A", 100, 50, 80, 40, kissState.Focused);
        kissImage c = NewButton(p2, "C", 300, 300, 80, 40, kissState.Focused);
        kissFocusGroup g1 = panel.gameObject.AddComponent<kissFocusGroup>();
        kissFocusGroup g2 = p2.gameObject.AddComponent<kissFocusGroup>();
        foreach (kissFocusGroup g in new[] { g1, g2 }) {
            string n = g.name;
            g.OnFocusReceived += f => Add(n + " received");
            g.OnFocusLost += f => Add(n + " lost");
        }
        Start();
        Assert.Equal(new[] { g1, g2 }, ray.FocusGroups);
        ray.AddFocusGroup(g2);
        Assert.Equal(2, ray.FocusGroups.Count);
        Mouse(EventType.MouseMove, 120, 60);
        Key(EventType.KeyDown, KeyCode.Tab, (char)0, false, true);
        Key(EventType.KeyUp, KeyCode.Tab, (char)0, false, true);
        Assert.Equal(1, ray.FocusedGroupIndex);
        Assert.Equal(c, ray.hitInfo.img_Focused);
        Key(EventType.KeyDown, KeyCode.Tab, (char)0, false, true);
        Key(EventType.KeyUp, KeyCode.Tab, (char)0, false, true);
        Assert.Equal(0, ray.FocusedGroupIndex);
        Assert.Equal(a, ray.hitInfo.img_Focused);
        Assert.Equal("Panel2 received, Group lost, Group received, Panel2 lost", Log());
        ray.SetActiveFocusGroupTo(g2);
        Assert.Equal(1, ray.FocusedGroupIndex);
        ray.RemoveFocusGroup(g2);
        Assert.Equal(new[] { g1 }, ray.FocusGroups);
        Assert.Equal(0, ray.FocusedGroupIndex);
        Assert.Equal("Group lost, Panel2 received, Group received", Log());
        // An image moved to the other group leaves this group's ring and joins that one.
        a.ParentTo(p2);
        Assert.Empty(g1.FocusList);
        Assert.Equal(2, g2.FocusList.Count);
    }

    // SetActiveFocusGroupTo after kissFocusGroup.SetFocusTo was given an image outside the group
    // (FocusedIndex -1): the group is activated without indexing the list at -1.
    [Fact]
    public void ActiveGroupWithNoFocusedEntry()
    {
        NewScene();
        kissImage a = NewButton(panel, "A", 100, 50, 80, 40, kissState.Focused);
        kissImage other = NewButton(cam, "Other", 300, 50, 80, 40);
        kissFocusGroup g1 = panel.gameObject.AddComponent<kissFocusGroup>();
        g1.OnFocusReceived += f => Add("received");
        Start();
        g1.SetFocusTo(other);
        Assert.Equal(-1, g1.FocusedIndex);
        ray.SetActiveFocusGroupTo(g1);
        Assert.Equal("received", Log());
        Assert.Equal(0, ray.FocusedGroupIndex);
    }
    static kissInputHandlerEntry Entry(kissInputHandler h, int index, GameObject target, kiAction action)
    {
        while (h.list.Count <= index) h.list.Add(new kissInputHandlerEntry());
        kissInputHandlerEntry e = h.list[index];
        e.Target = target;
        e.action = action;
        e.RePopulateUserScripts();
        e.COMP_Index = e.COMP_Names.IndexOf("InputProbe");
        e.RePopulate_Methods();
        e.RePopulate_Variables();
        return e;
    }

    // A MouseDown handler calls Take(int, float, string, bool, enum) with custom values;
    // then gets `count`, modifies it with 4 and sets it back, for each math operation in turn.
    [Fact]
    public void InputHandlersCallMethodsAndGetModifySetFields()
    {
        NewScene();
        kissImage a = NewButton(panel, "A", 100, 50, 80, 40);
        GameObject go = new GameObject("Probe");
        InputProbe probe = go.AddComponent<InputProbe>();
        var h = new kissInputHandler { Type = InputHandlerType.MouseDown };
        kissInputHandlerEntry call = Entry(h, 0, go, kiAction.CallFunction);
        call.Method_Index = call.ehMethods.FindIndex(m => m.sName == "Take");
        string[] values = { "7", "2.5", "hi", "true", "Beta" };
        for (int k = 0; k < 5; k++) call.ehMethods[call.Method_Index].Params[k].sValue = values[k];
        kissInputHandlerEntry get = Entry(h, 1, go, kiAction.GetVariable);
        get.Variable_Index = get.ehVariables.FindIndex(v => v.sName == "count");
        kissInputHandlerEntry mod = Entry(h, 2, go, kiAction.ModifyReturnValue);
        mod.entryToUse_ListIndex = 1;
        mod.entryToUse = 1;
        mod.ModifyType_ShortName = "int";
        mod.strValue2 = "4";
        kissInputHandlerEntry set = Entry(h, 3, go, kiAction.SetVariable);
        set.Variable_Index = set.ehVariables.FindIndex(v => v.sName == "count");
        set.operation = Operation.SetToEntryReturnValue;
        set.entryToUse = 2;
        a.listMouseHandlers.Add(h);
        Start();
        var counts = new List<int>();
        foreach (Modification m in new[] { Modification.Add, Modification.Subtract, Modification.Multiply, Modification.Divide }) {
            mod.mod = m;
            Mouse(EventType.MouseDown, 120, 60);
            Mouse(EventType.MouseUp, 120, 60);
            counts.Add(probe.count);
            Wait(0.7f);
        }
        Assert.Equal("7|2.5|hi|True|Beta", probe.last);
        Assert.Equal(new[] { 10, 6, 24, 6 }, counts);
    }

    // Two entries on one image call the same script on two targets: each target is called
    // (the component and delegate caches are keyed on the target).
    [Fact]
    public void InputHandlerCachesAreKeyedOnTheTarget()
    {
        NewScene();
        kissImage a = NewButton(panel, "A", 100, 50, 80, 40);
        GameObject go1 = new GameObject("Probe1"), go2 = new GameObject("Probe2");
        InputProbe p1 = go1.AddComponent<InputProbe>(), p2 = go2.AddComponent<InputProbe>();
        var h = new kissInputHandler { Type = InputHandlerType.MouseDown };
        foreach (var (i, go) in new[] { (0, go1), (1, go2) }) {
            kissInputHandlerEntry e = Entry(h, i, go, kiAction.CallFunction);
            e.Method_Index = e.ehMethods.FindIndex(m => m.sName == "Ping");
        }
        // The GameObject row calls the target object's own method.
        kissInputHandlerEntry hide = Entry(h, 2, go2, kiAction.CallFunction);
        hide.COMP_Index = hide.COMP_Names.IndexOf("GameObject");
        hide.RePopulate_Methods();
        hide.Method_Index = hide.ehMethods.FindIndex(m => m.sName == "SetActive");
        hide.ehMethods[hide.Method_Index].Params[0].sValue = "false";
        a.listMouseHandlers.Add(h);
        Start();
        Mouse(EventType.MouseMove, 120, 60);
        Mouse(EventType.MouseDown, 120, 60);
        Assert.Equal("ping", p1.last);
        Assert.Equal("ping", p2.last);
        Assert.False(go2.activeSelf);
    }

    // OnUserInput gets one entry per live input (and none for played-back input); the
    // entries queued again with inputs.Add play back the same mouse and key events.
    [Fact]
    public void RecordAndReplayMouseAndKeys()
    {
        NewScene();
        kissImage a = NewButton(panel, "A", 100, 50, 80, 40, kissState.Focused);
        Track(a);
        var recorded = new List<kissInputInfo>();
        ray.inputs.OnUserInput += (r, e) => recorded.Add(e);
        Start();
        ray.SetFocusTo(a);
        log.Clear();
        Mouse(EventType.MouseMove, 120, 60);
        Mouse(EventType.MouseDown, 120, 60);
        Mouse(EventType.MouseUp, 120, 60);
        Key(EventType.KeyDown, KeyCode.A, 'a');
        Key(EventType.KeyUp, KeyCode.A);
        Assert.Equal(5, recorded.Count);
        Assert.Equal(KeyCode.A, recorded[3].KeyCode);
        Assert.Equal('a', recorded[3].KeyChar);
        string live = Log();
        Mouse(EventType.MouseMove, 500, 500);
        Assert.Equal(6, recorded.Count);
        Log();
        Wait(0.7f);
        for (int i = 0; i < 5; i++) ray.inputs.Add(recorded[i]);
        Frames(10);
        Assert.Equal(live, Log());
        Assert.Equal("A enter, A down Left (20.00, 10.00), A up (20.00, 10.00) over True, A keydown A, A chardown a, A keyup A, A charup a", live);
        Assert.Equal(6, recorded.Count);
    }

    // Played-back input over an image that passes the ray on, then over one made not
    // interactable once shown: only the outermost call of a pass takes an entry (not the
    // re-cast nor the lower level), so one entry is played per pass, as live input is taken.
    [Fact]
    public void ReplayThroughAPassedImage()
    {
        NewScene();
        kissImage u = NewButton(panel, "U", 100, 50, 80, 40);
        kissImage x = NewButton(u, "X", 0, 0, 80, 40);
        x.RaycastThroughAfterHandlingEvents = true;
        foreach (kissImage i in new[] { u, x }) { string n = i.name; i.OnMouseDown += e => Add(n + " down"); i.OnMouseUp += e => Add(n + " up"); }
        Start();
        var entries = new List<kissInputInfo>();
        foreach (EventType t in new[] { EventType.MouseMove, EventType.MouseDown, EventType.MouseUp }) {
            var e = new kissInputInfo { MouseType = t, MouseX = 120, MouseY = 60, MouseButton = t == EventType.MouseMove ? -1 : 0 };
            e.Ray = cam.GetComponentInChildren<Camera>().ScreenPointToRay(new Vector3(120, 60, 0));
            entries.Add(e);
        }
        foreach (var e in entries) ray.inputs.Add(e);
        Frames(6);
        Assert.Equal("X down, X up", Log());
        x.RaycastThroughAfterHandlingEvents = false;
        x.IsInteractable = false;
        Wait(0.7f);
        foreach (var e in entries) ray.inputs.Add(e);
        Frames(6);
        Assert.Equal("U down, U up", Log());
    }

    // Each level counts the clicks it handles: one click on a pass-through image is no double
    // click; two quick clicks are one for it and one for the image below.
    [Fact]
    public void DoubleClickIsCountedPerLevel()
    {
        NewScene();
        kissImage l = NewButton(panel, "L", 300, 200, 200, 120);
        kissImage u = NewButton(l, "U", 20, 20, 80, 40);
        u.RaycastThroughAfterHandlingEvents = true;
        foreach (kissImage i in new[] { l, u }) { string n = i.name; i.OnMouseUp += e => Add(n + " up"); i.OnMouseDoubleClick += e => Add(n + " double"); }
        Start();
        Mouse(EventType.MouseMove, 340, 240);
        Mouse(EventType.MouseDown, 340, 240);
        Mouse(EventType.MouseUp, 340, 240);
        Assert.Equal("L up, U up", Log());
        Wait(0.7f);
        for (int k = 0; k < 2; k++) { Mouse(EventType.MouseDown, 340, 240); Mouse(EventType.MouseUp, 340, 240); }
        Assert.Equal("L up, U up, L up, L double, U up, U double", Log());
    }

    // A drag source (passing the ray on) over a drop target: the release drops it there.
    [Fact]
    public void DragSourceDroppedOnDropTarget()
    {
        NewScene();
        kissImage t = NewButton(panel, "T", 100, 50, 200, 100);
        kissImage src = NewButton(t, "S", 20, 10, 40, 20);
        t.DragDropKind = kissImage.DragDropType.DropTarget;
        src.DragDropKind = kissImage.DragDropType.DragSource;
        src.RaycastThroughAfterHandlingEvents = true;
        Track(t);
        Start();
        Mouse(EventType.MouseMove, 130, 65);
        Mouse(EventType.MouseDown, 130, 65);
        Mouse(EventType.MouseDrag, 135, 66);
        Mouse(EventType.MouseUp, 135, 66);
        Assert.Contains("T drop from S", Log());
    }

    // The ray passes a non-interactable, a hidden, a clipped (at the hit point) and a
    // transparent (at the hit pixel) image to the one below; a pass-through image hands the
    // events on to the level below after taking them itself.
    [Fact]
    public void HitFilteringPassesToTheImageBelow()
    {
        NewScene();
        kissImage u = NewButton(panel, "U", 100, 50, 80, 40);
        kissImage x = NewButton(u, "X", 0, 0, 80, 40);
        Track(u);
        Track(x);
        Start();
        var got = new List<string>();
        Action click = () => {
            Mouse(EventType.MouseDown, 120, 60);
            Mouse(EventType.MouseUp, 120, 60);
            got.Add(string.Join("+", log.FindAll(l => l.Contains(" down")).ConvertAll(l => l.Substring(0, 1))));
            log.Clear();
            Wait(0.7f);
        };
        click();
        x.RaycastThroughAfterHandlingEvents = true;
        click();
        x.RaycastThroughAfterHandlingEvents = false;
        x.IsInteractable = false;
        click();
        x.IsInteractable = true;
        x.Hiding(CollectionAction.Add, panel);
        click();
        x.HiddenBy.Clear();
        x.ClippedBy.Add(new kissClippedBy());
        x.ClipSide.left = -30;
        click();
        x.ClippedBy.Clear();
        x.ClipSide.left = 0;
        x.RaycastThroughTranspAreas = true;
        // A clear texture on the zone's material: every pixel has alpha 0.
        Material mat = new Material((Material)Resources.Load("Materials/kissImageBlend", typeof(Material)));
        mat.mainTexture = new Texture2D(256, 256, TextureFormat.RGBA32, false);
        x.sliceZones[0].mesh_rend.sharedMaterial = mat;
        click();
        Assert.Equal(new[] { "X", "U+X", "U", "U", "U", "U" }, got);
    }

    // The level below ignores buttons only while the image over it is a drag source: after the
    // pointer left a pass-through drag source, a pass-through image it is already over (made so
    // while hovered) hands the press on.
    [Fact]
    public void PassThroughPressAfterADragSourceReachesTheImageBelow()
    {
        NewScene();
        kissImage src = NewButton(panel, "S", 300, 50, 40, 20);
        kissImage u = NewButton(panel, "U", 100, 50, 80, 40);
        kissImage x = NewButton(u, "X", 0, 0, 80, 40);
        src.DragDropKind = kissImage.DragDropType.DragSource;
        src.RaycastThroughAfterHandlingEvents = true;
        Track(u);
        Track(x);
        Start();
        Mouse(EventType.MouseMove, 310, 60);
        Mouse(EventType.MouseMove, 120, 60);
        x.RaycastThroughAfterHandlingEvents = true;
        Frames(3);
        log.Clear();
        Mouse(EventType.MouseDown, 120, 60);
        Assert.Equal(new[] { "U", "X" }, log.FindAll(l => l.Contains(" down")).ConvertAll(l => l.Substring(0, 1)));
    }

    // The hovered and pressed states' cursors are set, the default comes back on leave;
    // the "Mouse Over" window shows the position and the image under the pointer.
    [Fact]
    public void CursorPerStateAndMouseOverWindow()
    {
        NewScene();
        kissImage a = NewButton(panel, "A", 100, 50, 80, 40, kissState.Hover, kissState.Pressed);
        Texture2D hover = new Texture2D(4, 4, TextureFormat.RGBA32, false), pressed = new Texture2D(4, 4, TextureFormat.RGBA32, false);
        a.stateCursors[(int)kissState.Hover] = hover;
        a.stateCursors[(int)kissState.Pressed] = pressed;
        a.stateCursorHotspots[(int)kissState.Pressed] = new Vector2(2, 3);
        Start();
        Mouse(EventType.MouseMove, 120, 60);
        Assert.Same(hover, Cursor.lastTexture);
        Assert.Contains("Mouse Over", GUI.windowTitles);
        Assert.Equal(new[] { "Pos: 120, 60", "A" }, GUI.labels);
        Mouse(EventType.MouseDown, 120, 60);
        Assert.Same(pressed, Cursor.lastTexture);
        Assert.Equal(new Vector2(2, 3), Cursor.lastHotspot);
        Mouse(EventType.MouseUp, 120, 60);
        Assert.Same(hover, Cursor.lastTexture);
        Mouse(EventType.MouseMove, 500, 500);
        Assert.Null(Cursor.lastTexture);
    }
    // A release away from the pressed image: its OnMouseUp has the position relative to itself
    // (pressed at 120,60 on A at 100,50; released at 320,60), and a stale cached pressed image
    // is looked up again from the pressed transform, not from the one under the pointer.
    [Fact]
    public void ReleaseAwayFromThePressedImage()
    {
        NewScene();
        kissImage a = NewButton(panel, "A", 100, 50, 80, 40);
        kissImage b = NewButton(panel, "B", 300, 50, 80, 40);
        Track(a);
        Track(b);
        Start();
        Mouse(EventType.MouseMove, 120, 60);
        Mouse(EventType.MouseDown, 120, 60);
        Mouse(EventType.MouseDrag, 320, 60);
        Log();
        ray.hitInfo.img_MouseDown = b;
        Mouse(EventType.MouseUp, 320, 60);
        string l = Log();
        Assert.Contains("A up (220.00, 10.00) over False", l);
        Assert.DoesNotContain("B up", l);
    }

    // Keys go to the focused image also while the pointer is over empty space.
    [Fact]
    public void KeysReachTheFocusedImageOverNothing()
    {
        NewScene();
        kissImage a = NewButton(panel, "A", 100, 50, 80, 40, kissState.Focused);
        Track(a);
        Start();
        Mouse(EventType.MouseMove, 500, 500);
        ray.SetFocusTo(a);
        Log();
        Key(EventType.KeyDown, KeyCode.B, 'b');
        Key(EventType.KeyUp, KeyCode.B);
        Assert.Equal("A keydown B, A chardown b, A keyup B, A charup b", Log());
    }
}
