/*
 * Runs a companion that trails its owner and fires single shots the way the owner faces. Start
 * loads its settings from the Pet_DirectionSameBaby skill entry. FixedUpdate steers it toward a
 * jittered point beside the owner with a ramping speed, and once auto-shooting is on it calls
 * shoot every step, which enforces the cooldown. Online, only the owner's client simulates it, and
 * other clients move and fire their copies through OnNetMove and OnNetShoot.
 */
using UnityEngine;
using LitJson;

public class BabyDirectionSame : BabyBase {
    /// <summary>
    /// Filled in Start from value1 to value4; createArrow copies distance, hitspeed and hit onto
    /// each arrow.
    /// </summary>
    float distance;
    float hitspeed;
    float hit;
    float scale;
    Transform m_tran;

    void Start() {
        distance = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_DirectionSameBaby].value1;
        hitspeed = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_DirectionSameBaby].value2;
        hit = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_DirectionSameBaby].value3;
        scale = Singleton<SkillManager>.Instance.m_SkillList[(int)ESkillType.Pet_DirectionSameBaby].value4;
    }

    void OnDestroy() {

    }
    float m_min = 1;
    float m_max = 2;

    /// <summary>
    /// Speed grows by speeda each physics step while chasing and is capped at speedmax, so from 1
    /// it reaches 5 after 40 steps; arriving resets it to 0.
    /// </summary>
    float speed = 1;
    float speeda = 0.1f;
    float speedmax = 5;
    public override void OnShoot() {
        if (!m_isPlayer && Singleton<GameValues>.Instance.OnNet) {
            return;
        }

        // In auto or fire-melee mode no shot is fired here; FixedUpdate calls shoot every step
        // once autoShooter is set.
        if (m_arrowEvent.autoType != ESkillType.None || m_arrowEvent.meleeType == ESkillType.Melee_Fire) {
            autoShooter = true;
            return;
        }
        shoot();

        if (Singleton<GameValues>.Instance.OnNet) {
            m_angle = parentPlayer.Find("pp").eulerAngles.y;
            m_angleX = Mathf.Cos(m_angle * Mathf.PI / 180);
            m_angleY = Mathf.Sin(m_angle * Mathf.PI / 180);
            m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
        }
    }
    void shoot() {
        // Fires only after shootUpdateTime seconds, along the yaw of the owner's "pp" child; cos
        // and sin give the unit direction, e.g. 90 degrees gives (0, 1).
        if (Time.time - shootCurrentTime > shootUpdateTime) {
            m_angle = parentPlayer.Find("pp").eulerAngles.y;
            m_angleX = Mathf.Cos(m_angle * Mathf.PI / 180);
            m_angleY = Mathf.Sin(m_angle * Mathf.PI / 180);
            createArrow(m_angle);
            changeSprite(m_angle - 90);
            // Resetting rotateCurrentTime stops FixedUpdate from turning the sprite toward the
            // movement for rotateUpdateTime seconds.
            rotateCurrentTime = Time.time;
            shootCurrentTime = Time.time;
            if (Singleton<GameValues>.Instance.OnNet) {
                    m_shootTime = NetUtil.GetTimeStamp() - Singleton<TempNetData>.Instance.enterRoomTime + Singleton<TempNetData>.Instance.herosList.enterRoomTime;
            }
        }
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

        if (!autoShooter) {
            if (m_arrowEvent.autoType != ESkillType.None || m_arrowEvent.meleeType == ESkillType.Melee_Fire) {
                autoShooter = true;
            }
        }
        
        // Vector from the baby to a point offset (+0.5, -0.5) from the owner, plus up to ±0.5
        // jitter per axis.
        float tx = parentPlayer.position.x - transform.position.x + 0.5f + randomx;
        float tz = parentPlayer.position.z - transform.position.z - 0.5f + randomz;

        // The direction is only used when the length exceeds 1, so a zero length never moves the
        // baby.
        float tvlen = Mathf.Sqrt(tx * tx + tz * tz);
        float vx = tx / tvlen;
        float vz = tz / tvlen;
        if (tvlen > 1) {
            // Jitter is drawn once per chase, and 0 means not yet drawn.
            if (randomx == 0) {
                randomx = Random.Range(-0.5f, 0.5f);
            }

            if (randomz == 0) {
                randomz = Random.Range(-0.5f, 0.5f);

                
            }

            // At speed 5 and a 0.02 s fixed step this moves the baby 0.1 units.
            transform.position = new Vector3(transform.position.x + vx * speed * Time.deltaTime, transform.position.y, transform.position.z + vz * speed * Time.deltaTime);

            if (Time.time - rotateCurrentTime > rotateUpdateTime) {
                float angle = 540 - Utils.getAngle(tx, tz);

                changeSprite(angle);
            }
            speed += speeda;
            if (speed > speedmax) {
                speed = speedmax;
            }
        } else {
            // Within 1 unit the baby stops and clears the jitter, so the next chase draws a new
            // offset.
            speed = 0;
            randomx = 0;
            randomz = 0;
        }


        if (autoShooter) {
            shoot();
        }

        updateJsonData();
    }
    /// <summary>
    /// The pooled arrow gets its force, distance, hit, owner and heading before setState(Move)
    /// starts it.
    /// </summary>
    void createArrow(float angle) {
        string path = Utils.getArrowPath(ESkillType.TYPE_END);
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName(path);
        
        obj.GetComponent<ArrowController>().setForce(hitspeed);
        obj.GetComponent<ArrowController>().distance = distance;
        obj.GetComponent<ArrowController>().hit = hit;
        obj.GetComponent<ArrowController>().setPlayer(parentPlayer, true);
        obj.transform.parent = Singleton<GameValues>.Instance.ArrowObjects.transform;
        obj.transform.position = transform.position;
        obj.name = "baby";
        obj.transform.localRotation = Quaternion.Euler(90, angle + 90, 0);
        obj.GetComponent<ArrowController>().setArrowType(ESkillType.TYPE_END);
        obj.GetComponent<ArrowController>().setArrowImageType(ESkillType.TYPE_END);
        obj.GetComponent<ArrowController>().setTrajectory(ESkillType.TYPE_END);
        obj.GetComponent<ArrowController>().setState(EArrowControl.Move);
    }
    void modifyPosition() {
        
        // Clamps x and z to [-2, 2] separately, e.g. (3.1, y, -0.4) becomes (2, y, -0.4).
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

    /// <summary>
    /// Remote copies snap to the reported x and z, keep their own height and face the reported
    /// velocity.
    /// </summary>
    public override void OnNetMove(float x, float z, float vx, float vy) {
        transform.position = new Vector3(x, transform.position.y, z);

        float angle = Utils.getAngle(vx, vy);

        changeSprite(angle);
    }

    public override void OnNetShoot(long shootTime, float shootAngle) {
        // A stamp equal to the last one handled is skipped, so repeated updates of one shot fire
        // it once.
        if (m_shootTime == shootTime) {
            return;
        }

        m_shootTime = shootTime;

        createArrow(shootAngle);
    }
   
}
