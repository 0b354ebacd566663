/*
 * Plain holder for one network result: success flag, text or byte payload, JSON, and an error code
 * starting at 200.
 */
using LitJson;
using UnityEngine;

public class NetData
{
  public bool _isSuccess = false;
  public string _data;
  public long _errorCode = 200;
  public string _key = string.Empty;
  public JsonData _jsonData;
  public byte[] _byte;
  public int _byteLen;
  public NetData ()
  {
  }

}
