using UnityEngine;
using Xunit;

public class LayoutTests : SceneTest
{
    [Fact]
    public void CameraAndRootGroupTakeTheScreenSize()
    {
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
}
