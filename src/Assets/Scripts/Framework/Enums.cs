using UnityEngine;

/// <summary>
/// AI状态
/// </summary>
public enum EAIState
{
    Patrol,       //Ai巡逻
    Pursuit,      //Ai追击
    Escape,       //Ai逃离
    Stand,        //Ai原地待命
}
/// <summary>
/// AIType:Ai类型
/// </summary>
public enum EAIType
{
    Heigh,
    Middle,
    Common
}

public enum EAnimationState
{
    eNone,
    eStand,
    eRun,
    eShoot,
    eDead
}

/// <summary>
/// Values index arenaData.arenaList, so reordering changes which saved entry each arena reads. eLow
/// (1) is the default arena and starts unlocked.
/// </summary>
public enum EArenaType
{
    eNormal,
    eLow,
    eHeigh,
    eHot,
    eDark,
    eALL,
}

public enum EArrowControl
{
    Stand,
    Move,
}

enum EArrowDirectionType
{
    Forward,            //前
    ForwardUp,          //前上
    ForwardDown,        //前下
    Backward,           //后
    Up,                 //上
    Down,               //下
}

public enum EArrowState
{
    Enable,
    Disable
}

public enum EAttackType
{
    eXuliAuto,
    eXuliActive,
    eNormal,
}

enum EBabyBoomerangState
{
    None,
    Move,
    MoveEnd,
    Shoot,
}

/// <summary>
/// 回旋镖状态
/// </summary>
public enum EBoomerangState
{
    Forward,			//正向
    Backward,			//返回
}

public enum ECameraState
{
    Change2Sniper,
    Change2Sniper2,
    Change2Reset,
    None,
}

public enum EDirectionState
{
    Up,
    Down,
    Left,
    Right,
}

enum EEatType
{
    HP,
    EXP,
}

public enum EFoodType
{
    Exp,
    HP
}

public enum EJoyType
{
    eNone,
    eOnlyMove,
    eOnlyRotate,
    eMoveRotate
}


public enum ELearnSkillType
{
    /// <summary>
    /// Explicit values; keep them fixed if they are stored or compared as ints.
    /// </summary>
    eLevel = 1,
    eMonster = 2,
}

enum ELightSaberState
{
    None,
    Forward,
    Backward,
}
/// <summary>
/// 怪物类型
/// </summary>
public enum EMonsterType
{
    /// <summary>
    /// Values start at 1, not 0.
    /// </summary>
    eStandShoot = 1,        //原地射击怪物
    ePursuit = 2,           //追踪玩家怪物
    eRandomMove = 3,        //随机往各个方向移动的怪物
};
/// <summary>
/// 玩家类型:
/// 1.usr:玩家自己
/// 2.AI:玩家的AI
/// 3.ene:场外玩家(3者中仅接受场外玩家的数据包就行)
/// </summary>
public enum EPlayerType
{
    ePlayer,            //玩家控制的lisa
    eAI,                //AI控制的Lisa
    eEnemy,             //联网的敌人控制的Lisa
    eGuide,             //引导用的Lisa
    eMonster,			//怪物
    /// <summary>
    /// Aliases of ePlayer with the same value 0. They compare equal, so only one of them can be a
    /// case label in a switch.
    /// </summary>
    eSelf = ePlayer, Player = ePlayer, eMain = ePlayer,
}

enum EQuanTaoState
{
    None,
    Forward
}
/// <summary>
/// 技能类型
/// </summary>
public enum ESkillType
{
    /// <summary>
    /// Negative values sit outside the skill id range.
    /// </summary>
    Exp = -2,   //经验
    HP  = -1,   //血量
    TYPE_END  = 0,
    /// <summary>
    /// Aliases share their targets' values: None and Trajectory_Default equal TYPE_END (0), and
    /// SKILLMAX equals Type_Over. ArrowController treats arrowType TYPE_END as the plain arrow.
    /// </summary>
    None = TYPE_END, Rebound = Special_ReboundWall, Stay_Cross = Change_Cross, BeiBao = Special_Crit, Trajectory_Default = TYPE_END, BaobaoConvert = Change_Radial, HollowConvert = Change_Track, SKILLMAX = Type_Over, // 代码里用到的别名

    /// <summary>
    /// Values are used as int keys into skill lists (m_SkillList[(int)type]), so existing numbers
    /// must not change.
    /// </summary>
    Arrow_Forward         = 1, // 前  1
    Arrow_Backward        = 2, // 后  2
    Arrow_Continue        = 3, // 连发 双方向  3
    Arrow_Forward1        = 4, // 前  1
    Arrow_Forward2        = 5, // 前  1

