/*
 * Keeps the registry of companion babies for every player in a networked match. checkBaby spawns a
 * pooled baby for an owner, attaches the behaviour that matches its skill type, and registers it
 * under an id built from the two ids. updateBaby forwards network position and shot data to a
 * registered baby, removeBaby forgets one, and getMyBabiesJsonData packs the local player's
 * babies. m_BabyBaseList holds every registered baby, and m_MyBabyList holds only those owned by
 * the local player.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class BabyManager : Singleton<BabyManager> {
    public GameObject BabyObjects;
    public Dictionary<string, BabyBase> m_BabyBaseList = new Dictionary<string, BabyBase>();
    public Dictionary<string, BabyBase> m_MyBabyList = new Dictionary<string, BabyBase>();
    /// <summary>
    /// checkBaby appends ids here in creation order.
    /// </summary>
    public List<string> m_babyId = new List<string>();
    JsonData m_MyBabies = new JsonData();

    public void checkBaby(long id, int type, long entityId, float x, float z) {
        // Type 0 means no baby, and an id that is already registered is not spawned twice.
        if (type == 0) {
            return;
        }
        string babyId = Utils.getBabyId(id, entityId);

        if (m_BabyBaseList.ContainsKey(babyId)) {
            return;
        }

        bool localPlayer = Singleton<TempNetData>.Instance.entityId == entityId;
        ESkillType t = (ESkillType)type;
        GameObject player;
        if (!localPlayer) {
            player = Singleton<EnemyManager>.Instance.getEnemyByEntityId(entityId);
        } else {
            player = Singleton<GameValues>.Instance.player.gameObject;
        }
        // An owner that is not present yet is skipped before anything is taken from the pool, so a
        // later call can retry.
        if (!player) {
            return;
        }
        Transform parent = player.transform;
        GameObject baby = Singleton<ObjectPool>.Instance.GetObjectByName("Baby/" + t.ToString());
        baby.transform.parent = Singleton<GameValues>.Instance.BabyObjects.transform;

        // Only an x or z above half the map size is replaced by the owner's coordinate; e.g. with
        // mapSize 20, an x of 12 becomes the owner's x.
        if (x > Singleton<MapRandomer>.Instance.mapSize / 2f) {
            x = player.transform.position.x;
        }

        if (z > Singleton<MapRandomer>.Instance.mapSize / 2f) {
            z = player.transform.position.z;
        }

        baby.transform.position = new Vector3(x, 1, z);
        baby.transform.localRotation = Quaternion.identity;
        baby.name = babyId;

        switch (t) {
            case ESkillType.Pet_DirectionSameBaby:
                baby.AddComponent<BabyDirectionSame>().setPlayer(parent);
                break;
            case ESkillType.Pet_BoomerangBaby:
                // The boomerang baby is parented to its owner instead of to BabyObjects, so it
                // moves with the owner's transform.
                baby.transform.parent = parent;
                baby.AddComponent<BabyBoomerang>().setPlayer(parent);
                break;
            case ESkillType.Pet_TrackBaby:
                baby.AddComponent<BabyTrack>().setPlayer(parent);
                break;
            case ESkillType.Pet_ObliqueBaby:
                baby.AddComponent<BabyOblique>().setPlayer(parent);
                break;
            case ESkillType.Pet_Shuriken:
                baby.AddComponent<BabyShuriken>().setPlayer(parent);
                break;
            case ESkillType.Pet_LaserCannonBaby:
                baby.AddComponent<BabyLaserCannon>().setPlayer(parent);
                break;
            case ESkillType.Pet_SickleBaby:
                baby.AddComponent<BabySickle>().setPlayer(parent);
                break;
            case ESkillType.Pet_BombCircle:
                baby.AddComponent<BabyBombCircle>().setPlayer(parent);
                break;
            default:
                break;
        }
        // Registration happens after the component is added, so lookups see the configured
        // behaviour.
        BabyBase babyBase = baby.GetComponent<BabyBase>();
        babyBase.babyid = babyId;
        babyBase.entityId = id;
        m_BabyBaseList.Add(babyId, babyBase);
        m_babyId.Add(babyId);
        if (localPlayer) {
            m_MyBabyList.Add(babyId, babyBase);
        }
        player.GetComponent<PlayerEvent>().OnNetBaby(baby);
    }

    public void updateBaby(string id, float x, float z, float vx, float vz, long shootTime, float shootAngle) {
        if (!m_BabyBaseList.ContainsKey(id)) {
            return;
        }
        // Unity's null check skips destroyed components, and inactive babies ignore updates; the
        // position is applied before the shot.
        if (m_BabyBaseList[id] && m_BabyBaseList[id].gameObject.activeSelf) {
            m_BabyBaseList[id].OnNetMove(x, z, vx, vz);
            m_BabyBaseList[id].OnNetShoot(shootTime, shootAngle);
        }
    }

    public void removeBaby(string id) {
        // This only forgets the baby; the game object is neither destroyed nor returned to the
        // pool here.
        if (m_BabyBaseList.ContainsKey(id)) {
            m_BabyBaseList.Remove(id);
            m_MyBabyList.Remove(id);
        }
    }

    public JsonData getMyBabiesJsonData() {
        // Returns null when there are no local babies; otherwise it refills one shared JsonData,
        // so the next call overwrites an earlier result.
        if (m_MyBabyList.Count == 0) {
            return null;
        }
        m_MyBabies.Clear();
        foreach (var item in m_MyBabyList) {
            m_MyBabies.Add(item.Value.getJsonData());
        }
        return m_MyBabies;
    }

    public void clear() {
        m_BabyBaseList.Clear();
        m_MyBabyList.Clear();
    }
    
}
