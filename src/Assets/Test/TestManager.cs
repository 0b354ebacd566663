/*
 * Sends log text to Debugger and, while ifLog is on, also to a test panel that is created under
 * GameValues.UIRoot the first time it is needed.
 */
using UnityEngine;

//测试日志：显示在测试面板上（只在打开日志开关时）
public class TestManager : Singleton<TestManager>
{
    private TestPanelManager m_panel;

    public void showLog(string log)
    {
        Debugger.Log(log);
        if (Debugger.ifLog)
        {
            getPanel().Log(log);
        }
    }

    public void showNetLog(string log)
    {
        showLog("net: " + log);
    }

    private TestPanelManager getPanel()
    {
        // Unity's == null is also true once the panel object has been destroyed, so it gets
        // created again.
        if (m_panel == null)
        {
            m_panel = NGUITools.AddChild(Singleton<GameValues>.Instance.UIRoot, Resources.Load("UIPanels/TestPanel") as GameObject).GetComponent<TestPanelManager>();
        }
        return m_panel;
    }
}
