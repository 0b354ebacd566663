/*
 * Checks two NGUI panels: one built straight from its prefab under a bare UIRoot, and one reached
 * by clicking through a started game.
 */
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
        // The check waits a frame because the panel is only expected to be gone after one. A
        // destroyed UnityEngine.Object then tests false, and the root has no child left.
        Engine.Frame();
        Assert.False(panel);
        Assert.Equal(0, root.transform.childCount);
    }

    [Fact]
    public void SkinPanelOpensFromTheStartScreenAndTheChosenSkinStaysChosenWhenClickedAgain()
    {
        Player game = Run.Game();
        game.Do("click UIRoot/LoginPanel/SkinButton");
        game.Do("frames 15");
        string item = "UIRoot/ChooseSkinPanel/moveContainer/scrollView/grid/1";
        Assert.Contains("choose_ok", game.Do("show " + item));
        // Clicking the already chosen skin must keep it chosen: choose_ok and blue remain, and
        // choose_select does not appear.
        game.Do("click " + item + "/choose_ok");
        game.Do("frames 1");
        string shown = game.Do("show " + item);
        Assert.Contains("choose_ok", shown);
        Assert.Contains("blue", shown);
        Assert.DoesNotContain("choose_select", shown);
    }
}
