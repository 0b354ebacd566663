/*
 * Lists two mobile platforms: Android and iOS.
 */
using UnityEngine;

public enum ChannelType{
	Android,
    Ios,
}