    Arrow_Up              = 6, // 上  6
    Arrow_Down            = 7, // 下  7
    Change_RotateBall     = 8, // 更换回旋球  8
    Change_LaserCannon    = 9, // 更换激光炮  9
    Change_BigArrow       = 10, // 更换大弓矢箭 10

    Change_Track          = 11, // 更换激光炮 合金弓弩 11
    Change_Sputter        = 12, // 更换大弓矢箭 尾翼箭  12
    Change_Radial         = 13, // 更换回旋球 锥形弓弩 13
    Change_Sniper         = 14, // 更换狙击枪 狙击枪 14
    Change_Boomerang      = 15, // 更换回旋镖 回旋镖 15

    Special_ReboundWall   = 16, // 反弹墙 反弹墙 16
    Special_ArrowThrough  = 17, // 穿透箭头 多重射击 17
    Special_StaticStealth = 18, // 静止隐身 隐匿 18
    Special_HPDouble      = 19, // 复活术 圣言公约2 19
    Special_ExpUp         = 20, // 经验值增加 经验吸收 20

    Special_HPLessHitAdd  = 21, // 血量低增加攻击 背水决战 21
    Special_Crit          = 22, // 暴击 匕首 22
    Special_ThroughSlow   = 23, // 穿透减速 冰冻 23
    Special_StaticDefenceUp = 24, // 静止状态防御增加 钢铁防御 24
    Special_Vampire       = 25, // 吸血 吸血 25

    Special_ReboundHit    = 26, // 反弹伤害 26
    Ability_AddHit1       = 27, // 增加基础伤害 250MG弩车 27
    Ability_AddMaxHp1     = 28, // 增加血量 圆环沙漏 28
    Ability_AddDefence1   = 29, // 增加防御 坚固装置 29
    Ability_AddDistance1  = 30, // 增加射程 强化弓臂 30

    Ability_HitInterval1  = 31, // 射击间隔减小 紧绷弓弦 31
    Ability_ArrowSpeed1   = 32, // 箭头速度增加 加工箭头 32
    Get_Shield            = 33, // 获得一个护盾 棉被 33
    Get_Bodyguard         = 34, // 获得两个护卫 香蕉皮2 34
    Change_FireBall       = 35, // 更换火球 反曲弓火弹2 35

    Change_Sickle         = 36, // 更换镰刀 附魔镰刀 36
    Change_Shuriken       = 37, // 更换手里剑 风魔手里剑 37
    Change_Wave           = 38, // 更换次声波 浪潮激发器 38
    Change_Dumbbell       = 39, // 更换哑铃 陀螺转子 39
    Ability_Speed = 40,			// 速度增加 盔甲循环装置 40

    Pet_DirectionSameBaby = 41, // 直射宠物 猪箭 41
    Pet_TrackBaby         = 42, // 追踪宠物 幽灵 42
    Pet_ObliqueBaby       = 43, // 斜射宠物 婴兔 43
    Pet_Shuriken          = 44, // 镰刀宠物 闪 44
    Pet_LaserCannonBaby   = 45, // 激光炮宠物 喵 45

    Pet_SickleBaby        = 46, // 镰刀宠物 汪 46
    Pet_BoomerangBaby     = 47, // 回旋镖宠物 萌娃 47
    Change_BombCircle     = 48, // 更换圆形炸弹 环形炸弹 48
    Change_Bomb8          = 49, // 更换八方向炸弹 八角炸弹 49
    Change_BombCross      = 50, // 更换十字射击炸弹 十字炸弹 50

    Barrage_ForwardDouble = 51, // 弹幕两连发 两连发 51
    Barrage_ForwardTribble = 52, //弹幕三连发 三连发 52
    Barrage_BackwardOne   = 53, // 弹幕背后射击  回马枪 53
    Barrage_Four          = 54, // 弹幕四连射 四连射 54
    Barrage_Continue3     = 55, // 三方连射 55

    Barrage_AutoArrow     = 56,// 自动瞄准 56
    Barrage_AK47          = 57,// steadyaim 57
    Barrage_Gatlin        = 58,// 机关枪 58
    /// <summary>
    /// CurveSmall through Random must stay consecutive. modifyTrajectory draws Random.Range(59,
    /// 64), an int range that excludes the max, so it picks 59..63 and never Random itself.
    /// </summary>
    Trajectory_CurveSmall = 59,//elliptical 小幅度曲线
    Trajectory_CurveBig   = 60,//elliptical 大幅度曲线

    Trajectory_Fold       = 61,//折线
    Trajectory_Around     = 62,//绕圈射击
    Trajectory_RightAngle = 63,//直角折线
    Trajectory_Random     = 64,//随机 方向 射线 No
    Scale_Big2Small       = 65,//箭从大到小

