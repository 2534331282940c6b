/*
 * Callback delegate that receives an error kind as a plain int.
 */
using UnityEngine;

public delegate void ErrorEvent(int kind);
