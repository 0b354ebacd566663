/*
 * Status fields shared by team messages; code starts at -1 until set.
 */
using UnityEngine;

public class TeamBaseContent
{
    public int key;
    public int code = -1;
    public string message = string.Empty;
}
