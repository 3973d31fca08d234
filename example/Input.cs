// Input: the raycaster's part, from the start. A fresh scene with two buttons in a focus group;
// queued IMGUI events (y from the top) as a built player gets them; prints what the library raised.
using System;
using System.Collections.Generic;
using UnityEngine;
using galneZo;

/// <summary>
/// Two scenes drive input as queued IMGUI events, and the results are printed. The first covers
/// plain clicks, wheel, keys and focus. The second covers handler entries, record and replay, hit
/// filtering, drag and drop, and double clicks.
/// </summary>
static class Input
{
    public static void Run()
    {
        Engine.Reset();
        // Every handler appends a line here, so the printout shows the order in which the library
        // raised events.
        var log = new List<string>();
        GameObject cam_go = kissCamera.Create_kissCamera(false, null, "UI Camera");
        GameObject panel_go = kissGroup.Create_kissGroup(false, cam_go.transform, "Panel");
        // The buttons are 80 x 40 at x offsets 100 and 300 with y 50. The point (120, 60) falls
        // inside Button0's rectangle.
        var buttons = new kissImage[2];
        for (int i = 0; i < 2; i++) {
            GameObject go = null;
            kissImage.Create_kissImage(false, panel_go.transform, "Button" + i, ref go);
            kissImage b = buttons[i] = go.GetComponent<kissImage>();
            b.ResizeWidthTo = b.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
            b.Width = 80; b.Height = 40;
            b.PosOffset = new Vector3(100 + 200 * i, 50, 0);
            // Hover, Pressed and Focused are enabled so the button can enter those states. The
            // state is printed right after the press.
            b.StateData[(int)kissState.Hover].isStateEnabled = b.StateData[(int)kissState.Pressed].isStateEnabled = b.StateData[(int)kissState.Focused].isStateEnabled = true;
            // n is declared inside the loop body, so each iteration has its own variable. Each
            // closure therefore names its own button.
            string n = b.name;
            b.OnMouseDown += e => log.Add(n + " down at " + e.MousePos);
            b.OnMouseUp += e => log.Add(n + " up");
            b.OnMouseWheel += e => log.Add(n + " wheel " + e.MouseWheelDelta.y);
            b.OnFocusReceived += e => log.Add(n + " focused");
            b.OnKeyCharDown += e => log.Add(n + " char " + e.KeyChar);
        }
        // The focus group on the panel is what the Tab press further down acts on.
        panel_go.AddComponent<kissFocusGroup>();
        kissRaycast ray = cam_go.GetComponent<kissRaycast>();
        ray.OverNothing_OnMouseDown += (btn, mod, pos) => log.Add("nothing down at " + pos);
        int moved = 0;
        // Only the move count is kept. The tally after the far move and ten frames shows how often
        // that one move was reported.
        ray.OverNothing_OnMouseMoved += pos => moved++;

        Application.isEditor = false;
        Application.isPlaying = true;
        Frames(15);
        // A move comes first so the pointer is over the button before the press. Every Send then
        // runs two frames.
        Send(new Event { type = EventType.MouseMove }, 120, 60);
        Send(new Event { type = EventType.MouseDown, button = 0 }, 120, 60);
        Console.WriteLine("input: state pressed " + buttons[0].CurrentState);
        Send(new Event { type = EventType.MouseUp, button = 0 }, 120, 60);
        Send(new Event { type = EventType.ScrollWheel, delta = new Vector2(0, 3) }, 120, 60);
        Send(new Event { type = EventType.KeyDown, keyCode = KeyCode.A, character = 'a' }, 120, 60);
        Send(new Event { type = EventType.KeyUp, keyCode = KeyCode.A }, 120, 60);
        Send(new Event { type = EventType.KeyDown, keyCode = KeyCode.Tab }, 120, 60);
        Send(new Event { type = EventType.KeyUp, keyCode = KeyCode.Tab }, 120, 60);
        Send(new Event { type = EventType.MouseMove }, 600, 450);
        Frames(10);
        Console.WriteLine("input: one move over nothing, then 10 frames: OverNothing_OnMouseMoved " + moved + " time(s)");
        Send(new Event { type = EventType.MouseDown, button = 0 }, 500, 500);
        Console.WriteLine("input: " + string.Join(", ", log));
        // The focused transform may be null, which is printed as "none".
        Console.WriteLine("input: focused " + (ray.hitInfo.tran_Focused == null ? "none" : ray.hitInfo.tran_Focused.name) + ", info window " + string.Join(" / ", GUI.labels));

        // A second scene for handlers, replay, hit filtering and drag and drop. The library finds user
        // scripts in Assembly-CSharp, as in a player; here that name resolves to this assembly.
        AppDomain.CurrentDomain.AssemblyResolve += (o, a) => a.Name.StartsWith("Assembly-CSharp") ? typeof(InputProbe).Assembly : null;
        // log is reused, so it is cleared together with the reset.
        Engine.Reset(); log.Clear();
        cam_go = kissCamera.Create_kissCamera(false, null, "UI Camera");
        panel_go = kissGroup.Create_kissGroup(false, cam_go.transform, "Panel");
        ray = cam_go.GetComponent<kissRaycast>();
        // X is U's child with the same size and a zero offset, so it covers U. Both are under
        // (420, 210), which the hit tests click. S sits inside T for the drag test.
        kissImage h = Button(panel_go, "H", 100, 50, 80, 40), r = Button(panel_go, "R", 300, 50, 80, 40, kissState.Focused), t = Button(panel_go, "T", 100, 200, 200, 100);
        kissImage s = Button(t.gameObject, "S", 20, 10, 40, 20), u = Button(panel_go, "U", 400, 200, 80, 40), x = Button(u.gameObject, "X", 0, 0, 80, 40);
        var probe_go = new GameObject("Probe");
        InputProbe probe = probe_go.AddComponent<InputProbe>();
        var hnd = new kissInputHandler { Type = InputHandlerType.MouseDown };
        // The four entries chain on H's mouse-down handler. Entry 0 calls Take, entry 1 reads
        // count, entry 2 modifies entry 1's return value with the int 4, and entry 3 sets count to
        // entry 2's result.
        kissInputHandlerEntry call = Entry(hnd, 0, probe_go, kiAction.CallFunction), get = Entry(hnd, 1, probe_go, kiAction.GetVariable);
        kissInputHandlerEntry mod = Entry(hnd, 2, probe_go, kiAction.ModifyReturnValue), set = Entry(hnd, 3, probe_go, kiAction.SetVariable);
        call.Method_Index = call.ehMethods.FindIndex(m => m.sName == "Take");
        string[] values = { "7", "2.5", "hi", "true", "Beta" };
        // The five string values go to Take's parameters in declaration order: int, float, string,
        // bool, ProbeMode. "Beta" names an enum member.
        for (int k = 0; k < 5; k++) call.ehMethods[call.Method_Index].Params[k].sValue = values[k];
        get.Variable_Index = set.Variable_Index = get.ehVariables.FindIndex(v => v.sName == "count");
        // Both the list index and entryToUse point at entry 1, the variable read.
        mod.entryToUse_ListIndex = mod.entryToUse = 1; mod.ModifyType_ShortName = "int"; mod.strValue2 = "4";
        set.operation = Operation.SetToEntryReturnValue; set.entryToUse = 2;
        h.listMouseHandlers.Add(hnd);
        t.DragDropKind = kissImage.DragDropType.DropTarget;
        s.DragDropKind = kissImage.DragDropType.DragSource;
        s.RaycastThroughAfterHandlingEvents = true;
        foreach (kissImage i in new[] { r, u, x }) i.OnMouseDown += e => log.Add(e.TargetImage.name + " down at " + e.MousePos);
        r.OnKeyCharDown += e => log.Add("R char " + e.KeyChar);
        t.OnMouseDrop += e => log.Add("T drop from " + e.DragSourceImage.name);
        Application.isEditor = false;
        Application.isPlaying = true;
        Frames(15);
        var counts = new List<int>();
        // One click per modification. count is sampled after each click, and the value carries
        // over into the next.
        foreach (Modification m in new[] { Modification.Add, Modification.Subtract, Modification.Multiply, Modification.Divide }) {
            mod.mod = m;
            Click(120, 60);
            counts.Add(probe.count);
        }
        Console.WriteLine("input handlers: Take got " + probe.last + "; count 6 with 4 added, subtracted, multiplied, divided: " + string.Join(", ", counts));
        var recorded = new List<kissInputInfo>();
        ray.inputs.OnUserInput += (o, e) => recorded.Add(e);
        // Focus is set to R, whose Focused state is enabled, so the typed 'a' is aimed at R.
        ray.SetFocusTo(r);
        Send(new Event { type = EventType.MouseMove }, 320, 60);
        Click(320, 60);
        Send(new Event { type = EventType.KeyDown, keyCode = KeyCode.A, character = 'a' }, 320, 60);
        Send(new Event { type = EventType.KeyUp, keyCode = KeyCode.A }, 320, 60);
        // The summary is built at this point, before the moves and the replay.
        string live = recorded.Count + " live inputs recorded (" + string.Join(", ", log) + ")";
        Send(new Event { type = EventType.MouseMove }, 700, 500);
        log.Clear();
        // The first five recorded inputs are added back to the raycaster's queue, and ten frames
        // let them play. The recorder stays subscribed, so the count after playback shows whether
        // replayed inputs were recorded again.
        foreach (kissInputInfo e in recorded.GetRange(0, 5)) ray.inputs.Add(e);
        Frames(10);
        Console.WriteLine("record and replay: " + live + ", " + recorded.Count + " after playback; played back: " + string.Join(", ", log));
        var got = new List<string>();
        // Each test clears the log and clicks U's area. It keeps the first letter of each logged
        // line, joined by "+", for example "X" or "X+U".
        Action hit = () => { log.Clear(); Click(420, 210); got.Add(string.Join("+", log.ConvertAll(l => l.Substring(0, 1)))); };
        hit();
        // Each later test undoes the previous change and applies one new one. The five cases are
        // pass-through, not interactable, hidden by the panel, clipped 30 from the left, and
        // transparent.
        x.RaycastThroughAfterHandlingEvents = true; hit();
        x.RaycastThroughAfterHandlingEvents = false; x.IsInteractable = false; hit();
        x.IsInteractable = true; x.Hiding(CollectionAction.Add, panel_go.GetComponent<kissGroup>()); hit();
        x.HiddenBy.Clear(); x.ClippedBy.Add(new kissClippedBy()); x.ClipSide.left = -30; hit();
        x.ClippedBy.Clear(); x.ClipSide.left = 0; x.RaycastThroughTranspAreas = true;
        // A clear texture: every pixel at the hit point has alpha 0.
        x.sliceZones[0].mesh_rend.sharedMaterial = new Material((Material)Resources.Load("Materials/kissImageBlend", typeof(Material))) { mainTexture = new Texture2D(256, 256, TextureFormat.RGBA32, false) };
        hit();
        Console.WriteLine("hit filtering: pressed plain, pass-through, not interactable, hidden, clipped, transparent: " + string.Join(", ", got));
        // The last press and release (X transparent) played back at once: one entry per pass.
        log.Clear();
        // These are the last two recorded entries. Forty-five frames give the replay time to
        // finish.
        foreach (kissInputInfo e in recorded.GetRange(recorded.Count - 2, 2)) ray.inputs.Add(e);
        Frames(45);
        Console.WriteLine("replay through a passed image: " + string.Join(", ", log));
        // Last: a drag source that passes the ray on, dropped on the drop target below it.
        Send(new Event { type = EventType.MouseMove }, 130, 215);
        Send(new Event { type = EventType.MouseDown, button = 0 }, 130, 215);
        Send(new Event { type = EventType.MouseDrag, button = 0 }, 135, 216);
        Send(new Event { type = EventType.MouseUp, button = 0 }, 135, 216);
        Console.WriteLine("drag and drop: " + string.Join(", ", log.FindAll(l => l.Contains("drop"))));
        // One click on the pass-through X over U, then two quick clicks: each level counts its own.
        x.RaycastThroughTranspAreas = false; x.RaycastThroughAfterHandlingEvents = true;
        foreach (kissImage i in new[] { u, x }) i.OnMouseDoubleClick += e => log.Add(e.TargetImage.name + " double");
        // The 43 frames separate the previous press from this click so it cannot pair into a
        // double click.
        Frames(43); log.Clear(); Click(420, 210);
        string once = log.FindAll(l => l.Contains("double")).Count + " double click(s)";
        log.Clear();
        // Each Send runs two frames, so the two clicks come quickly enough to count as a double
        // click.
        for (int k = 0; k < 2; k++) { Send(new Event { type = EventType.MouseDown, button = 0 }, 420, 210); Send(new Event { type = EventType.MouseUp, button = 0 }, 420, 210); }
        Console.WriteLine("double click through a passed image: one click " + once + "; two quick clicks " + string.Join(", ", log.FindAll(l => l.Contains("double"))));
    }

