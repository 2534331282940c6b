/*
 * Web view orientation: Portrait is 0 and LandScape is 1.
 */
using UnityEngine;

public enum UniWebViewOrientation
{
	Portrait,
	LandScape
}
