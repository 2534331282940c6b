/*
 * Talk entry tying a sensor area and greeting to a message, action set, two voices and a play
 * time.
 */
using UnityEngine;

public struct TTalkMessage
{
	public uint sensorArea;

	public ushort sensorGreet;

	public int messageId;

	public ushort actionSetId;

	public uint voiceId;

	public uint voiceId2;

	public float forcePlayTime;
}
