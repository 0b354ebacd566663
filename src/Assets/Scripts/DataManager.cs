using UnityEngine;
using System;

public class DataManager : MonoBehaviour
{
    private float touchTime;
    public bool OnNet;
    // 物体管理的objects
    public  GameObject ArrowObjects;//AI的箭容器
    public  GameObject Background;
    public  GameObject ObstacleObjects;//障碍物容器
    public  GameObject ExpObjects;//经验物容器
    public  GameObject HPObjects;//加血物容器
    public  GameObject AIObjects;
    public  GameObject BabyObjects;
    // 挂在人物身上的几个objects
    public  GameObject ExpObj;//头顶上经验条的容器
    public  GameObject HPObj;//头顶血条的容器
    public  GameObject ExpArticle;//头顶经验条

    public GameObject SkillObject;//技能板的container

    // 遥控的objects
    public  GameObject moveJoy;
    public  GameObject arrowJoy;

    // UI
    public  GameObject GuideUI;
    public  GameObject GameUI;
    public GameObject StartUI;
    public GameObject UIRoot;
    public GameObject camera;
    public GameObject rankObject;
    public GameObject UITipsPanel;
    public Animation cameraShakeAni;
    public GameObject wall;
    public GameObject BG;
    public Transform screenshadow1;
    public UILabel level;

    public GameObject joyparent;
    public GameObject eventSystem;

    [Header("游戏内学技能相关")]
    [SerializeField]
    private GameObject input;

    [Header("游戏内学技能相关")]
    [SerializeField]
    private GameObject missButton;

    private GUIStyle _style;
    public float mapSize = 40.0f;

    // Use this for initialization
    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Start()
    {
        _style = new GUIStyle();
        _style.normal.background = null; //这是设置背景填充的  
        _style.normal.textColor = UnityEngine.Color.black;   //设置字体颜色的  
        Singleton<GameValues>.Instance.m_beatList = LoadSkill.getBeatDictionary();
        //获取网络状况
        OnNet = Singleton<UserDataManager>.Instance.getOnline();
        
        Singleton<GameValues>.Instance.OnNet = OnNet;


        // 注册物体到manager
        Singleton<GameValues>.Instance.ArrowObjects = ArrowObjects;
        Singleton<GameValues>.Instance.Background = Background;
        Singleton<GameValues>.Instance.ObstacleObjects = ObstacleObjects;
        Singleton<GameValues>.Instance.ExpObjects = ExpObjects;
        Singleton<GameValues>.Instance.HPObjects = HPObjects;
        Singleton<GameValues>.Instance.AIObjects = AIObjects;
        Singleton<GameValues>.Instance.ExpObj = ExpObj;
        Singleton<GameValues>.Instance.HPObj = HPObj;
        Singleton<GameValues>.Instance.ExpArticle = ExpArticle;
        Singleton<GameValues>.Instance.moveJoy = moveJoy;
        Singleton<GameValues>.Instance.arrowJoy = arrowJoy;
        Singleton<GameValues>.Instance.GuideUI = GuideUI;
        Singleton<GameValues>.Instance.GameUI = GameUI;
        Singleton<GameValues>.Instance.StartUI = StartUI;
        Singleton<GameValues>.Instance.UIRoot = UIRoot;
        Singleton<GameValues>.Instance.camera = camera;
        Singleton<GameValues>.Instance.rankObject = rankObject;

        Singleton<GameValues>.Instance.BabyObjects = BabyObjects;
        Singleton<GameValues>.Instance.UITipsPanel = UITipsPanel;
        Singleton<GameValues>.Instance.cameraShakeAni = cameraShakeAni;
        Singleton<GameValues>.Instance.wall = wall;

        Singleton<GameValues>.Instance.BG = BG;
        Singleton<GameValues>.Instance.screenshadow1 = screenshadow1;

        Singleton<AgeManager>.Instance.OnStart();
        Singleton<UserDataManager>.Instance.OnStart();
        Singleton<LanguageManager>.Instance.OnStart();

        //头顶tips偏移地址
        Vector3 tipOffset = new Vector3(0, 50 * Screen.height / 640, 0);
        Singleton<TipsManager>.Instance.tipPosition = UIRoot.transform.Find("exp").localPosition - tipOffset;

        Singleton<TipsManager>.Instance.OnStart();
        Singleton<GameValues>.Instance.onStart();


        Singleton<SkillManager>.Instance.SkillObject = SkillObject;
        Singleton<LevelManager>.Instance.ExpBar = ExpArticle.GetComponent<UISlider>();
        Singleton<LevelManager>.Instance.LabelLevel = level;
        Singleton<FoodsManager>.Instance.bgSize = mapSize;
        Singleton<MapRandomer>.Instance.mapSize = mapSize;

        Singleton<FoodsManager>.Instance.onStart();
        Singleton<MapRandomer>.Instance.onStart();
        Singleton<AIManager>.Instance.onStart();
        Singleton<SkillManager>.Instance.onStart();

        Singleton<SkillManager>.Instance.initCSV();

        Singleton<LevelManager>.Instance.onStart();
        Singleton<SoundManager>.Instance.OnStart();

        Singleton<ConditionManager>.Instance.init();
        
        //创建“开始界面”
        UIManager.CreateUI(UIType.UI_Start);
        //注册游戏的delaytime
        EventDispatcher.instance.AddEventListener(EventNameList.eEventUpdateDelayTime, onUpdateDelayTime);

        //激活游戏统计
		fistActiveGame();

        // 切换场景时不删除的物体
        DontDestroyOnLoad(gameObject);

        DontDestroyOnLoad(Singleton<GameValues>.Instance.ArrowObjects);
        DontDestroyOnLoad(Singleton<GameValues>.Instance.GameUI);
        DontDestroyOnLoad(Singleton<GameValues>.Instance.UIRoot);
        DontDestroyOnLoad(Singleton<GameValues>.Instance.camera.transform.parent.gameObject);

        DontDestroyOnLoad(joyparent);
        DontDestroyOnLoad(eventSystem);

        //bugly初始化平台
        if (input != null)
        {
            input.SetActive(Debugger.ifShowSkill);
            missButton.SetActive(Debugger.ifShowSkill);
        } 
        BuglyAgent.ConfigDebugMode(true);
        BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
        BuglyAgent.EnableExceptionHandler();
    }

