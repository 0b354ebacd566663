/*
 * Same shape as CreateTeamContent, under its own type name.
 */
using UnityEngine;

public class TeamDataContent : CreateTeamContent
{}
