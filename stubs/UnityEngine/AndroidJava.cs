// Stand-in for Unity's bridge to Android Java (AndroidJavaObject) and the Java side's UnitySendMessage:
// a Java class is the C# class of the same full name under stubs/Sdk; callbacks go to GameObject.Find(name).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly Type m_Class;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_Class = typeof(AndroidJavaObject).Assembly.GetTypes().FirstOrDefault(t => t.FullName == className);
            if (m_Class == null) throw new Exception("AndroidJavaException: java.lang.ClassNotFoundException: " + className);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return (ReturnType)Call(methodName, args); }
        public void CallStatic(string methodName, params object[] args) { Call(methodName, args); }

        object Call(string methodName, object[] args)
        {
            MethodInfo m = m_Class.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public);
            if (m == null) throw new Exception("AndroidJavaException: java.lang.NoSuchMethodError: " + methodName);
            return m.Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        /// <summary>Calls the method on the named object at the start of the next frame, as Unity delivers Java's messages.</summary>
        public static void UnitySendMessage(string gameObject, string methodName, string message)
        {
            Engine.Post(() =>
            {
                GameObject go = GameObject.Find(gameObject);
                if (go != null) go.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
            });
        }
    }
}
