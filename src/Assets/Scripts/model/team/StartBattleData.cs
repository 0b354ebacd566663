/*
 * Team data for a start-battle message; adds nothing to TeamBaseData.
 */
using UnityEngine;

public class StartBattleData : TeamBaseData
{
}
