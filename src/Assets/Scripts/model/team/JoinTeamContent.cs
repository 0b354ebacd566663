/*
 * Join-team message carrying the joined team's data alongside the status fields.
 */
using UnityEngine;

public class JoinTeamContent : TeamBaseContent
{
    public JoinTeamData data;
}
