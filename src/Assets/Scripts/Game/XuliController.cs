/*
 * Fills the slider from 0 to 1 over the given time and then calls the callback once. A time of
 * zero or less fills it at once.
 */
using System;
using UnityEngine;

//蓄力条：蓄满后回调
public class XuliController : MonoBehaviour
{
    public UISlider slider;
    private Action m_callBack;
    private float m_time;
    private float m_startTime;

    public void setCallBackAndTime(Action callBack, float time)
    {
        m_callBack = callBack;
        m_time = time;
        m_startTime = Time.time;
        if (slider) slider.value = 0;
    }

    void Update()
    {
        if (m_callBack == null)
        {
            return;
        }
        float percent = m_time > 0 ? (Time.time - m_startTime) / m_time : 1f;
        if (slider) slider.value = percent;
        if (percent >= 1f)
        {
            // The callback is cleared before it runs, so a callback that starts a new charge is
            // not wiped.
            Action callBack = m_callBack;
            m_callBack = null;
            callBack();
        }
    }
}
