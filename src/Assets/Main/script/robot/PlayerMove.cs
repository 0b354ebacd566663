/*
 * Applies server snapshots to the local player's hero. check caches HPController, SkillController
 * and PlayerEvent from this object and must precede the other calls. init sets skills, HP, level
 * and experience, buffs, babies and effects from one snapshot. onPlayerUpdate repeats these for
 * later snapshots, except skills, and then sets current HP.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 单位移动
/// </summary>
public class PlayerMove : MonoBehaviour
{
    private HPController _playerHpController;
    private SkillController _playerSkillCtrl;

    public PlayerEvent _playerEvent;            //动态挂载 检查目标

    public int _playerLevel;

    public List<int> _playSkillList;

    public void check()
    {
        checkTarget();
    }

    void Start()
    {

    }

    void Update()
    {
       
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="hero"></param>
    public void init(SocketHeroData hero)
    {
        _playerSkillCtrl.checkNewSkill(hero.newSkilLDic);
        _playerEvent.initHP(hero.hp, hero.hpMax);
        Singleton<LevelManager>.Instance.updateExp(hero.level, hero.exp);
        _playerLevel = hero.level;
        updateBuffs(hero.buffs);
        updateBabys(hero.babys);
        _playerEvent.updateNailAndBubble();
        _playerEvent.updateWudi(hero.eTime);
    }
    
    //是否显示升级界面
    public bool getIsShowSlotMachine()
    {
        // True while the level exceeds the number of learned skills. For example, level 5 with 3
        // learned skills returns true.
        return  _playerLevel > _playerSkillCtrl.m_learnSkillList.Count;
    }

    /// <summary>
    /// 刷新主角数据
    /// </summary>
    /// <param name="enemyMoveData"></param>
    public void onPlayerUpdate(SocketHeroData enemyMoveData)
    {
        Singleton<LevelManager>.Instance.updateExp(enemyMoveData.level, enemyMoveData.exp);
        _playerLevel = enemyMoveData.level;
        updateBuffs(enemyMoveData.buffs);
        updateBabys(enemyMoveData.babys);
        _playerEvent.updateNailAndBubble();
        _playerEvent.updateWudi(enemyMoveData.eTime);
        // HP is written last, after level, buffs, babies and effects.
        _playerHpController.setHP(enemyMoveData.hp);
    }

    //刷新Buff
    public void updateBuffs(List<Buff> buffs)
    {
        if (buffs == null || buffs.Count <= 0)
        {
            return;
        }
        for (int i = 0, j = buffs.Count; i < j; i++)
        {
            var buff = buffs[i];
            var skillType = (ESkillType)buff.skillId;
            // Bodyguard types grant shurikens, shield types grant a shield, both lasting
            // buff.time, and any other skill id is ignored.
            switch (skillType)
            {
                case ESkillType.Get_Bodyguard:
                case ESkillType.Get_Bodyguard1:
                case ESkillType.Get_Bodyguard33:
                    _playerEvent.getShuriken(buff.time);
                    break;
                case ESkillType.Get_Shield:
                case ESkillType.Get_Shield1:
                    _playerEvent.getShield(buff.time);
                    break;
            }
        }
    }

    /// <summary>
    /// 刷新Baby
    /// </summary>
    /// <param name="babys"></param>
    public void updateBabys(List<Baby> babys)
    {
        if (babys == null || babys.Count <= 0)
        {
            return;
        }

        for (int i = 0, j = babys.Count; i < j; i++)
        {
            var baby = babys[i];
            // Only checkBaby runs here. Position and attack updates, as EnemyMove sends them, are
            // not applied to the local hero's babies.
            Singleton<BabyManager>.Instance.checkBaby(baby.entityId, baby.skillId, baby.topEntityId, baby.point.x, baby.point.y);
        }
    }

    //获取玩家血量
    public float getPlayerMaxHP()
    {
        return _playerHpController.getMaxHP();
    }

    //角色是否在移动
    public bool getIsMoving()
    {
        return _playerEvent.isMoving;
    }

    //检查目标
    private void checkTarget()
    {
        _playerHpController = GetComponent<HPController>();
        _playerSkillCtrl   = GetComponent<SkillController>();
        _playerEvent = GetComponent<PlayerEvent>();
    }

    public void playDead()
    {
        _playerEvent.playFellGround();
    }
}