    Scale_Small2Big       = 66,//箭从小到大
    Scale_Random          = 67,//箭先小后大
    Special_ADHD          = 68,//ADHD
    Special_Uppers        = 69,//兴奋剂
    Special_Skate          = 70,//旱冰鞋
    
    Special_Nail          = 71,//导向钉
    Special_NoBurden      = 72,//清新空气
    Ability_AddHit2       = 73,//Bigger
    Ability_AddHit3       = 74,//Big
    Ability_AddHit4       = 75,//Small
    
    Ability_AddHit5       = 76,//Smaller
    Ability_AddMaxHp2     = 77,//Power
    Ability_AddMaxHp3     = 78,//Big
    Ability_AddMaxHp4     = 79,//Small
    Ability_AddMaxHp5     = 80,//Token          
    
    Ability_AddDefence2   = 81,//Steadiness
    Ability_AddDefence3   = 82,//Tough
    Ability_AddDistance2  = 83,//Range
    Ability_AddDistance3  = 84,//Length  
    Ability_HitInterval2  = 85,//Quicker 
    
    Ability_HitInterval3  = 86,//Slower
    Ability_ArrowSpeed2   = 87,//faster
    Ability_ArrowSpeed3   = 88,//mphh 181
    Ability_ArrowSpeed4   = 89,//photon
    Ability_ArrowSpeed5   = 90,//Deep       
    
    Barrage_ForwardFour   = 91,//F four 271
    
    Ability_Speed2        = 92,//Speed 281
    Special_ThroughBlankG = 93,//Gravity
    Special_Magnet            = 94,//吸金 Magnet 291

    Pet_BombCircle        = 95,//突击手 301

    Change_Cross           = 96,//分离器
    Melee_Fire            = 97,//Flame 311

    Melee_LightSaber      = 98,//lightsaber 321
    Melee_Sickle          = 99,//reaper 501
    Special_Hawkeye1      = 100,//hawkeye 511
    Special_Hawkeye2      = 101,//seer 512
    Sight_Glass           = 102,//垂直4向镜子

    Arrow_Forwardd1           = 103, // 前  1
    Arrow_Forwardd2           = 104, // 前  1
    Arrow_Forwardd3           = 105, // 前  1
    Arrow_Forwardd4           = 106, // 前  1
    Arrow_Forwardd5           = 107, // 前  1

    Arrow_Backward1           = 108, // 后  2
    Arrow_Backward2           = 109, // 后  2
    Arrow_Backward3           = 110, // 后  2
    Arrow_Backward4           = 111, // 后  2
    Arrow_Backward5           = 112, // 后  2

    Arrow_Up1                 = 113, // 上  6
    Arrow_Up2                 = 114, // 上  6
    Arrow_Continue1           = 115, // 连发 双方向  3
    Arrow_Continue2           = 116, // 连发 双方向  3
    Arrow_Continue3           = 117, // 连发 双方向  3

    Get_Shield1               = 118, // 获得一个护盾 棉被 33
    Get_Bodyguard1            = 119, // 获得两个护卫 香蕉皮2 34
    Ability_CoinAdd           = 120, //投资眼光
    Ability_Armor             = 121, //防护盔甲
    Ability_Health            = 122, //健康生活
    Get_Nail                  = 123, //临时专家
    Special_RandomAgain1      = 124, //打乱+2
    Special_RandomAgain2      = 125, //打乱+3
    Special_RandomAgain3      = 126, //打乱+4
    Special_RandomAgain4      = 127, //打乱+5
    Special_RandomAgain5      = 128, //打乱+6
    Ability_Crazy             = 129, //疯狂
    Ability_AllUp             = 130, //叠加
    Change_BigLascon          = 131, //光剑炮
    Get_Bodyguard33           = 132, //棒棒糖
    Special_NailShoes         = 133, //鞋钉
    Special_Challenge         = 134, //挑战
    Ability_AddDistance33     = 135, //射程+45
    Special_Continue3         = 136, //三方连发
    Arrow_Forward45_2         = 137, //前+4-5方向
    Change_Electric           = 138, //雷电

    /// <summary>
    /// Arena-only skills use separate ranges starting at 501 and 601.
    /// </summary>
    ArenaLow_BigArrow           = 501, //更换大弓矢箭
    ArenaLow_Garment            = 502, //防护衣1满50%血
    ArenaLow_Garment1           = 503, //防护衣2 2秒无敌
    ArenaLow_Medicine           = 504, //回复药30s回复50%满血

    ArenaHeigh_LevelUpHPMax     = 601, //超高升级回满血
    ArenaHeigh_MagicMushroom    = 602, //魔法菇小攻击速度沙漏
    ArenaHeigh_SmallMushroom    = 603, //毒菇小攻击减少移动速度

