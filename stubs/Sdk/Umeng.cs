// Stand-in for the Umeng analytics SDK (UmengUtils.m_builder): events are logged, nothing is sent.
using UnityEngine;

public static class UmengUtils
{
    public class Builder
    {
        public void SendMessageByID(string eventId, string value = "") { Debug.Log("Umeng " + eventId + " " + value); }
    }

    public static Builder m_builder = new Builder();
}
