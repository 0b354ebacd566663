/*
 * Team-creation message: the shared status fields plus the created team's data.
 */
using UnityEngine;

public class CreateTeamContent : TeamBaseContent
{
    public CreateTeamData data;
}
