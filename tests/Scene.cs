// Test helpers: each test starts from a fresh engine (the stand-in's Engine.Reset) in edit mode,
// authors its scene as the host does, then plays frames as a built player.
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable
{
    protected SceneTest() { Engine.Reset(); }

    public void Dispose() { Engine.Reset(); }

    /// <summary>Switches to play mode as a built player and runs frames.</summary>
    protected static void Play(int frames = 3)
    {
        Application.isEditor = false;
        Application.isPlaying = true;
        Frames(frames);
    }

    protected static void Frames(int frames)
    {
        for (int i = 0; i < frames; i++) Engine.RunFrame();
    }

    /// <summary>Queues one input event at a screen point (y from the bottom) and runs a frame.</summary>
    protected static void Send(EventType type, Vector2 screen, int button = 0)
    {
        Engine.QueueEvent(new Event { type = type, button = button, mousePosition = new Vector2(screen.x, Screen.height - screen.y) });
        Engine.RunFrame();
    }

    protected static kissCamera NewCamera()
    {
        return kissCamera.Create_kissCamera(false, null, "Camera").GetComponent<kissCamera>();
    }

    protected static kissGroup NewGroup(Component parent, string name = "Group")
    {
        return kissGroup.Create_kissGroup(false, parent.transform, name).GetComponent<kissGroup>();
    }

    protected static kissLayout NewLayout(Component parent, string name = "Layout")
    {
        return kissLayout.Create_kissLayout(false, parent.transform, name).GetComponent<kissLayout>();
    }

    protected static kissImage NewImage(Component parent, string name = "Image")
    {
        GameObject go = null;
        kissImage.Create_kissImage(false, parent.transform, name, ref go);
        return go.GetComponent<kissImage>();
    }

    protected static kissText NewText(Component parent, string text, string name = "Text")
    {
        GameObject go = null;
        kissText.Create_kissText(false, parent.transform, name, ref go);
        kissText txt = go.GetComponent<kissText>();
        txt.Text = text;
        return txt;
    }
}
