/*
 * Runs a companion that trails its owner and, on its own timer, throws a shuriken at the nearest
 * other object in the AI manager's list. Start loads the cooldown, distance, hit and scale from
 * the Pet_Shuriken skill entry. OnShoot is empty, so the owner's own shots never trigger it.
 * FixedUpdate moves the baby with a ramping speed, and every shootUpdateTime seconds it asks
 * findTarget for a target, aims, fires and records the shot for network sync. findTarget reuses
 * its result for findTargetTime seconds, and remote copies are driven by OnNetMove and OnNetShoot.
 */
using UnityEngine;
using System.Collections.Generic;

public class BabyShuriken : BabyBase {
    float distance;
    float hit;
    float scale;

    void Start() {
        // value1 overrides the inherited shootUpdateTime, so this skill sets its own firing
        // interval.
        shootUpdateTime = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_Shuriken].value1;
        distance = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_Shuriken].value2;
        hit = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_Shuriken].value3;
        scale = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_Shuriken].value4;
    }

    void OnDestroy() {

    }

    float m_max = 2;
    /// <summary>
    /// Chase speed ramps by speeda per step up to speedmax and resets to 0 on arrival.
    /// </summary>
    float speed = 1;
    float speeda = 0.1f;
    float speedmax = 5;

    public override void OnShoot() {
        
    }
    
    public override void OnMove() {

    }

    void FixedUpdate() {

        if (!parentPlayer) {
            Destroy(gameObject);
            return;
        }
        if (!m_isPlayer && Singleton<GameValues>.Instance.OnNet) {
            return;
        }
        // Target point is the owner offset by +0.5 in x only, plus up to ±0.5 jitter per axis.
        float tx = parentPlayer.position.x - transform.position.x + 0.5f + randomx;
        float tz = parentPlayer.position.z - transform.position.z + randomz;
        float tvlen = Mathf.Sqrt(tx * tx + tz * tz);
        float vx = tx / tvlen;
        float vz = tz / tvlen;
        // The direction is only used beyond 1 unit, so a zero length never moves the baby.
        if (tvlen > 1) {
            if (randomx == 0) {
                randomx = Random.Range(-0.5f, 0.5f);
            }

            if (randomz == 0) {
                randomz = Random.Range(-0.5f, 0.5f);


            }

            transform.position = new Vector3(transform.position.x + vx * speed * Time.deltaTime, transform.position.y, transform.position.z + vz * speed * Time.deltaTime);

            speed += speeda;
            if (speed > speedmax) {
                speed = speedmax;
            }

            if (Time.time - rotateCurrentTime > rotateUpdateTime) {
                float angle = 540 - Utils.getAngle(tx, tz);

                changeSprite(angle);
            }
        }
        else {
            speed = 0;
            randomx = 0;
            randomz = 0;
        }

        // Timers reset even when no target is found, so after a miss the next try waits a full
        // interval.
        if (Time.time - shootCurrentTime > shootUpdateTime) {
            if (findTarget()) {
                // Aim passes Utils.getAngle of the baby-to-target offset straight to both the
                // arrow and the sprite.
                float angle = Utils.getAngle(target.position.x - transform.position.x, target.position.z - transform.position.z);
                createArrow(angle);
                changeSprite(angle);
                if (Singleton<GameValues>.Instance.OnNet) {
                    m_angle = angle;
                    m_angleX = Mathf.Cos(m_angle * Mathf.PI / 180);
                    m_angleY = Mathf.Sin(m_angle * Mathf.PI / 180);
                    m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
                }
            }
            rotateCurrentTime = Time.time;
            shootCurrentTime = Time.time;
        }

        updateJsonData();
    }
    void createArrow(float angle) {
        string path = Utils.getArrowPath(ESkillType.Change_Shuriken);
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName(path);
        
        obj.GetComponent<ArrowController>().setForce(m_playerEvent.hitSpeed * 0.5f);
        obj.GetComponent<ArrowController>().distance = distance;
        obj.GetComponent<ArrowController>().hit = hit;
        obj.GetComponent<ArrowController>().setPlayer(parentPlayer, true);
        obj.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        obj.transform.localScale = obj.transform.localScale * scale;
        // The shuriken's angle goes into the z Euler component, with x fixed at 90.
        obj.transform.localRotation = Quaternion.Euler(90, 0, angle);
        obj.transform.position = transform.position;
        obj.name = "babyShuriken";
        obj.GetComponent<ArrowController>().setArrowType(ESkillType.TYPE_END);
        // Only the image type is the shuriken's; the arrow type and trajectory use TYPE_END.
        obj.GetComponent<ArrowController>().setArrowImageType(ESkillType.Change_Shuriken);
        obj.GetComponent<ArrowController>().setTrajectory(ESkillType.TYPE_END);
        obj.GetComponent<ArrowController>().setState(EArrowControl.Move);
    }

    bool findTarget() {
        // Within findTargetTime of the last search the previous result is reused; Unity's
        // overloaded comparison makes a destroyed target count as none.
        if (Time.time - findCurrentTime < findTargetTime) {
            return target != null;
        }
        findCurrentTime = Time.time;
        float len = 100;
        // Distances are measured in the XZ plane, with y dropped.
        Vector3 pos1 = new Vector3(transform.position.x, 0, transform.position.z);
        target = null;
        List<GameObject> list = Singleton<AIManager>.Instance.getAllObjs();
        for (int i = 0; i < list.Count; i++) {
            GameObject o = list[i];
            if (!o) {
                continue;
            }
            if (!parentPlayer) {
                continue;
            }
            // Skips the owner and keeps the nearest object closer than both findDistance and the
            // running best, which starts at 100; e.g. objects at 3 and 5 with a findDistance of 4
            // pick the one at 3.
            if (o.transform != parentPlayer) {
                Vector3 pos2 = new Vector3(o.transform.position.x, 0, o.transform.position.z);
                float l = Vector3.Distance(pos1, pos2);
                if (len > l && l < findDistance) {
                    len = l;
                    target = o.transform;
                }
            }
        }
        return target != null;
    }
    void modifyPosition() {
        
        // Keeps x and z within [-2, 2], e.g. an x of 2.5 becomes 2.
        if (transform.position.x < -m_max) {
            transform.position = new Vector3(-m_max, transform.position.y, transform.position.z);
        } else if (transform.position.x > m_max) {
            transform.position = new Vector3(m_max, transform.position.y, transform.position.z);
        }

        if (transform.position.z < -m_max) {
            transform.position = new Vector3(transform.position.x, transform.position.y, -m_max);
        } else if (transform.position.z > m_max) {
            transform.position = new Vector3(transform.position.x, transform.position.y, m_max);
        }
    }

    public override void OnNetMove(float x, float z, float vx, float vy) {
        transform.position = new Vector3(x, transform.position.y, z);

        float angle = Utils.getAngle(vx, vy);

        changeSprite(angle);
    }

    public override void OnNetShoot(long shootTime, float shootAngle) {
        // Only an exact repeat of the last stamp is skipped.
        if (m_shootTime == shootTime) {
            return;
        }

        m_shootTime = shootTime;

        createArrow(shootAngle);
    }
}
