 	/*
 	 * Static helpers for the network classes. They turn text into a zero-terminated UTF-8 buffer,
 	 * find entity ids that have left a hero list, and read and convert epoch-based times in the
 	 * local zone. They also unwrap JSON whose nested objects arrive as quoted strings, map a pair
 	 * of positions to one of four directions, and strip characters from user text. No method keeps
 	 * state; replaceSpecialString reads the shared OutStr.
 	 */
 	using System;
using System.Web;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
public class NetUtil
{
	// 敏感词
	public static string OutStr = "{}()[]<>,.?;':~!@#$%^&_=+-/";
	public NetUtil()
	{
	}
	/// <summary>
	/// The buffer is ten bytes longer than the UTF-8 bytes, with a zero written right after them.
	/// For example, "ab" gives 12 bytes: 'a', 'b', then ten zeros.
	/// </summary>
	public static byte[] string2Byte(string data){
		byte[] b = System.Text.Encoding.UTF8.GetBytes(data);
		byte[] bb = new byte[b.Length + 10];
		int i = 0;
		for (i = 0; i < b.Length; i++) {
			bb[i] = b[i];
		}
		bb[i] = 0;
		return bb;

	}

	/// <summary>
	/// 获取死亡英雄id
	/// </summary>
	/// <returns>The death heros.</returns>
	/// <param name="oldList">Old list.</param>
	/// <param name="newList">New list.</param>
	public static List<long> getDeathHeros(List<SocketHeroData> oldList, List<SocketHeroData> newList){
		// Returns, in oldList order, the ids found in oldList but not in newList, using a nested
		// linear search. An empty oldList returns an empty list, and an empty newList returns
		// every old id.
		List<long> deles = new List<long>();
		int oldCount = oldList.Count;
		if(oldCount == 0){
			return deles;
		}
		for (int i = 0; i < oldCount; i ++) {
			bool isFind = false;
			int newCount = newList.Count;
			
			for (int j = 0; j < newCount; j++) {
				if(oldList[i].entityId == newList[j].entityId){
					isFind = true;
					break;
				}
			}
			if(!isFind){
				deles.Add(oldList[i].entityId);
			}
		}
		return deles;
	}

	/// <summary>
	/// 获取新列表
	/// </summary>
	/// <returns>The new data.</returns>
	/// <param name="oldList">Old list.</param>
	public static List<string> getList(ICollection<string >oldList){
		List<string> _compareList = new List<string>();
		foreach(string key in oldList){
			_compareList.Add(key);
		}
		return _compareList;
	}

	/// <summary>
	/// 获获取当期毫秒
	/// </summary>
	/// <returns>The time stamp.</returns>
	public static long GetTimeStamp()
	{
		// Both the epoch and DateTime.Now are in local time, so the difference counts milliseconds
		// since 1970. The two network classes subtract these values to time sends and round trips.
		DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970,1,1, 0, 0, 0, 0));
		DateTime dt = DateTime.Now;
		long timeStamp = (long)Math.Round((dt - startTime).TotalMilliseconds, MidpointRounding.AwayFromZero);
		return timeStamp;
	}
	/// <summary>
	/// 转换时间
	/// </summary>
	public static DateTime ConverIntDataTime(uint d)
	{
		DateTime dtStart = DateTime.MinValue;
        dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0)).AddSeconds(d);
		return dtStart;
	}

	/// <summary>
	/// 是否处理字符串
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="data">Data.</param>
	public static string replaceString(string data){
		// Removes every backslash, then the quote before an opening brace and the quote after a
		// closing brace. A nested object sent as "{...}" with escaped inner quotes comes out as
		// plain {...}.
		data = data.Replace ("\\", string.Empty);
		data = data.Replace ("\"{", "{");
		data = data.Replace ("}\"", "}");
		return data;
	}

	public static string replaceStringSingle(string data){
		data = data.Replace ("'{", "{");
		data = data.Replace ("}'", "}");
		return data;
	}

	/// <summary>
	/// 处理字符串
	/// </summary>
	/// <returns>The json data.</returns>
	/// <param name="jsonData">Json data.</param>
	public static LitJson.JsonData replaceJsonData(LitJson.JsonData jsonData){
		string data = jsonData.ToJson ();
		data = data.Replace ("\\", string.Empty);
		data = data.Replace ("\"{", "{");
		data = data.Replace ("}\"", "}");
		return LitJson.JsonMapper.ToObject (data);
	}

	/// <summary>
	/// 获取方向
	/// </summary>
	/// <returns>The dir.</returns>
	/// <param name="formPos">Form position.</param>
	/// <param name="targetPos">Target position.</param>
	public static EDirectionState getDir(UnityEngine.Vector3 formPos,UnityEngine.Vector3 targetPos){
		// Four 90-degree sectors centred on Up (0 or 360), Right (90), Down (180) and Left (270).
		// The first branch also takes any value above 360.
		float angle = getTargetAngle (formPos, targetPos);
		EDirectionState dirState = EDirectionState.Up;
		Debugger.Log ("angle ==="+angle);
		if (angle >=  315 || angle < 45){
			dirState = EDirectionState.Up;
		}else if(angle >= 45 && angle < 135){
			dirState = EDirectionState.Right;
		}else if(angle >= 135 && angle < 225){
			dirState = EDirectionState.Down;
		}else if(angle >= 225 && angle < 315){
			dirState = EDirectionState.Left;
		}
		return dirState;
	}

	/// <summary>
	/// 获取x轴方向角度
	/// </summary>
	/// <returns>The x position.</returns>
	public static float getTargetAngle(UnityEngine.Vector3 formPos ,UnityEngine.Vector3 targetPos){
		// Atan2 gives degrees from +x toward +z, and the two steps below flip and rotate that
		// value. Traced: a target along +z gives 90, then 0, then 360, which is Up. Along +x it
		// gives 0, then 90, then 270, which is Left. Along -z it gives -90, then 180, then 180,
		// which is Down.
		float angle = Mathf.Atan2(targetPos.z - formPos.z,targetPos.x - formPos.x) * 180 / Mathf.PI;
		if (angle > 90 && angle < 180){
			angle = 90 * 5 - angle;
		}else{
			angle = 90 - angle;
		}
		angle = 360 - angle;
		return angle;
	}
	/// <summary>
	/// 移除敏感字符
	/// </summary>
	public static string replaceSpecialString(string str){
		// After trimming, surrogate code units are dropped, so emoji and other characters above
		// the Basic Multilingual Plane vanish whole. Quotes, the two-character sequences
		// backslash-n, backslash-r and backslash-t, and each OutStr character go next.
		string _str = System.Text.RegularExpressions.Regex.Replace( str.Trim(), @"\p{Cs}",string.Empty);
		_str = _str.Replace ("\"", string.Empty);
		_str = _str.Replace ("\\n", string.Empty);
		_str = _str.Replace ("\\r", string.Empty);
		_str = _str.Replace ("\\t", string.Empty);
		char[] strs = OutStr.ToCharArray();
		for (int i = 0, _count = strs.Length; i < _count; i ++) {
			_str = _str.Replace(strs[i].ToString(), string.Empty);
		}
		return _str;
	}
}
