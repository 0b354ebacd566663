/*
 * Static debug switches and logging wrappers. Log writes only while ifLog is on, but LogError and
 * Assert always write; a failed Assert only logs and does not stop execution.
 */
using UnityEngine;

//日志与调试开关（发布版全部关闭）
public class Debugger
{
    /// <summary>
    /// TestManager also shows its panel only while this is on.
    /// </summary>
    public static bool ifLog = false;                   //打印日志
    public static bool ifShowGUI = false;               //显示网络调试信息
    public static bool ifShowSkill = false;             //显示学技能的输入框
    public static bool ifStartUIShowTesting = false;    //开始界面显示测试按钮

    public static void Log(string log)
    {
        if (ifLog)
        {
            Debug.Log(log);
        }
    }

    public static void LogError(string log)
    {
        Debug.LogError(log);
    }

    public static void Assert(bool condition)
    {
        if (!condition)
        {
            Debug.LogError("Assert failed");
        }
    }
}
