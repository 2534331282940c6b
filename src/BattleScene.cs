/*
 * Boots the battle scene as a Unity component. Start connects the game socket, keeps the object
 * across scene loads, sets the frame rate, records the start tick, initialises Live2D and stores
 * itself in mInst, then starts the loading coroutine. DoStart waits for the network, loads the
 * server URL and data tables one at a time, starts the battle system, preloads models and shows
 * the battle UI inside the loading effect. Update advances game time every frame, and OnDestroy
 * releases Live2D.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using live2d;

/// <summary>
/// 메인 게임
/// </summary>
public class BattleScene : MonoBehaviour
{
    /// <summary>
    /// Set in Start just before NormalStart, so it already refers to this instance while DoStart
    /// runs.
    /// </summary>
    public static BattleScene mInst;
    //
    void Start()
    {
        // The battle reads the login state through the game socket, as under Main.
        GData.InitSocket();

        //씬이동해도 지우지 않음.
        DontDestroyOnLoad(gameObject);

        if (GDefine._Debug)
        {
            this.gameObject.AddComponent<DebugGUI>();
        }

        //★FPS를 30에서 60로 변경
        Application.targetFrameRate = 60;

        Input.multiTouchEnabled = false;

        var timestamp = DateTime.Now;

        // Ticks count 100-nanosecond steps of local time, so one second is 10,000,000 ticks.
        GData.mGameStartTick = timestamp.Ticks;

        Live2D.init();

        //최초 시작
        mInst = this;

        NormalStart();
    }
    //
    void OnDestroy()
    {
        // Pairs with Live2D.init in Start; because of DontDestroyOnLoad this runs only on explicit
        // destroy or application quit.
        Live2D.dispose();
    }
    //
    void Update()
    {
        // Adds real seconds since the last frame, about 0.0167 at the 60 fps target.
        GFunction.UpdateGameSec(Time.deltaTime);
    }
    // 로딩
    IEnumerator DoStart()
    {
        object e;

        // Keeps the screen awake while loading.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        //===================================================
        QuickLoadingEff.LoadingStart();
        //===================================================

        if (!IsNetworkReachability())
        {
            // With no network the coroutine waits here, with screen sleep back on the device
            // setting, until the network is reachable again.
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            while (!IsNetworkReachability())
            {
                yield return null;
            }
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        // Each yield hands the loader to the coroutine runner, so every step finishes before the
        // next one starts; the server URL comes first.
        yield return e = RMSGlobal.LoadDataServerURL();

        // Screen sleep goes back to the device setting once the URL is loaded, so only the steps
        // so far keep the screen awake.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        yield return e = GData.LoadBattleData();

        yield return e = (object)MMS.Inst.InitData();

        yield return e = GData.LoadBattleCharData();
        yield return e = GData.LoadSkillData();
        yield return e = GData.LoadEquipData();
        yield return e = GData.LoadItemData();

        yield return e = GData.LoadAIData();

        yield return e = GData.LoadLvExpData();

        yield return e = (object)GData.LoadStructData<int, TTextData>("BinDataRepo/StructBin/strCommon.bin", true, GData.mCommonStrDic);
        yield return e = (object)GData.LoadStructData<ushort, TCharStrData>("BinDataRepo/StructBin/strChar.bin", true, GData.mCharStrDic);
        yield return e = (object)GData.LoadStructData<ushort, TTwoTextData>("BinDataRepo/StructBin/StrWeapon.bin", true, GData.mWeaponStrDic, GData.mArmorStrDic);
        yield return e = (object)GData.LoadStructData<ushort, TTwoTextData>(GData.mItemStrPath, true, GData.mItemStrDic);
        yield return e = (object)GData.LoadStructData<ushort, TTextUshortIdData>("BinDataRepo/StructBin/strEffect.bin", true, GData.mEffectStrDic);
        yield return e = (object)GData.DownWeaponSkeletonModelData(null);

        //===================================================
        BattleSys.BattleSysStart();

        // Runs after BattleSysStart, and the UI is shown only once preloading is done.
        yield return e = BattleSys.PreLoadModel();

        //===================================================
        UI_Battle.Inst.Show(true);

        QuickLoadingEff.LoadingEnd();
    }
    //
    bool IsNetworkReachability()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        return true;
    }

    public void NormalStart()
    {
        CoroutineManager.StartCoroutineEx(DoStart(), false);
    }
}
