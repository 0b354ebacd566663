/*
 * Holds a score paired with its ratio text as a BeatData.
 */
using UnityEngine;

public class BeatData
{
	public int score;
	public string ratio;
}
