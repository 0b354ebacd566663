/*
 * Team data for a creation message; adds nothing to TeamBaseData.
 */
using UnityEngine;

public class CreateTeamData : TeamBaseData
{}
