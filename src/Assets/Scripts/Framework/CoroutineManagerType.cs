/// <summary>
/// 协同处理
/// </summary>
public enum CoroutineManagerType   
{
	/// <summary>
	/// 音乐
	/// </summary>
	AUDIO=0,
    /// <summary>
    /// 协议接受完成后展示
    /// </summary>
    DOPATH_COMPLETE = 1,
    /// <summary>
    /// Values are set by hand; C# allows two members to share a number without error.
    /// </summary>
    GUIDE_PROMPT = 2,
    DELAY_OPEN_VIEW = 3,
    DELAY_FINISHED_HMOVE = 4,
    SHAREVIEWMODULE = 5,
    UPDATE_TIME_SCALE = 6,
    DESTORY_LINE = 7,
}