    /// <summary>
    /// Takes the value after the last member, 604.
    /// </summary>
    Type_Over                                                                 
};
public enum ETrackState
{
    None,
    Yes,
    No
}



public enum EntityType  
{
    E_Entity_Hero = 0,      // 英雄base
    E_Entity_Food = 1,      // 泡泡
    E_Entity_Spike = 2,     // 地刺
} 


public  enum ErrorNetType
{

    /// <summary>
    /// Error codes start at 101.
    /// </summary>
    eError_Register_Fail = 101,     // (注册失败，服务器超时 )
    eError_Register_1= 102,         //（账号被禁止）
    eError_Pair_Fail= 103,          // （匹配发生错误）
    eError_Pair_1= 104,             // (匹配达到最大次数 停止匹配 ，弹出消息框)
    eError_rank= 105,               // (名次大于10 显示 圈外)
    eError_create_Team_Fail= 106,   // （创建队伍失败）
    eError_kickoff_fail= 107,       // （踢出队伍 失败）
    eError_dissolve_fail= 108,      // （解散队伍 失败）
    eError_join_team_fail= 109,     // （加入队伍 失败）
    eError_quit_team_fail= 110,     // （退出队伍 失败）
    eError_start_battle_fail= 111,  // （开始战斗失败）
}

public enum EventNameList
{
	eEventNone,
	eEventUpdateScore,
	eEventTest,
	eEventBabyShoot,
	eEventBabyMove,
	eEventCount,
    eEventTipsSkill,
    eEventTipsDefeat,
    eEventUIWarningEnd,
    eEventUIHideLoginView,
    eEventUpdateDelayTime,
    //移动结束
    eEventMoveEnd,
}


public enum GameState        // 游戏状态
{

    /// <summary>
    /// Values start at 1.
    /// </summary>
    E_Game_Node = 1,    // 无状态
    E_Game_In_Start,    // 选择角色状态     
    E_Game_Paring,      // 匹配状态
    E_Game_Reconnecting,// 掉线状态
    E_Game_In_Game,     // 游戏中状态

}

public enum NetState
{
    /// <summary>
    /// Values start at 1.
    /// </summary>
    E_Connent_None = 1,    // 未连接状态
    E_Connent_Success,     // 成功

    E_Connent_Error,       // 出错
    E_Connent_Close,       // 退出
}

public enum CloseType
{
    E_Type_None = 1,
    E_Type_Pause,       // 暂停

    E_Type_Exit_Game,   // 退出游戏
    E_Type_ReCon_Fail,  // 重连失败

}

#region UI层级
public enum PanelOrder
{
	UIFrame				=	100,
	UI_Start			=	101,
	UI_Skill      = 102,
	UIDialog			=	300,
	UIAlert				=	500,
	UITeach				=	700
}
#endregion

public enum TipType
{
    ETip_Skill,
    ETip_Defeat
}

public enum UIType        // 界面类型
{

    /// <summary>
    /// UI_Start is pinned to 1, and later members count up from it.
    /// </summary>
    UI_Null = 0,
    UI_Start = 1,         // 开始界面
    UI_Reconnecting,      // 重连界面
    UI_ChooseSkinPanel,    // 皮肤选择
    UI_SettingPanel,    // 设置界面
    UI_GameOver,        // 游戏结束界面
    UI_Team,            // 组队界面 
    UI_CreateTeam,      // 创建队伍界面 
    UI_TeamEasyTips,      // 简单 提示界面
    UI_TeamSelectTips,      // 选择提示界面
    UI_FreeAd,      // 免广告界面

}
public enum ELanguageType       //语言界面枚举
{ 
    /// <summary>
    /// Starts at 1. eEND follows the last language.
    /// </summary>
    eCN = 1 ,      //简体中文
    eEN,      //英文
    eBaXi,  //葡萄牙语
    eES,     //西班牙
    eRU,    //俄语
    eCN_TR,    //繁体
    eEND
}
public interface SocketListener {
    /**
         * 当有Socket连接成功
         */
    void onSocketOpend(string taskLoopName, int reconnectCount);

    void onSocketClosedBySelf(string taskLoopName);

    void onSocketClosedByTimeout(string taskLoopName);

    void onSocketClosedByElse(string taskLoopName, string reason);

    void onSocketConnectError(string taskLoopName);

    void onSocketOverstockRise(string taskLoopName);

    void onSocketOverstockDrop(string taskLoopName);

    /**
     * 
     * @param taskLoopName
     * @param reason
     * @param reconnectCount
     *            false没有你的事了，就关闭吧
     */
    bool preSocketTryReconnect(string taskLoopName, string reason, int reconnectCount);

    void onSocketRecieveData(string taskLoopName, byte[] content, int contentLen);
}
