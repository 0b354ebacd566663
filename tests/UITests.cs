using UnityEngine;
using Xunit;

public class UITests
{
    [Fact]
    public void TestLogPanelShowsTheLogAndClosesWithItsButton()
    {
        Run.Fresh();
        GameObject root = new GameObject("UIRoot");
        GameObject panel = NGUITools.AddChild(root, Resources.Load("UIPanels/TestPanel") as GameObject);
        panel.GetComponent<TestPanelManager>().Log("net: connected");
        Assert.Equal("net: connected", panel.transform.Find("Label").GetComponent<UILabel>().text);

        panel.transform.Find("CloseButton").gameObject.SendMessage("OnClick");
        Engine.Frame();
        Assert.False(panel);
        Assert.Equal(0, root.transform.childCount);
    }
}
