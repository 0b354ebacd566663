/*
 * Quit-team message whose data field is a single boolean result.
 */
using UnityEngine;

public class QuitTeamContent : TeamBaseContent
{
    public bool data;
}
