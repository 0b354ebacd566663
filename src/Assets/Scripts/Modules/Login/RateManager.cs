using UnityEngine;

//去应用商店评分
public class RateManager
{
    public static void OpenUrl()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
}
