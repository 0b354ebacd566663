/*
 * On start, attaches a pooled shadow under the obstacle, offsets it according to whether the
 * obstacle is wider than tall, and copies the obstacle's tag to every child SpriteRenderer.
 */
using UnityEngine;

//--在窗户阴影下的障碍物添加阴影
public class ObstacleAdder : MonoBehaviour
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
        // A y scale of 2 / scaleY cancels the parent's y scale and keeps the shadow 2 units tall;
        // with scaleY 4 it is 0.5.
        obj.transform.localScale = new Vector3(5, 2.0f / scaleY, 1);

        if (scaleX > scaleY)
        {
            obj.transform.localPosition = new Vector3(0, -0.7f, -0.1f);
        }
        else
        {
            obj.transform.localPosition = new Vector3(0, -0.52f, -0.05f);
        }

        // Runs after the shadow is parented, so any sprites in it receive the tag too.
        SpriteRenderer[] sps = transform.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < sps.Length; i++)
        {
            sps[i].transform.tag = transform.tag;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
