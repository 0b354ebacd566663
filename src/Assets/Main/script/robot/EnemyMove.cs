/*
 * Applies network snapshots to another player's hero. check must run first: it caches the
 * SkillController, ArrowEvent, HPController and PlayerEvent on this object and the Animator on the
 * child named pp. onNetUpdate then moves the hero and, only while hp is above zero, replays
 * attacks, new skills, name, maximum HP, buffs, babies, effects and level. Current HP is written
 * on every update that reaches past the PlayerEvent check.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单位移动
/// </summary>
public class EnemyMove : MonoBehaviour
{
    public long entityId;

    public double lastSkillTime = 0;

    public Vector3 lastPos;     //上一帧位置

    private SkillController skillController;
    private ArrowEvent arrowEvent;
    private HPController hpController;
    private EDirectionState direction = EDirectionState.Up;
    private Animator animator;
	public PlayerEvent playerEvent;       //动态挂载 检查目标

    /// <summary>
    /// Y stays at 1, and the snapshot's y is written into world z.
    /// </summary>
    private Vector3 tempVec = new Vector3(0, 1, 0);

    public void check()
    {
        onCheckTarget();
        lastPos = transform.position;
        animator = transform.Find("pp").GetComponent<Animator>();
    }	

    void Start()
    {
        
    }

    void Update()
    {
       
    }

    public void init(SocketHeroData hero)
    {
        // Needs hpController, so check must have run.
        hpController.setMaxHP(hero.hpMax);
    }

    public void onNetUpdate(SocketHeroData moveData)
    {
        tempVec.x = moveData.point.x;
        tempVec.z = moveData.point.y;
        transform.position = tempVec;
        // Without a PlayerEvent only the position is applied, and HP is not set either.
        if (playerEvent == null)
            return;
        if (moveData.hp > 0)                    //活着
        {
            playerEvent.setIsMoving(moveData.moving == 1 ? true : false);
            if (moveData.skill != null)
            {
                arrowEvent.changeArrowAngle(moveData.skill.moveX, moveData.skill.moveY);
            }
            // skillTime works as an attack stamp, so an attack plays only when the stamp is
            // nonzero and new. Example: stamps 0, 500, 500, 620 give attacks at 500 and 620.
            if (moveData.skill != null && moveData.skill.skillTime != 0 && lastSkillTime != moveData.skill.skillTime)
            {
                arrowEvent.onNetAttack();
                lastSkillTime = moveData.skill.skillTime;
            }
           
            onCheckSkill(moveData.newSkilLDic);        //检查技能
			playerEvent.setName(moveData.nickName);
            hpController.setMaxHP(moveData.hpMax);
            hpController.UpdateHP();
            updateBuffs(moveData.buffs);
            updateBabys(moveData.babys);
            playerEvent.updateNailAndBubble();
            playerEvent.updateWudi(moveData.eTime);
            skillController.updateLevel(moveData.level);                //更新等级光效
        }
        // Outside the alive branch, so a dead hero still receives its HP value.
        hpController.setHP(moveData.hp);
    }

    /// <summary>
    /// 检查新技能
    /// </summary>
    /// <param name="skillDic"></param>
    public void onCheckSkill(Dictionary<int, List<int>> skillDic)
    {
        // Null or empty dictionaries are skipped.
        if (skillDic != null && skillDic.Count > 0)
        {
            skillController.checkNewSkill(skillDic);
        }
    }

    /// <summary>
    /// 检查目标
    /// </summary>
    public void onCheckTarget()
    {
        skillController = transform.GetComponent<SkillController>();
        arrowEvent = transform.GetComponent<ArrowEvent>();
        hpController = transform.GetComponent<HPController>();
		   playerEvent = transform.GetComponent<PlayerEvent>();
    }

    //刷新Buff
    public void updateBuffs(List<Buff> buffs)
    {
        if (buffs != null && buffs.Count > 0)
        {
            for (int i = 0, j = buffs.Count; i < j; i++)
            {
                var buff = buffs[i];
                // The buff's skill id is read as an ESkillType. Bodyguard types grant shurikens,
                // shield types grant a shield, both for buff.time, and any other type is ignored.
                var skillType = (ESkillType)buff.skillId;

                switch (skillType)
                {
                    case ESkillType.Get_Bodyguard:
                    case ESkillType.Get_Bodyguard1:
                    case ESkillType.Get_Bodyguard33:
                        playerEvent.getShuriken(buff.time);
                        break;
                    case ESkillType.Get_Shield:
                    case ESkillType.Get_Shield1:
                        playerEvent.getShield(buff.time);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 刷新Baby
    /// </summary>
    /// <param name="babys"></param>
    public void updateBabys(List<Baby> babys)
    {
        if (babys != null && babys.Count > 0)
        {
            for (int i = 0, j = babys.Count; i < j; i++)
            {
                var baby = babys[i];
                Singleton<BabyManager>.Instance.checkBaby(baby.entityId, baby.skillId, baby.topEntityId, baby.point.x, baby.point.y);
                // After checkBaby, the baby's position, velocity and attack are applied by the id
                // built from its own entity id and its owner's id.
                Singleton<BabyManager>.Instance.updateBaby(Utils.getBabyId(baby.entityId, baby.topEntityId), baby.point.x, baby.point.y, baby.point.vx, baby.point.vy, baby.atk.atkTime, baby.atk.angle);//更新
            }
        }
    }
}
