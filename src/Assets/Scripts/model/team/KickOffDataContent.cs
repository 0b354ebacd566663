/*
 * Kick-off message carrying KickOffData alongside the shared status fields.
 */
using UnityEngine;

public class KickOffDataContent : TeamBaseContent
{
    public KickOffData data;
}
