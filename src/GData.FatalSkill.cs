/*
 * Coroutine that reads fatal-skill records from a packed text asset and adds each one to
 * GData.mFatalSkillDict under its skill id. Every Get call consumes the next value, so fields are
 * read in a fixed order that must match the asset layout: the id, a counted list of actors (each
 * with a counted list of sub ids), then a counted list of events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GData
{
	public static IEnumerator LoadFatalSkillData()
	{
		PacketData packet = new PacketData();
		// Yielding here lets the load finish before any value is read.
		yield return packet.LoadTextAstData("8+F(6TjOaPJ3N8vDBCDPl2ib90wZ5/AQWCkHkjrHYF8=");

		// This leading int is read and discarded, but it still has to be consumed so that the
		// record count lines up.
		packet.Get<int>(false);
		int skillCount = packet.Get<int>(false);
		for (int i = 0; i < skillCount; i++)
		{
			TFatalSkillData data = new TFatalSkillData();
			data.fatalSkillId = packet.Get<int>(false);

			int actorCount = packet.Get<int>(false);
			data.charAy = new TFatalSkillActor[actorCount];
			for (int j = 0; j < actorCount; j++)
			{
				data.charAy[j].charId = packet.Get<ushort>(false);
				int subCount = packet.Get<int>(false);
				data.charAy[j].subIdAy = new ushort[subCount];
				for (int k = 0; k < subCount; k++)
				{
					data.charAy[j].subIdAy[k] = packet.Get<ushort>(false);
				}
			}

			int eventCount = packet.Get<int>(false);
			data.eventAy = new TFatalSkillEvent[eventCount];
			for (int e = 0; e < eventCount; e++)
			{
				data.eventAy[e].eventId = packet.Get<int>(false);
				data.eventAy[e].eventType = packet.Get<int>(false);
				data.eventAy[e].startTime = packet.Get<float>(false);
				data.eventAy[e].timeSpan = packet.Get<float>(false);
				data.eventAy[e].clipName = packet.Get<string>(false);
				// This value is discarded, but reading it keeps the following event fields
				// aligned.
				packet.Get<int>(false);
				data.eventAy[e].action = packet.Get<int>(false);
				data.eventAy[e].mainChar = packet.Get<int>(false);
				data.eventAy[e].targetChar = packet.Get<int>(false);
				data.eventAy[e].targetType = packet.Get<int>(false);
				data.eventAy[e].targetTypeParam = packet.Get<int>(false);
				data.eventAy[e].effectID = packet.Get<int>(false);
				data.eventAy[e].skillID = packet.Get<int>(false);
				data.eventAy[e].xPos = packet.Get<float>(false);
				data.eventAy[e].yPos = packet.Get<float>(false);
				data.eventAy[e].xRot = packet.Get<float>(false);
				data.eventAy[e].yRot = packet.Get<float>(false);
				data.eventAy[e].zRot = packet.Get<float>(false);
				data.eventAy[e].clipStart = packet.Get<float>(false);
				data.eventAy[e].clipEnd = packet.Get<float>(false);
				data.eventAy[e].clipSpeed = packet.Get<float>(false);
				data.eventAy[e].visible = packet.Get<bool>(false);
				// This trailing string closes each event and must still be read before the next
				// event starts.
				packet.Get<string>(false);
			}

			GData.mFatalSkillDict.Add(data.fatalSkillId, data);
		}

		// The packet is cleared only after every record has been read.
		packet.Clear();
		packet = null;
	}
}
