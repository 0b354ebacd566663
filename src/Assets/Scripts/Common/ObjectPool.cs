/*
 * Despite the name, nothing is reused: each call loads a prefab from Resources and instantiates a
 * fresh copy.
 */
using UnityEngine;

//按 Resources 路径创建物体（用完由调用者销毁）
public class ObjectPool : Singleton<ObjectPool>
{
    public GameObject GetObjectByName(string path)
    {
        GameObject prefab = Resources.Load(path) as GameObject;
        if (prefab == null)
        {
            Debugger.LogError("ObjectPool: no prefab " + path);
            // A missing prefab is logged and null goes back to the caller, who must check it.
            return null;
        }
        GameObject obj = Instantiate(prefab) as GameObject;
        // Copying the prefab name drops Unity's "(Clone)" suffix.
        obj.name = prefab.name;
        return obj;
    }

    //经验、血量食物
    public GameObject GetObjectByType(ESkillType type)
    {
        // HP picks the HP food; every other type, not only Exp, gets the Exp prefab.
        return GetObjectByName(type == ESkillType.HP ? "prefab/Foods/HP" : "prefab/Foods/Exp");
    }
}