	public void fistActiveGame()
    {
        //竞技场20161115临时开发，冲突版本号。
        int nowDate = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
        Singleton<UserDataManager>.Instance.setArena20161115(nowDate);
        //判断是否第一次激活游戏
        if (Singleton<UserDataManager>.Instance.getFistActivateDate() == 0)
            Singleton<UserDataManager>.Instance.setFistActivateDate(int.Parse(DateTime.Now.ToString("yyyyMMdd")));
        //如果第二天，进入应用时，判断是否上传激活首日最高分，上传游戏内的实际最高分进行对比，上传相差<100的较大分。
        else if (int.Parse(DateTime.Now.ToString("yyyyMMdd")) - Singleton<UserDataManager>.Instance.getFistActivateDate() >= 1
            && Singleton<UserDataManager>.Instance.getIsUploadingFistDayBestScore())
        {
            int fristDayAIBestScore = Singleton<UserDataManager>.Instance.getAIBestScore();
            fristDayAIBestScore = fristDayAIBestScore / 100 * 100;
            UmengUtils.m_builder.SendMessageByID(GAEventType.FRISTDAYAITOPSCORE, fristDayAIBestScore.ToString());
            int fristDayBattleBestScore =  Singleton<UserDataManager>.Instance.getBattleBestScore();
            fristDayBattleBestScore = fristDayBattleBestScore / 100 * 100;
            UmengUtils.m_builder.SendMessageByID(GAEventType.FRISTDAYBATTLETOPSCORE, fristDayBattleBestScore.ToString());
            Singleton<UserDataManager>.Instance.setIsUploadingFistDayBestScore(false);
        }

        //初始化广告系统
        Singleton<AdsManager>.Instance.initData();
        if (int.Parse(DateTime.Now.ToString("yyyyMMdd")) - Singleton<UserDataManager>.Instance.getFistActivateDate() >= 1)
        {
            Singleton<UserDataManager>.Instance.settotalStartUpGame(Singleton<UserDataManager>.Instance.getTotalStartUpGame() + 1);
            Singleton<UserDataManager>.Instance.setFistActivateDate(int.Parse(DateTime.Now.ToString("yyyyMMdd")));
            Singleton<ConditionManager>.Instance.checkSkinIsUnlock();
        }
    }

