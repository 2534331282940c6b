/*
 * Callback delegate taking a UnityEngine.Object; the full name avoids clashing with System.Object.
 */
using System;
using UnityEngine;

public delegate void EndEvent(UnityEngine.Object obj);
