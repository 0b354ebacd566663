/*
 * Team dissolve message whose data field is a single boolean result.
 */
using UnityEngine;

public class DissolveTeamContent : TeamBaseContent
{
    public bool data;
}
