/*
 * Start-battle message carrying the team's data alongside the status fields.
 */
using UnityEngine;

public class StartBattleContent : TeamBaseContent
{
    public StartBattleData data;
}
