/*
 * Team data for a join message, adding update time and room type.
 */
using UnityEngine;

public class JoinTeamData : TeamBaseData
{
    public long updateTime;
    public int roomType;
}
