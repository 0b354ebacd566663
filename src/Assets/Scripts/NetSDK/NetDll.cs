using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// P/Invoke bindings to the native net SDK. Every entry uses Cdecl and most return an int status
/// code; negative values are errors where the summaries say so. byte[] and StringBuilder
/// out-buffers are filled in place by the native side, so len must not exceed the buffer's real
/// capacity.
/// </summary>
public class NetDll
{
    /// <summary>
    /// Bare library name with no prefix or extension, so the runtime resolves the platform-specific
    /// file itself.
    /// </summary>
    private const string dllFileName = "u2netsdk";

    /// <summary>
    /// Values for the httpType argument of u2_postHttpTask and u2_postImmediateHttpTask. The native
    /// side only understands these four numbers.
    /// </summary>
    public const int HTTP_GET = 0;
    public const int HTTP_POST = 1;
    public const int HTTP_PUT = 2;
    public const int HTTP_DELETE = 3;

    /// <summary>
    /// SDK-wide lifecycle calls. They act on the whole library, unlike the u2_*TaskLoop calls,
    /// which act on one named loop.
    /// </summary>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_init(string gameName);

    /// <summary>
    /// Pauses everything. u2_pauseTaskLoop is the per-loop counterpart.
    /// </summary>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_pause();

    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_resume();

    /// <summary>
    /// Library-wide teardown, separate from u2_destroyTaskLoop for a single loop.
    /// </summary>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_destroy();

    /// <summary>
    /// 创建一个任务循环
    /// </summary>
    /// <param name="type">任务类型HTTP/WEBSOCKET</param>
    /// <param name="taskLoopName">任务循环名字</param>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_createTaskLoop(string type, string taskLoopName);


    /// <summary>
    /// The name must match one already passed to u2_createTaskLoop. Receiving follows one pattern:
    /// a front* call reads the queued head and yields its task guid, the
    /// *_content/_error/_type/_resultCode calls read details by that guid, and u2_popRecvTask is a
    /// separate call that removes the entry. Guid buffers are PER_HTTP_TASK_UID_SIZE bytes, 512 by
    /// default.
    /// </summary>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_runTaskLoop(string taskLoopName);


    /// <summary>
    /// 停止任务循环
    /// </summary>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_quitTaskLoop(string taskLoopName);

    /// <summary>
    /// 销毁任务循环 
    /// </summary>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_destroyTaskLoop(byte[] taskLoopName);


    /// <summary>
    /// 提交http的任务
    /// </summary>
    /// <param name="taskLoopName">任务名称</param>
    /// <param name="httpType">http提交类型</param>
    /// <param name="url">提交地址</param>
    /// <param name="content">提交流</param>
    /// <param name="outbuffer">返回传的guid, 用于http回调时判断是哪个任务的回调</param>
    /// <param name="len">最大长度default:PER_HTTP_TASK_UID_SIZE 512</param>
    /// <returns>错误码</returns>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_postHttpTask(string taskLoopName, int httpType, string url, string content, byte[] outbuffer, int len);


    /// <summary>
    /// 立即提交一个http的任务 该接口会阻塞当前的线程直到任务返回
    /// </summary>
    /// <param name="taskLoopName">任务名称</param>
    /// <param name="httpType">http提交类型</param>
    /// <param name="url">提交地址</param>
    /// <param name="content">提交流</param>
    /// <param name="outbuffer">http特有的返回结构体, 可用于解析http的复杂内容细节</param>
    /// <param name="len">http特有的返回结构体的内存长度</param>
    /// <returns>错误码</returns>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_postImmediateHttpTask(string taskLoopName, int httpType, string url, string content, StringBuilder outbuffer, int len);

    /// <summary>
    /// 取出一个http返回的数据
    /// </summary>
    /// <param name="taskLoopName">哪个任务循环的http服务</param>
    /// <param name="outbuffer">http特有的返回结构体, 可用于解析http的复杂内容细节</param>
    /// <param name="len">http特有的返回结构体的内存长度</param>
    /// <returns>错误码</returns>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_frontHttpRecvTask(string taskLoopName, byte[] outbuffer, int len);


    /// <summary>
    /// HTTP任务成功标记
    /// </summary>
    /// <param name="taskLoopName">哪个任务循环的http服务</param>
    /// <param name="taskGuid">指向PER_HTTP_TASK_UID_SIZE的内存用于描述返回请求那个唯一ID</param>
    /// <returns>成功true失败false</returns>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern bool u2_frontHttpRecvTask_success(string taskLoopName, byte[] taskGuid);

    /// <summary>
    /// 请求返回的状态码
    /// </summary>
    /// <param name="taskLoopName">哪个任务循环的http服务</param>
    /// <param name="taskGuid">指向PER_HTTP_TASK_UID_SIZE的内存用于描述返回请求那个唯一ID</param>
    /// <returns>请求返回的的状态码如：200</returns>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern long u2_frontHttpRecvTask_resultCode(string taskLoopName, byte[] taskGuid);

