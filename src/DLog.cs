/*
 * Formats debug messages, optionally prefixed with the sender's type name, and passes them to
 * DebugGUI's log. Warnings get a "warn:" prefix and errors an "error:" prefix. Because of the
 * Conditional attributes, calls are compiled in only when a matching symbol is defined:
 * DEBUG_LEVEL_LOG keeps Log, DEBUG_LEVEL_WARN keeps Log and LogWarn, and DEBUG_LEVEL_ERROR keeps
 * all three. Even when compiled in, a call does nothing unless GDefine._Debug is true.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;

public class DLog
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private static string GetLogString(object senderObj, object formatObj, params object[] paramList)
	{
		string text = string.Empty;
		if (senderObj != null)
		{
			// For example, a sender of type Player gives the prefix "[Player]".
			text = "[" + senderObj.GetType().ToString() + "]";
		}
		// A call without extra arguments still passes an empty array, not null, so a string
		// message always goes through string.Format and any literal braces must be doubled. For
		// example, ("hp {0}", 5) gives "hp 5".
		if (formatObj is string && paramList != null)
		{
			return text + string.Format(formatObj as string, paramList);
		}
		return text + formatObj.ToString();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[Conditional("DEBUG_LEVEL_LOG")]
	[Conditional("DEBUG_LEVEL_WARN")]
	[Conditional("DEBUG_LEVEL_ERROR")]
	public static void Log(object senderObj, object formatObj, params object[] paramList)
	{
		if (!GDefine._Debug)
		{
			return;
		}
		string logString = GetLogString(senderObj, formatObj, paramList);
		// If no DebugGUI instance exists, the message is dropped.
		if (DebugGUI.Inst != null)
		{
			DebugGUI.Inst.Log(logString);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[Conditional("DEBUG_LEVEL_ERROR")]
	[Conditional("DEBUG_LEVEL_WARN")]
	public static void LogWarn(object senderObj, object formatObj, params object[] paramList)
	{
		if (!GDefine._Debug)
		{
			return;
		}
		string logString = GetLogString(senderObj, formatObj, paramList);
		if (DebugGUI.Inst != null)
		{
			DebugGUI.Inst.Log("warn:" + logString);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[Conditional("DEBUG_LEVEL_ERROR")]
	public static void LogError(object senderObj, object formatObj, params object[] paramList)
	{
		if (!GDefine._Debug)
		{
			return;
		}
		string logString = GetLogString(senderObj, formatObj, paramList);
		if (DebugGUI.Inst != null)
		{
			DebugGUI.Inst.Log("error:" + logString);
		}
	}

	internal static bool AlwaysTrue()
	{
		return true;
	}

	internal static bool AlwaysFalse()
	{
		return false;
	}
}
