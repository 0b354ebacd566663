/*
 * On start, attaches a pooled shadow at a fixed 5 by 5 local scale under the obstacle, lowered by
 * an amount that depends on whether the obstacle is wider than tall.
 */
using UnityEngine;

//--在窗户阴影下的障碍物添加阴影
public class ObstacleAdderWidth : MonoBehaviour
{
    float scaleX;
    float scaleY;
    // Use this for initialization
    void Start()
    {
        scaleX = transform.localScale.x;
        scaleY = transform.localScale.y;
        GameObject obj = Singleton<ObjectPool>.Instance.GetObjectByName("prefab/Obstacle/yinying");
        obj.transform.parent = transform;
        obj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        obj.transform.localScale = new Vector3(5, 5, 1);

        if (scaleX > scaleY)
        {
            obj.transform.localPosition = new Vector3(0, -0.7f, 0f);
        }
        else
        {
            // The offset is divided by scaleY / 3, so its world size stays at 0.21 units; scaleY 6
            // gives a local offset of -0.035.
            float offsetY = -0.07f;
            float scaleRatio = scaleY / 3;
            offsetY /= scaleRatio;
            obj.transform.localScale = new Vector3(5, 5, 1);
            obj.transform.localPosition = new Vector3(0, offsetY, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