    public void OnDestroy()
    {
        EventDispatcher.instance.RemoveEventListener(EventNameList.eEventUpdateDelayTime, onUpdateDelayTime);
    }

    void Update()
    {
        // 判断安卓返回键，防止误触弹出框
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            if (touchTime == 0 || (Time.time - touchTime) > quitTime)
            {
                touchTime = Time.time;
                Singleton<TipsManager>.Instance.showTipOnce(Singleton<LanguageManager>.Instance.getLanguageByTID("quit"), new Vector3(0, -Screen.height / 10.0f * 4, 0));
            }
            else if (Time.time - touchTime < quitTime)
            {
                Application.Quit();
            }
        }

        if (!Singleton<TempNetData>.Instance.isInGame)
        {
            return;
        }
        
        //偿试
        if (!Singleton<GameValues>.Instance.OnNet)
        {
            Singleton<GameValues>.Instance.updateScoresOffline(null);
        }
    }

    void OnGUI()
    {
#if UNITY_WEBPLAYER
        return;
#else
        if (!Debugger.ifShowGUI)
        {
            return;
        }

        int fps = (int)(1.0f / Time.deltaTime);
        _style.fontSize = 40;
        GUI.Label(new Rect(10.0f, 10.0f, 100.0f, 200.0f), "fps : " + fps.ToString(), _style);

        string time = "解析时间：" + Singleton<TempNetData>.Instance.jsonTime.ToString() + "ms";
        _style.fontSize = 30;
        GUI.Label(new Rect(10.0f, 50.0f, 100.0f, 200.0f), time, _style);

        time = "上传时间：" + Singleton<TempNetData>.Instance.uploadTime.ToString() + "ms";
        _style.fontSize = 30;
        GUI.Label(new Rect(10.0f, 90.0f, 100.0f, 200.0f), time, _style);

        string flow = "流量：";
        long value = Singleton<TempNetData>.Instance.flow;
        if (value < 1024)
        {
            flow += value.ToString() + "B";
        }
        else if (value < 1024 * 1024)
        {
            float f = value / 1024.0f;
            float temp = (int)(f * 100) / 100.0f;
            flow += temp.ToString() + "KB";
        }
        else if (value < 1024 * 1024 * 1024)
        {
            float f = value / (1024.0f * 1024.0f);
            float temp = (int)(f * 100) / 100.0f;
            flow += temp.ToString() + "MB";
        }
        else
        {
            float f = value / (1024.0f * 1024.0f * 1024.0f);
            float temp = (int)(f * 100) / 100.0f;
            flow += temp.ToString() + "GB";
        }
        _style.fontSize = 30;
        GUI.Label(new Rect(10.0f, 130.0f, 100.0f, 200.0f), flow, _style);

        string roomId = "房间号：" + Singleton<TempNetData>.Instance.roomId.ToString();
        _style.fontSize = 30;
        GUI.Label(new Rect(10.0f, 170.0f, 100.0f, 200.0f), roomId, _style);

        GUI.Label(new Rect(10.0f, 210.0f, 100.0f, 200.0f), deltaTimeStr, _style);

        GUI.Label(new Rect(10.0f, 250.0f, 100.0f, 200.0f), "id: " + Singleton<TempNetData>.Instance.entityId.ToString(), _style);
        GUI.Label(new Rect(10.0f, 280.0f, 100.0f, 200.0f), "ip: " + NetConfig.HttpUrl.ToString(), _style);
        if (Singleton<TempNetData>.Instance.myHero != null)
        {
            GUI.Label(new Rect(10.0f, 310.0f, 100.0f, 200.0f), "fight: " + Singleton<TempNetData>.Instance.myHero.fightNum.ToString(), _style);
            GUI.Label(new Rect(10.0f, 340.0f, 100.0f, 200.0f), "skinId: " + Singleton<TempNetData>.Instance.myHero.skinId.ToString(), _style);
        }
#endif
    }

    private float quitTime = 2.0f;
    private string deltaTimeStr = "延迟：";

    private void onUpdateDelayTime(object data)
    {
        long deltaTime = Singleton<TempNetData>.Instance.receiveTime - Singleton<TempNetData>.Instance.sendTime;
        if (deltaTime > 0)
        {
            deltaTimeStr = "延迟：" + deltaTime.ToString();
        }
    }
}
