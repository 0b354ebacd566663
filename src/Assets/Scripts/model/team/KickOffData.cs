/*
 * Team data for a kick-off message, adding update time and room type.
 */
using UnityEngine;

public class KickOffData : TeamBaseData
{
    public long updateTime;
    public int roomType;
}