    /// <summary>
    /// 失败原因
    /// </summary>
    /// <param name="taskLoopName">哪个任务循环的http服务</param>
    /// <param name="taskGuid">指向PER_HTTP_TASK_UID_SIZE的内存用于描述返回请求那个唯一ID</param>
    /// <param name="outbuffer">返回的错误字符串描述</param>
    /// <param name="len">返回的错误字符串描述的最大内存</param>
    /// <returns>成功返回写入的长度, 0为没有写入任何数据 失败为错误码</returns>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_frontHttpRecvTask_error(string taskLoopName, byte[] taskGuid, byte[] outbuffer, int len);

    /// <summary>
    /// 请求返回的body内容
    /// </summary>
    /// <param name="taskLoopName">哪个任务循环的http服务</param>
    /// <param name="taskGuid">指向PER_HTTP_TASK_UID_SIZE的内存用于描述返回请求那个唯一ID</param>
    /// <param name="outbuffer">流数据缓存区</param>
    /// <param name="len">流数据缓存区长度</param>
    /// <returns>成功返回写入的长度, 0为没有写入任何数据 失败为错误码</returns>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_frontHttpRecvTask_content(string taskLoopName, byte[] taskGuid, byte[] outbuffer, int len);

    /// <summary>
    /// 设置websocket的url
    /// </summary>
    /// <param name="taskLoopName">任务名称</param>
    /// <param name="url">url</param>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_setWebSocketUrl(string taskLoopName, string url);

    /// <summary>
    /// 提交websocket的发送任务, 调用这个方法能够将包发送至到正在与服务器通讯的websocket上
    /// </summary>
    /// <param name="taskLoopName">哪个任务循环</param>
    /// <param name="content">发送的流数据</param>
    /// <param name="isBinary">会不会被认为是二进制数据</param>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_postWebSocketTask(string taskLoopName, string content, bool isBinary);

    /// <summary>
    /// 取出一个websocket返回的数据
    /// </summary>
    /// <param name="taskLoopName">哪个任务循环的websocket服务</param>
    /// <param name="outbuffer">http特有的返回结构体, 可用于解析http的复杂内容细节</param>
    /// <param name="len">http特有的返回结构体的内存长度</param>
    /// <returns>&lt 0是错误码 =0 没拿到任何数据 &gt 0 拿到一个包</returns>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_frontWebSocketRecvTask(string taskLoopName, byte[] outbuffer, int len);

    /// <summary>
    /// websocket返回数据的类型
    /// </summary>
    /// <param name="taskLoopName">哪个任务循环的http服务</param>
    /// <param name="taskGuid">指向PER_HTTP_TASK_UID_SIZE的内存用于描述返回请求那个唯一ID</param>
    /// <param name="outbuffer">流数据缓存区</param>
    /// <param name="len">流数据缓存区长度</param>
    /// <returns>小于0是错误码 无TAG 0, 文本内容 1, 二进制内容 2, 成功关闭 3</returns>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_frontWebSocketRecvTask_type(string taskLoopName, byte[] taskGuid, byte[] outbuffer, int len);


    /// <summary>
    /// websocket返回的body内容
    /// </summary>
    /// <param name="taskLoopName">哪个任务循环的http服务</param>
    /// <param name="taskGuid">指向PER_HTTP_TASK_UID_SIZE的内存用于描述返回请求那个唯一ID</param>
    /// <param name="outbuffer">流数据缓存区</param>
    /// <param name="len">流数据缓存区长度</param>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_frontWebSocketRecvTask_content(string taskLoopName, byte[] taskGuid, byte[] outbuffer, int len);

    /// <summary>
    /// 顶出一个任务
    /// </summary>
    /// <param name="taskLoopName">顶出的任务队列</param>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_popRecvTask(string taskLoopName);

    /// <summary>
    /// 取得队列的长度
    /// </summary>
    /// <param name="taskLoopName">顶出的任务队列</param>
    /// <returns>返回一个size代表任务的长度</returns>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_getRecvTaskCount(string taskLoopName);

    /// <summary>
    /// 暂停任务队列
    /// </summary>
    /// <param name="taskLoopName">任务队列的名字</param>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_pauseTaskLoop(string taskLoopName);

    /// <summary>
    /// 继续暂停任务队列
    /// </summary>
    /// <param name="taskLoopName">任务队列的名字</param>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_resumeTaskLoop(string taskLoopName);

    /// <summary>
    /// 获取一个任务循环
    /// </summary>
    /// <param name="queueSize">返回的循环任务大小</param>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_getTaskLoopQueueSize(string taskLoopName, out int queueSize);

    /// <summary>
    /// 清空一个任务循环
    /// </summary>
    [DllImport(dllFileName, CallingConvention = CallingConvention.Cdecl)]
    public static extern int u2_clearTaskLoopQueue(string taskLoopName);
}
