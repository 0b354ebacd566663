/*
 * Bridges C# to a Java class on Android. OnEnable creates the Java object, and each typed Call
 * helper forwards a method name and its arguments to a static Java method of that class, returning
 * the result as bool, string, long, int or float. The named wrappers for ads, cards, language and
 * reporting pass a fixed Java method name through these helpers. The on... handlers log the string
 * they receive, and onVideoClosed also passes it to an open UIFreeAdPanel. Every call needs
 * OnEnable to have run first.
 */
using UnityEngine;

public class AndroidNativeUtils : Singleton<AndroidNativeUtils>
{
    /// <summary>
    /// Set only in OnEnable, so any Call helper used before that throws a NullReferenceException.
    /// </summary>
    AndroidJavaObject m_AndroidObject;

    void OnEnable()
    {
        m_AndroidObject = new AndroidJavaObject("com.privifen.internalpush.CMPPromotionUtils");
    }

    /// <summary>
    /// The generic type must match the Java method's return type, and args are passed in order as
    /// that method's parameters.
    /// </summary>
    public bool Call_bool(string MethonName, params object[] args)
    {
        return m_AndroidObject.CallStatic<bool>(MethonName, args);
    }
    public string Call_string(string MethonName, params object[] args)
    {
        return m_AndroidObject.CallStatic<string>(MethonName, args);
    }
    public long Call_long(string MethonName, params object[] args)
    {
        return m_AndroidObject.CallStatic<long>(MethonName, args);
    }
    public int Call_int(string MethonName, params object[] args)
    {
        return m_AndroidObject.CallStatic<int>(MethonName, args);
    }
    public float Call_float(string MethonName, params object[] args)
    {
        return m_AndroidObject.CallStatic<float>(MethonName, args);
    }
    public void Call(string MethonName, params object[] args)
    {
        m_AndroidObject.CallStatic(MethonName, args);
    }

    /// <summary>
    /// Sends three calls in this order: debug mode on, language "en"/"en", then one fixed report
    /// row to pt2_games_score.
    /// </summary>
    public void Call_GameInit()
    {
        Debug.Log("internal_push  Call_GameInit");

        Singleton<AndroidNativeUtils>.Instance.setDebugModel(true);
        Singleton<AndroidNativeUtils>.Instance.changeLanguage ("en", "en");

        string tableName = "pt2_games_score";
        string dataStr = "level1=1&level2=5&level3=35";
        Singleton<AndroidNativeUtils>.Instance.reportData(tableName, dataStr);
    }

    public void changeLanguage(string currentLanguage, string defultLanguage)
    {
        Call("changeLanguage", currentLanguage, defultLanguage);
    }

    public bool canShowOpenScreen(int scenes, bool isNewPlayer)
    {
        return Call_bool("canShowOpenScreen", scenes, isNewPlayer);
    }

    public void showOpenScreen()
    {
        Call("showOpenScreen");
    }

    public bool canShowResultCard()
    {
        return Call_bool("canShowResultCard");
    }

    public string getResultCardData()
    {
        return Call_string("getResultCardData");
    }

    public void clickResultCard(string jsonData)
    {
        Call("clickResultCard", jsonData);
    }

    public bool canShowSettingCardRedDot()
    {
        return Call_bool("canShowSettingCardRedDot");
    }

    public bool canShowSettingCard()
    {
        return Call_bool("canShowSettingCard");
    }

    public string getSettingCardData()
    {
        return Call_string("getSettingCardData");
    }

    public void clickSettingCard(string jsonData)
    {
        Call("clickSettingCard", jsonData);
    }

    public bool canShowRewardedVideo(){
        return Call_bool("canShowRewardedVideo");
    }
    public bool showRewardedVideo(){
        return Call_bool("showRewardedVideo");
    }

    //统计相关
    public void setDebugModel(bool isDebug)
    {
        Call("setDebugModel", isDebug);
    }

    public void reportData(string tableName, string data)
    {
        Call("reportData", tableName, data);
    }

    public void onSettingsPushUpdate(string str)
    {
        Debug.Log("internal_push onSettingsPushUpdate  msg received@@@@@@");
    }

    public void onVideoClosed(string str)
    {
        // bool.Parse accepts only "True" or "False", in any case and with surrounding spaces
        // allowed; any other string throws here, before the panel is looked up.
        Debug.Log("internal_push onVideoClosed  msg received@@@@@@      isCompleteView:"+bool.Parse(str));
        // FindObjectOfType returns null when no active UIFreeAdPanel exists, and the result is
        // then dropped.
        UIFreeAdPanel panel = FindObjectOfType(typeof(UIFreeAdPanel)) as UIFreeAdPanel;
        if (panel) panel.videoComplete(str);
    }

    public void onLoadSuccess(string str){
        Debug.Log("internal_push onLoadSuccess  msg received@@@@@@");
    }

    public void onLoadError(string str){
        Debug.Log("internal_push onLoadError  msg received@@@@@@   errorMsg:" + str);
    }

    public void onVideoShow(string str){
        Debug.Log("internal_push onVideoShow  msg received@@@@@@");
    }

    public void onVideoShowFail(string str){
        Debug.Log("internal_push onVideoShowFail  msg received@@@@@@  errorInfo:" + str);
    }


    public bool canShowInsertScreen()
    {
        return Call_bool("canShowInsertScreen");
    }

    public void showInsertScreen()
    {
        Call("showInsertScreen");
	}

    /// <summary>
    /// The Java method name is "getNetworkState" with a lowercase w, so it does not follow this
    /// method's own spelling.
    /// </summary>
    public int getNetWorkState(){
        return Call_int("getNetworkState");
    }
}
