/*
 * One shared event bus: handlers are kept per EventNameList value in the order they were added,
 * and InvokeEvent passes each one the same data object.
 */
using System;
using System.Collections.Generic;

//全局事件派发
public class EventDispatcher
{
    public static EventDispatcher instance = new EventDispatcher();

    private Dictionary<EventNameList, List<Action<object>>> m_listeners = new Dictionary<EventNameList, List<Action<object>>>();

    public void AddEventListener(EventNameList name, Action<object> handler)
    {
        if (!m_listeners.ContainsKey(name))
        {
            m_listeners[name] = new List<Action<object>>();
        }
        // Delegates count as equal when they have the same method and target, so the same handler
        // added twice runs once. RemoveEventListener also needs an equal delegate.
        if (!m_listeners[name].Contains(handler))
        {
            m_listeners[name].Add(handler);
        }
    }

    public void RemoveEventListener(EventNameList name, Action<object> handler)
    {
        if (m_listeners.ContainsKey(name))
        {
            // Removing leaves an empty list behind; removing an unknown handler does nothing.
            m_listeners[name].Remove(handler);
        }
    }

    public void InvokeEvent(EventNameList name, object data = null)
    {
        if (!m_listeners.ContainsKey(name))
        {
            return;
        }
        // The copy lets a handler add or remove listeners during dispatch without breaking the
        // loop. A handler removed partway through still gets this call, and an exception stops the
        // rest.
        foreach (Action<object> handler in m_listeners[name].ToArray())
        {
            handler(data);
        }
    }
}
