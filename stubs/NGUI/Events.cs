// Stand-in for NGUI's events and helpers (EventDelegate, UIEventListener, UIButtonColor, UIButton, UIButtonScale,
// UIToggle, UIInput, UIPlayTween, NGUITools). An NGUI click is the OnClick message sent to the clicked object.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    /// <summary>A method by name on a target, as the inspector wires it.</summary>
    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

    public void Execute()
    {
        if (mCallback != null) { mCallback(); return; }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
        MethodInfo m = mTarget.GetType().GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        if (m == null) { Debug.LogError("EventDelegate: no method " + mMethodName + " on " + mTarget.GetType().Name); return; }
        m.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    bool Same(EventDelegate o)
    {
        return mCallback != null ? Equals(mCallback, o.mCallback) : o.mCallback == null && mTarget == o.mTarget && mMethodName == o.mMethodName;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray()) d.Execute();
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, new EventDelegate(callback)); }
    /// <summary>
    /// A null list throws NullReferenceException here, where NGUI logs a warning and returns null.
    /// </summary>
    public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
    {
        foreach (EventDelegate d in list) if (d.Same(ev)) return d;
        list.Add(ev);
        return ev;
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onClick;

    void OnClick() { if (onClick != null) onClick(gameObject); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }
}

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    protected State mState = State.Normal;
    public virtual State state { get { return mState; } set { mState = value; } }
}

/// <summary>A click runs onClick while the button is enabled; the sprite on the same object shows the state's sprite.</summary>
public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] string mNormalSprite = "";
    public string hoverSprite = "";
    public string pressedSprite = "";
    public string disabledSprite = "";
    [SerializeField] bool mIsEnabled = true;

    public bool isEnabled
    {
        // Depends on the stored flag and the component's enabled state, where NGUI's UIButton asks
        // whether its collider is enabled and its setter switches that collider.
        get { return mIsEnabled && enabled; }
        set { mIsEnabled = value; state = value ? State.Normal : State.Disabled; }
    }

    public string normalSprite
    {
        get { return mNormalSprite; }
        set { mNormalSprite = value; if (mState == State.Normal) Show(value); }
    }

    public override State state
    {
        get { return mState; }
        set
        {
            mState = value;
            Show(value == State.Hover ? hoverSprite : value == State.Pressed ? pressedSprite : value == State.Disabled ? disabledSprite : mNormalSprite);
        }
    }

    void Show(string sprite)
    {
        UISprite s = GetComponent<UISprite>();
        if (s != null && !string.IsNullOrEmpty(sprite)) s.spriteName = sprite;
    }

    void OnClick() { if (isEnabled) EventDelegate.Execute(onClick); }
}

public class UIButtonScale : MonoBehaviour
{
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
}

public class UIToggle : MonoBehaviour
{
    public bool startsActive;
    [SerializeField] bool mValue;
    bool mStarted;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    public bool value
    {
        get { return mStarted ? mValue : startsActive; }
        set { if (!mStarted) startsActive = value; else if (mValue != value) { mValue = value; EventDelegate.Execute(onChange); } }
    }

    void Start() { mStarted = true; mValue = startsActive; }
    void OnClick() { value = !value; }
}

/// <summary>A text field: setting its value runs onChange.</summary>
public class UIInput : MonoBehaviour
{
    [SerializeField] string mValue = "";
    public string defaultText = "";
    public List<EventDelegate> onChange = new List<EventDelegate>();

    public string value
    {
        get { return mValue; }
        set
        {
            value = value ?? "";
            if (mValue == value) return;
            mValue = value;
            EventDelegate.Execute(onChange);
        }
    }
}

/// <summary>
/// Empty, so a click plays nothing here, unlike NGUI's, which starts its tweens on its trigger.
/// </summary>
public class UIPlayTween : MonoBehaviour { }

public static class NGUITools
{
    /// <summary>A copy of the prefab as a child of parent, at the parent's origin.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        go.name = prefab.name;
        // Unlike NGUI's AddChild, the copy does not take the parent's layer.
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
        }
        return go;
    }

    /// <summary>Takes the object out of its parent at once, and destroys it at the end of the frame.</summary>
    public static void Destroy(UnityEngine.Object obj)
    {
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        UnityEngine.Object.Destroy(obj);
    }

    public static void DestroyChildren(Transform t)
    {
        while (t.childCount != 0) Destroy(t.GetChild(0).gameObject);
    }
}
