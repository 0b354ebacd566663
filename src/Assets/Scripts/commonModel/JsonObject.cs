/*
 * Builds a JSON object one key at a time over a LitJson JsonData and returns its text from
 * getJsonString. The scalar encode overloads store the value under the key, replacing any earlier
 * value. The list overload writes the items as a JSON array with a JsonWriter and stores that
 * array's text as a string value.
 */
using UnityEngine;
using System;
using LitJson;
using System.Collections.Generic;

public class JsonObject
{
    JsonData m_jsonData = new JsonData();

    public void encode(string key, int value)
    {
        if (m_jsonData != null)
        {
            m_jsonData[key] = value;
        }
    }

    public void encode(string key, uint value)
    {
        if (m_jsonData != null)
        {
            m_jsonData[key] = value;
        }
    }

    public void encode(string key, long value)
    {
        if (m_jsonData != null)
        {
            m_jsonData[key] = value;
        }
    }

    public void encode(string key, float value)
    {
        if (m_jsonData != null)
        {
            m_jsonData[key] = value;
        }
    }

    public void encode(string key, double value)
    {
        if (m_jsonData != null)
        {
            m_jsonData[key] = value;
        }
    }

    public void encode(string key, string value)
    {
        if (m_jsonData != null)
        {
            m_jsonData[key] = value;
        }
    }

    public void encode(string key, bool value)
    {
        if (m_jsonData != null)
        {
            m_jsonData[key] = value;
        }
    }

    /// <summary>
    /// The array ends up quoted: a List&lt;int&gt; of 1 and 2 under "ids" comes out as
    /// "ids":"[1,2]", not as a nested array. Null items are skipped, and a null list throws when
    /// iterated.
    /// </summary>
    public void encode<T>(string key, List<T> values)
    {
        JsonWriter writer = new JsonWriter();
        writer.WriteArrayStart();
        foreach (T item in values)
        {
            if (item != null )
            {
                string typeName = item.GetType().FullName;
                Debug.Log(typeName);
                writeToAry(writer, item);
            }
        }
        writer.WriteArrayEnd();
        m_jsonData[key] = writer.ToString();
    }

    /// <summary>
    /// Picks a writer overload by the runtime type name. Short, ushort and char go out as int, uint
    /// as long, and float as double; unlisted types write nothing and drop out of the array.
    /// </summary>
    private void writeToAry<T>(JsonWriter writer, T obj)
    {
        object value = obj;
        if (obj.GetType().FullName == "System.Int16")
        {
            writer.Write((int)((Int16)value));
        }
        else if (obj.GetType().FullName == "System.Int32")
        {
            writer.Write((int)value);
        }
        else if (obj.GetType().FullName == "System.Int64")
        {
            writer.Write((Int64)value);
        }
        else if (obj.GetType().FullName == "System.UInt16")
        {
            writer.Write((int)((UInt16)value));
        }
        else if (obj.GetType().FullName == "System.UInt32")
        {
            writer.Write((long)((UInt32)value));
        }
        else if (obj.GetType().FullName == "System.UInt64")
        {
            writer.Write((UInt64)value);
        }
        else if (obj.GetType().FullName == "System.Single")
        {
            writer.Write((double)((Single)value));
        }
        else if (obj.GetType().FullName == "System.Double")
        {
            writer.Write((double)value);
        }
        else if (obj.GetType().FullName == "System.Boolean")
        {
            writer.Write((bool)value);
        }
        else if (obj.GetType().FullName == "System.String")
        {
            writer.Write((string)value);
        }
        else if (obj.GetType().FullName == "System.Char")
        {
            writer.Write((int)((Char)value));
        }
        else if (obj.GetType().FullName == "System.Decimal")
        {
            writer.Write((decimal)value);
        }
    }

    /// <summary>
    /// Returns the JSON text of every key set so far.
    /// </summary>
    public string getJsonString()
    {
        if (m_jsonData != null)
        {
            return m_jsonData.ToJson();
        }
        return null;
    }
}
