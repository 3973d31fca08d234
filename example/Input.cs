// Input: the raycaster's part, from the start. A fresh scene with two buttons in a focus group;
// queued IMGUI events (y from the top) as a built player gets them; prints what the library raised.
using System;
using System.Collections.Generic;
using UnityEngine;
using galneZo;

static class Input
{
    public static void Run()
    {
        Engine.Reset();
        var log = new List<string>();
        GameObject cam_go = kissCamera.Create_kissCamera(false, null, "UI Camera");
        GameObject panel_go = kissGroup.Create_kissGroup(false, cam_go.transform, "Panel");
        var buttons = new kissImage[2];
        for (int i = 0; i < 2; i++) {
            GameObject go = null;
            kissImage.Create_kissImage(false, panel_go.transform, "Button" + i, ref go);
            kissImage b = buttons[i] = go.GetComponent<kissImage>();
            b.ResizeWidthTo = b.ResizeHeightTo = kissObject.ResizeTo.CustomSize;
            b.Width = 80; b.Height = 40;
            b.PosOffset = new Vector3(100 + 200 * i, 50, 0);
            b.StateData[(int)kissState.Hover].isStateEnabled = b.StateData[(int)kissState.Pressed].isStateEnabled = b.StateData[(int)kissState.Focused].isStateEnabled = true;
            b.Refresh();
            string n = b.name;
            b.OnMouseDown += e => log.Add(n + " down at " + e.MousePos);
            b.OnMouseUp += e => log.Add(n + " up");
            b.OnMouseWheel += e => log.Add(n + " wheel " + e.MouseWheelDelta.y);
            b.OnFocusReceived += e => log.Add(n + " focused");
            b.OnKeyCharDown += e => log.Add(n + " char " + e.KeyChar);
        }
        panel_go.AddComponent<kissFocusGroup>();
        kissRaycast ray = cam_go.GetComponent<kissRaycast>();
        ray.OverNothing_OnMouseDown += (btn, mod, pos) => log.Add("nothing down at " + pos);

        Application.isEditor = false;
        Application.isPlaying = true;
        Frames(15);
        Send(new Event { type = EventType.MouseMove }, 120, 60);
        Send(new Event { type = EventType.MouseDown, button = 0 }, 120, 60);
        Console.WriteLine("input: state pressed " + buttons[0].CurrentState);
        Send(new Event { type = EventType.MouseUp, button = 0 }, 120, 60);
        Send(new Event { type = EventType.ScrollWheel, delta = new Vector2(0, 3) }, 120, 60);
        Send(new Event { type = EventType.KeyDown, keyCode = KeyCode.A, character = 'a' }, 120, 60);
        Send(new Event { type = EventType.KeyUp, keyCode = KeyCode.A }, 120, 60);
        Send(new Event { type = EventType.KeyDown, keyCode = KeyCode.Tab }, 120, 60);
        Send(new Event { type = EventType.KeyUp, keyCode = KeyCode.Tab }, 120, 60);
        Send(new Event { type = EventType.MouseDown, button = 0 }, 500, 500);
        Console.WriteLine("input: " + string.Join(", ", log));
        Console.WriteLine("input: focused " + (ray.hitInfo.tran_Focused == null ? "none" : ray.hitInfo.tran_Focused.name) + ", info window " + string.Join(" / ", GUI.labels));
    }

    static void Frames(int n) { for (int i = 0; i < n; i++) Engine.RunFrame(); }

    // Screen point (y from the bottom) turned into an IMGUI position.
    static void Send(Event e, float x, float y)
    {
        e.mousePosition = new Vector2(x, Screen.height - y);
        Engine.QueueEvent(e);
        Frames(2);
    }
}
