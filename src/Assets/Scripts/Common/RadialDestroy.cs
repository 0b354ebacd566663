/*
 * Destroys its object destroyTime seconds after Start.
 */
using UnityEngine;

//地刺、钉子等：一定时间后销毁
public class RadialDestroy : MonoBehaviour
{
    public float destroyTime = 1f;
    public ESkillType type;

    void Start()
    {
        Destroy(gameObject, destroyTime);
    }
}