    static kissImage Button(GameObject parent, string name, int x, int y, int w, int h, params kissState[] states)
    {
        GameObject go = null;
        kissImage.Create_kissImage(false, parent.transform, name, ref go);
        kissImage b = go.GetComponent<kissImage>();
        b.ResizeWidthTo = b.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
        b.Width = w; b.Height = h; b.PosOffset = new Vector3(x, y, 0);
        // Only the states passed in are enabled, so Button with no extra arguments leaves every
        // state as created.
        foreach (kissState st in states) b.StateData[(int)st].isStateEnabled = true;
        return b;
    }

    // Entry i of a handler (it starts with one) on the target's InputProbe, as the inspector sets it up.
    static kissInputHandlerEntry Entry(kissInputHandler h, int i, GameObject target, kiAction action)
    {
        // At most one entry is added per call, so calls must use i in order 0, 1, 2, 3. Asking for
        // index 3 while the list holds two would still fail on h.list[3].
        if (h.list.Count <= i) h.list.Add(new kissInputHandlerEntry());
        kissInputHandlerEntry e = h.list[i];
        e.Target = target; e.action = action;
        // The order matters. User scripts are listed before the component name is looked up, and
        // methods and variables are repopulated only after COMP_Index is chosen. IndexOf returns
        // -1 if no InputProbe is listed.
        e.RePopulateUserScripts();
        e.COMP_Index = e.COMP_Names.IndexOf("InputProbe");
        e.RePopulate_Methods(); e.RePopulate_Variables();
        return e;
    }

    // A press and release, then 0.7 s so that the next press is no double click.
    static void Click(float x, float y) { Send(new Event { type = EventType.MouseDown, button = 0 }, x, y); Send(new Event { type = EventType.MouseUp, button = 0 }, x, y); Frames(43); }

    static void Frames(int n) { for (int i = 0; i < n; i++) Engine.RunFrame(); }

    // Screen point (y from the bottom) turned into an IMGUI position.
    static void Send(Event e, float x, float y)
    {
        // Flips y: with a height of 480, a point 60 from the bottom becomes 420 from the top. Two
        // frames let the queued event be handled.
        e.mousePosition = new Vector2(x, Screen.height - y);
        Engine.QueueEvent(e);
        Frames(2);
    }
}

public enum ProbeMode { Alpha, Beta, Gamma }

// The user's script: input handlers call Take and get and set count.
public class InputProbe : MonoBehaviour
{
    public int count = 6;
    public string last = "";
    /// <summary>
    /// Joins the five arguments with "|" so one printed string shows how each value was parsed.
    /// </summary>
    public void Take(int i, float f, string s, bool b, ProbeMode m) { last = i + "|" + f + "|" + s + "|" + b + "|" + m; }
}
