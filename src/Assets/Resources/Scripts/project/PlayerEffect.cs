/*
 * Spawns pooled effect objects under a unit's effect mask for HP pickups, experience pickups, hits
 * and vampire healing, with sounds for the two pickups. The level-up effect is a single object
 * created once, kept across scene loads and replayed by toggling it off and on. Only the player
 * unit gets it, together with a camera shake.
 */
using UnityEngine;

public class PlayerEffect : Singleton<PlayerEffect>
{
    GameObject levelupObj;

    bool islevelupInit;

    public void EffectInit()
    {
        // Fetched from the pool and hidden until LevelUp places it.
        levelupObj = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/shengji");
        levelupObj.SetActive(false);
        // Kept across scene loads so later level-ups reuse the same object.
        DontDestroyOnLoad(levelupObj);
    }

    /// <summary>
    /// 吃到血
    /// </summary>
    /// <param name="player"></param>
    public void EatHP(Transform player)
    {
        if (player == null)
        {
            return;
        }

		Singleton<AudioManager>.Instance.playSound("hp",player,0.5f);

        //第一个层级这特效
        Transform tempMask = player.GetComponent<PlayerEvent>().m_bodyctrl.EffectMask.transform;

        // Each pickup gets a new pooled effect, reset to the mask's origin with no rotation and
        // unit scale.
        GameObject tempObj = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/jiaxue");
        tempObj.transform.parent = tempMask;
        tempObj.transform.localPosition = new Vector3(0, 0, 0);
        tempObj.transform.localRotation = Quaternion.identity;
        tempObj.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 吃到经验
    /// </summary>
    /// <param name="player"></param>
    public void EatExp(Transform player)
    {
        if (player == null)
        {
            return;
        }
		Singleton<AudioManager>.Instance.playSound("exp", player, 0.5f);

        Transform tempMask =player.GetComponent<PlayerEvent>().m_bodyctrl.EffectMask.transform;

        GameObject tempObj = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/jingyan");
        tempObj.transform.parent = tempMask;
        tempObj.transform.localPosition = new Vector3(0, 0, 0);
        tempObj.transform.localRotation = Quaternion.identity;
        tempObj.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 升级
    /// </summary>
    /// <param name="player"></param>
    public void LevelUp(Transform player)
    {
        if (player == null)
        {
            return;
        }

        if(player.GetComponent<PlayerEvent>().playerType != EPlayerType.Player){
            return;
        }

        Singleton<GameValues>.Instance.cameraShakeAni.Play("CamShake");

        // After the first call the object exists, so toggling it restarts the effect where it was
        // first parented, without reparenting it to this player's mask.
        if (levelupObj != null)
        {
            levelupObj.SetActive(false);
            levelupObj.SetActive(true);
            return;
        }

        // On the first level-up the effect is created, then attached to this player's mask.
        EffectInit();
        
        Transform tempMask =player.GetComponent<PlayerEvent>().m_bodyctrl.EffectMask.transform;
        

        levelupObj.transform.parent = tempMask;
        levelupObj.transform.localPosition = new Vector3(0, 0, 0);
        levelupObj.transform.localRotation = Quaternion.identity;
        levelupObj.transform.localScale = Vector3.one;
        levelupObj.SetActive(true);
    }


    /// <summary>
    /// 受击
    /// </summary>
    /// <param name="player"></param>
    public void Hitted(Transform player)
    {
        if (player == null)
        {
            return;
        }
        //第一个层级这特效
        Transform tempMask =player.GetComponent<PlayerEvent>().m_bodyctrl.EffectMask.transform;


        GameObject tempObj = Singleton<ObjectPool>.Instance.GetObjectByName("Effect/shouji");
        tempObj.transform.parent = tempMask;
        tempObj.transform.localPosition = new Vector3(0, 0, 0);
        tempObj.transform.localRotation = Quaternion.identity;
        tempObj.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 吸血
    /// </summary>
    /// <param name="player"></param>
    public void Vampire(Transform player)
    {
        // Vampire healing uses the same sound and effect as an HP pickup.
        EatHP(player);
    }
}
