using UnityEngine;

/// <summary>
/// Login account kinds numbered 0 to 4, from Self to Twitter.
/// </summary>
public enum LogInType
{
	Self,
	UDID,
	FB,
	TouchScreen,
	Twitter
}
