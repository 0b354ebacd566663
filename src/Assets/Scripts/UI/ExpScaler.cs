/*
 * Scales the object by the smaller of the width and height ratios to a 1136×640 screen, then
 * places it 18 scaled units plus 5 below the top. For example, 2272×1280 gives a scale of 2.
 */
using UnityEngine;

public class ExpScaler : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        float width = Screen.width;
        float height = Screen.height;
        float scX = width / 1136;
        float scY = height / 640;
        float sc = Mathf.Min(scX, scY);
        transform.localScale = new Vector3(sc,sc, transform.localScale.z);
            transform.localPosition = new Vector3(0, height / 2 - 18 * sc-5, transform.localPosition.z);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
