/*
 * Static helpers on the partial GFunction class. They log detected memory, speed, walk and
 * injection cheats, and only the memory case also sends a packet to the server. They also open a
 * refill web page, look up L2D sell data by sell id or by save index, and run two UI handlers. A
 * coroutine holds a callback until the server wait ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Runtime.CompilerServices;

public partial class GFunction
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void MemoryCheatDetected()
    {
		DLog.Log(null, "GFunction.MemoryCheatDetected, OnChannelCheatDetected  !!!");
		// Only this detection handler reaches the server: it pushes a single byte of 0 and sends
		// it with the codes 2 and 26.
		PacketData packet = new PacketData(true);
		packet.Push<byte>(0, false);
		packet.SendMsg(2, 26, true);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void SpeedHackDetected()
    {
		DLog.Log(null, "GFunction.SpeedHackDetected !!!");
	}
	
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void WalkHackDetected()
    {
        DLog.Log(null, "GFunction.WalkHackDetected !!!");
    }


	// 外掛偵測 (插入程式碼，如Muwa之類的外掛)
	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void InjectionDetected()
    {
		DLog.Log(null, "GFunction.InjectionDetected, OnChannelInjectionDetected  !!!");
	}

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Is1758MyCard()
    {
        // True only for an APK build whose area is Taiwan, with both values read from GDefine.
        return (GDefine._IsAPK) && (GDefine._Area == EArea.Taiwan);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Open1758RefillPage()
    {
        string getKey = "https://refill.example/";
        string lastPath = GetLongId();
        // GetLongId's result is appended directly to the base address, with no separator or
        // encoding added here.
        string openURL = getKey + lastPath;
        UnityEngine.Application.OpenURL(openURL);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TL2DSellData GetL2DSellData(  ushort sellId )
    {
        // An unknown id returns default(TL2DSellData) instead of throwing, so callers must be
        // ready for that default value.
        if (GData.mL2DSellDic.ContainsKey(sellId))
            return GData.mL2DSellDic[sellId] ;
        else
            return default(TL2DSellData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TL2DSellData GetL2DSellDataBySaveIdx(byte saveIdx)
    {
        if (GData.mL2DHelperSavdIdxDic.ContainsKey(saveIdx))
        {
            // Save indexes resolve in two steps, to a sell id and then to its data, and a miss at
            // either step gives the default.
            ushort sellId = GData.mL2DHelperSavdIdxDic[saveIdx];
            return GetL2DSellData(sellId);
        }
        else
            return default(TL2DSellData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static void NoviceException(int[] paramiters)
    {
        // The no-AP exception is handled only when the teaching UI already exists.
        if (MonoSingleton<UI_NoviceTeaching>.IsExist)
            MonoSingleton<UI_NoviceTeaching>.Inst.DoNoviceNoApException();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static void OpenLoginBonus( int[] paramiters)
    {
        // Both login-reward windows are destroyed before the gift box opens.
        MonoSingleton<UI_LoginRewardDay>.DestroyInst();
        MonoSingleton<UI_LoginRewardEvent>.DestroyInst();
        UI_Home.GoToGiftBox();
    }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static IEnumerator WaitResponse(Action onResponse)
	{
		// Yields once per frame while the server wait is active and then calls onResponse once; if
		// the wait never clears, the callback never runs.
		while (GFunction.IsWaitServer())
		{
			yield return true;
		}
		onResponse();
	}
}
