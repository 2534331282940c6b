/*
 * Declares an empty class body; any behaviour comes from MonoSingleton.
 */
using UnityEngine;

public class Com_IOSMsgListener : MonoSingleton<Com_IOSMsgListener> { }
