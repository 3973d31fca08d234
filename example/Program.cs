// The start: does the host's part (Unity's, here played by the stand-in in stubs/UnityEngine):
// authors a small scene in edit mode, switches to play mode as a built player, runs frames,
// sends one click on the button, and prints what the library computed.
using System;
using System.Collections.Generic;
using UnityEngine;

static class Program
{
    static void Main()
    {
        var events = new List<string>();

        // Edit mode: the editor adds the components (Reset runs for each).
        GameObject cam_go = kissCamera.Create_kissCamera(false, null, "UI Camera");
        GameObject panel_go = kissGroup.Create_kissGroup(false, cam_go.transform, "Panel");
        GameObject layout_go = kissLayout.Create_kissLayout(false, panel_go.transform, "Layout");
        for (int i = 0; i < 3; i++)
            kissGroup.Create_kissGroup(false, layout_go.transform, "Item " + i);
        GameObject button_go = null, label_go = null;
        kissImage.Create_kissImage(false, panel_go.transform, "Button", ref button_go);
        kissText.Create_kissText(false, panel_go.transform, "Label", ref label_go);

        kissImage button = button_go.GetComponent<kissImage>();
        kissText label = label_go.GetComponent<kissText>();
        label.Text = "Hello, kiss UI.";
        button.OnMouseEnter += info => events.Add("OnMouseEnter");
        button.OnMouseDown += info => events.Add("OnMouseDown button " + info.MouseButton);
        button.OnMouseUp += info => events.Add("OnMouseUp");
        button.OnStateChanged += (img, oldState, newState) => events.Add("OnStateChanged " + oldState + " -> " + newState);

        // Play mode, as a built player.
        Application.isEditor = false;
        Application.isPlaying = true;
        for (int i = 0; i < 3; i++) Engine.RunFrame();

        // One click on the button's centre (IMGUI measures y from the top of the screen).
        Vector3 p = button.transform.position;
        var at = new Vector2(p.x + button.Width / 2f, Screen.height - (p.y + button.Height / 2f));
        Engine.QueueEvent(new Event { type = EventType.MouseMove, mousePosition = at });
        Engine.RunFrame();
        Engine.QueueEvent(new Event { type = EventType.MouseDown, button = 0, mousePosition = at });
        Engine.RunFrame();
        Engine.QueueEvent(new Event { type = EventType.MouseUp, button = 0, mousePosition = at });
        Engine.RunFrame();
        Engine.RunFrame();

        foreach (kissObject ko in new kissObject[] { cam_go.GetComponent<kissCamera>(), panel_go.GetComponent<kissGroup>(), layout_go.GetComponent<kissLayout>() })
            Print(ko);
        for (int i = 0; i < 3; i++)
            Print(layout_go.transform.GetChild(i).GetComponent<kissGroup>());
        Print(button);
        Print(label);
        Console.WriteLine("image vertices: " + button.sliceZones[0].mesh_filt.sharedMesh.vertices.Length);
        Console.WriteLine("label glyphs: " + label.CharsMesh.Glyphs.Count);
        Console.WriteLine("events: " + string.Join(", ", events));
        Input.Run();
        Styles.Run();
        Text.Run();
        Images.Run();
        Layout.Run();
    }

    static void Print(kissObject ko)
    {
        Console.WriteLine($"{ko.name}: size {ko.Width}x{ko.Height}, local position {ko.transform.localPosition.x},{ko.transform.localPosition.y},{ko.transform.localPosition.z}");
    }
}
