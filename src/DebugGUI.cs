/*
 * Draws a draggable in-game debug window with Unity's immediate-mode GUI and turns its buttons,
 * text fields and a one-line command box into network messages built with PacketData, plus some
 * direct changes to game, battle and time-scale state. Update counts frames to keep an FPS
 * average, and OnGUI draws the window, whose contents depend on mUIMode; most panel switches also
 * resize mWindowRect. The four parameter strings are shared: the Golden Finger text fields edit
 * them, the command line overwrites them, and the Btn handlers parse them when called, mostly
 * falling back to 0 on bad input. Other code appends text through Log on the static Inst.
 */
using UnityEngine;

public class DebugGUI : MonoBehaviour
{
    /// <summary>
    /// Height of every main button. It is also the whole window height in FPS mode, so that only
    /// the FPS button fits.
    /// </summary>
    private const float BTN_HEIGHT = 60f;

    /// <summary>
    /// Selects which panel ShowDebugWindow draws. The window starts in DebugGUI, the main menu.
    /// </summary>
    private enum UIMode
    {
        FPS,
        DebugGUI,
        GoldenFinger,
        ShowLog,
        MecanimMonitor
    }

    /// <summary>
    /// Length in seconds of each FPS sampling window. Update only recomputes mFPS after this much
    /// real time has passed.
    /// </summary>
    private float mUpdateInterval = 0.5f;
    private float mLastInterval;
    private float mFPS;
    /// <summary>
    /// Frames counted since mLastInterval. It is reset to 0 whenever mFPS is recomputed.
    /// </summary>
    private int mFrames;

    /// <summary>
    /// Text shown by the Log panel. Log appends to it and Clear Log empties it.
    /// </summary>
    private string mLog;
    /// <summary>
    /// Shared parameter strings. The Golden Finger fields and BtnCmdLineClick write them, and the
    /// Btn handlers read and parse them. A value not overwritten by a command keeps whatever was
    /// typed or set earlier.
    /// </summary>
    private string mPraIdStr, mPra1Str, mPra2Str, mPra3Str, mCmd;
    private Vector2 mScrollPos;
    /// <summary>
    /// Window position and size. OnGUI stores the rect returned by GUILayout.Window back here, so a
    /// drag persists between frames. Mode switches replace only the width and height and keep x and
    /// y.
    /// </summary>
    private Rect mWindowRect = new Rect(10, 10, 230, 420);
    private UIMode mUIMode = UIMode.DebugGUI;
    public static DebugGUI Inst;

    private Vector2 scroll;
    private GUIStyle mGUIStyle;

    /// <summary>
    /// Publishes this component as Inst and keeps its GameObject alive across scene loads. A later
    /// instance's Awake would overwrite Inst.
    /// </summary>
    private void Awake()
    {
        Inst = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        // Starts the first FPS sampling window from real time, so time scaling does not skew the
        // reading.
        mLastInterval = Time.realtimeSinceStartup;
    }

    private void Update()
    {
        // Every rendered frame is counted, and the rate is only computed once per interval. For
        // example, 30 frames counted when 0.52 s have passed gives mFPS = 30 / 0.52 ≈ 57.69.
        mFrames++;
        float now = Time.realtimeSinceStartup;

        if (now > mLastInterval + mUpdateInterval)
        {
            mFPS = mFrames / (now - mLastInterval);
            mFrames = 0;
            mLastInterval = now;
        }
    }

    /// <summary>
    /// Runs for each GUI event. The skin sizes are set on every call before the window is drawn, so
    /// buttons, fields and scrollbars stay large enough to use on touch screens.
    /// </summary>
    private void OnGUI()
    {
        GUI.skin.verticalScrollbarThumb.fixedWidth = 25;
        GUI.skin.verticalScrollbar.fixedWidth = 25;
        GUI.skin.box.fontSize = 24;
        GUI.skin.box.alignment = TextAnchor.MiddleLeft;
        GUI.skin.textField.fontSize = 24;
        GUI.skin.button.fontSize = 28;
        mWindowRect = GUILayout.Window(0, mWindowRect, ShowDebugWindow, "DebugGUI");
    }

    /// <summary>
    /// Window callback passed to GUILayout.Window. It draws only the panel for the current mode.
    /// </summary>
    private void ShowDebugWindow(int windowId)
    {
        switch (mUIMode)
        {
            case UIMode.FPS:
                ShowFPS();
                break;

            case UIMode.DebugGUI:
                ShowDebugGUI();
                break;

            case UIMode.GoldenFinger:
                ShowGoldenFinger();
                break;

            case UIMode.ShowLog:
                ShowLog();
                break;

            case UIMode.MecanimMonitor:
                ShowMecanimMonitor();
                break;
        }

        // Called after the panel's controls, so the whole window can be dragged while the buttons
        // above still receive their clicks.
        GUI.DragWindow();
    }

    /// <summary>
    /// The FPS button doubles as a toggle. From any other mode it switches to the compact FPS mode
    /// with a 230 by 60 window, and from FPS mode it returns to the main menu at 230 by 420. The
    /// label shows two decimals, for example " FPS: 57.69".
    /// </summary>
    private void ShowFPS()
    {
        if (GUILayout.Button(" FPS: " + string.Format("{0:f2}", mFPS), GUILayout.Height(BTN_HEIGHT), GUILayout.Width(230f)))
        {
            if (mUIMode != UIMode.FPS)
            {
                mUIMode = UIMode.FPS;
                mWindowRect = new Rect(mWindowRect.x, mWindowRect.y, 230f, BTN_HEIGHT);
            }
            else
            {
                mUIMode = UIMode.DebugGUI;
                mWindowRect = new Rect(mWindowRect.x, mWindowRect.y, 230f, 420f);
            }
        }
    }

    /// <summary>
    /// Main menu. The FPS toggle is on top, and the remaining controls sit in a fixed area starting
    /// at y = 90, below that 60-pixel button.
    /// </summary>
    private void ShowDebugGUI()
    {
        ShowFPS();
        GUILayout.BeginArea(new Rect(10f, 90f, 230f, 360f));

        if (GUILayout.Button("Golden Finger", GUILayout.Height(BTN_HEIGHT)))
        {
            mUIMode = UIMode.GoldenFinger;
            mWindowRect = new Rect(mWindowRect.x, mWindowRect.y, 350f, 700f);
        }

        if (GUILayout.Button("Log", GUILayout.Height(BTN_HEIGHT)))
        {
            mUIMode = UIMode.ShowLog;
            mWindowRect = new Rect(mWindowRect.x, mWindowRect.y, 350f, 640f);
        }

        // Text for the command line. BtnCmdLineClick splits it on spaces when the Cmd Line button
        // is pressed.
        mCmd = GUILayout.TextField(mCmd, GUILayout.Height(40f));

        if (GUILayout.Button("Cmd Line", GUILayout.Height(BTN_HEIGHT)))
            BtnCmdLineClick();

        // Switches to the monitor panel without resizing the window.
        if (GUILayout.Button("Connected Mecanimator", GUILayout.Height(BTN_HEIGHT)))
            mUIMode = UIMode.MecanimMonitor;

        GUILayout.EndArea();
    }

    /// <summary>
    /// Parameter panel. Four text fields feed mPraIdStr through mPra3Str, and the scrollable list
    /// below starts at y = 350 so its buttons stay reachable in a 700-pixel window.
    /// </summary>
    private void ShowGoldenFinger()
    {
        if (GUILayout.Button("Return", GUILayout.Height(BTN_HEIGHT), GUILayout.Width(350f)))
        {
            mUIMode = UIMode.DebugGUI;
            mWindowRect = new Rect(mWindowRect.x, mWindowRect.y, 230f, 420f);
        }

        GUILayout.BeginArea(new Rect(10f, 90f, 350f, 320f));
        mPraIdStr = GUILayout.TextField(mPraIdStr, GUILayout.Height(40f));
        mPra1Str = GUILayout.TextField(mPra1Str, GUILayout.Height(40f));
        mPra2Str = GUILayout.TextField(mPra2Str, GUILayout.Height(40f));
        mPra3Str = GUILayout.TextField(mPra3Str, GUILayout.Height(40f));

        if (GUILayout.Button("Set Property", GUILayout.Height(BTN_HEIGHT)))
            BtnSetPropertyClick();

        GUILayout.EndArea();

        GUILayout.BeginArea(new Rect(10f, 350f, 350f, 290f));
        mScrollPos = GUILayout.BeginScrollView(mScrollPos);

        if (GUILayout.Button("Add Card", GUILayout.Height(BTN_HEIGHT)))
            BtnAddCardClick();

        if (GUILayout.Button("Add Item", GUILayout.Height(BTN_HEIGHT)))
            BtnAddItemClick();

        if (GUILayout.Button("Del Card", GUILayout.Height(BTN_HEIGHT)))
            BtnDelCardClick();

        if (GUILayout.Button("Add C.I", GUILayout.Height(BTN_HEIGHT)))
            BtnAddCommonItemClick();

        if (GUILayout.Button("Enter Stage", GUILayout.Height(BTN_HEIGHT)))
            BtnEnterStageClick();

        // Sends an empty body with category 99 and code 24. No parameter field is used.
        if (GUILayout.Button("Send GM 24", GUILayout.Height(BTN_HEIGHT)))
        {
            PacketData packetData = new PacketData();
            packetData.SendMsg(99, 24, false);
        }

        if (GUILayout.Button("Send GM 2", GUILayout.Height(BTN_HEIGHT)))
        {
            PacketData packetData = new PacketData();
            packetData.SendMsg(99, 2, false);
        }

        if (GUILayout.Button("Force End Newbie", GUILayout.Height(BTN_HEIGHT)))
            BtnForceEndNewbieClick();

        if (GUILayout.Button("Clear Bag", GUILayout.Height(BTN_HEIGHT)))
            BtnClearBagClick();

        if (GUILayout.Button("Add Pkg", GUILayout.Height(BTN_HEIGHT)))
            BtnAddPackageClick();

        if (GUILayout.Button("Add Mail", GUILayout.Height(BTN_HEIGHT)))
            BtnAddMailClick();

        if (GUILayout.Button("Battle Ability", GUILayout.Height(BTN_HEIGHT)))
            BtnBattleAbility();

        if (GUILayout.Button("Battle Win", GUILayout.Height(BTN_HEIGHT)))
            BtnBattleWin();

        if (GUILayout.Button("Battle Lose", GUILayout.Height(BTN_HEIGHT)))
            BtnBattleLose();

        if (GUILayout.Button("Battle Next Wave", GUILayout.Height(BTN_HEIGHT)))
            BtnBattleNextWave();

        if (GUILayout.Button("Battle Full SP", GUILayout.Height(BTN_HEIGHT)))
            BtnBattleFullSp();

        if (GUILayout.Button("Reset Hint Flag", GUILayout.Height(BTN_HEIGHT)))
            BtnClearHintFlag();

        if (GUILayout.Button("Reset PlayerPrefs", GUILayout.Height(BTN_HEIGHT)))
            BtnClearPlayerPrefs();

        if (GUILayout.Button("Set Kizuna", GUILayout.Height(BTN_HEIGHT)))
            BtnSetKizunaClick();

        if (GUILayout.Button("Enter Rotary", GUILayout.Height(BTN_HEIGHT)))
            BtnEnterRotary();

        if (GUILayout.Button("Prepaid", GUILayout.Height(BTN_HEIGHT)))
            BtnPrepaid();

        if (GUILayout.Button("Register Account", GUILayout.Height(BTN_HEIGHT)))
            BtnRegisterAccount();

        if (GUILayout.Button("Clear Register Account", GUILayout.Height(BTN_HEIGHT)))
            BtnClearRegisterAccount();

        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Log panel. It has Return and Clear Log buttons in a row and the accumulated mLog text in a
    /// scroll view limited to 360 pixels wide.
    /// </summary>
    private void ShowLog()
    {
        GUILayout.BeginHorizontal();

        if (GUILayout.Button("Return", GUILayout.Height(BTN_HEIGHT)))
        {
            mUIMode = UIMode.DebugGUI;
            mWindowRect = new Rect(mWindowRect.x, mWindowRect.y, 230f, 420f);
            // Returning here skips drawing the log text for this event; the next OnGUI call draws
            // the main menu instead.
            return;
        }

        if (GUILayout.Button("Clear Log", GUILayout.Height(BTN_HEIGHT)))
            mLog = string.Empty;

        GUILayout.EndHorizontal();

        // A label styled with the box background and border, at a smaller font, so that long logs
        // fit.
        mGUIStyle = GUI.skin.label;
        mGUIStyle.normal = GUI.skin.box.normal;
        mGUIStyle.border = GUI.skin.box.border;
        mGUIStyle.fontSize = 16;

        scroll = GUILayout.BeginScrollView(scroll);
        GUILayout.Label("Log:\n" + mLog, mGUIStyle, GUILayout.MaxWidth(360f));
        GUILayout.EndScrollView();
    }

    /// <summary>
    /// Read-only monitor. The last three buttons act only as labels, and their counts are read
    /// again on every GUI event.
    /// </summary>
    private void ShowMecanimMonitor()
    {
        if (GUILayout.Button("Return", GUILayout.Height(BTN_HEIGHT), GUILayout.Width(230f)))
            mUIMode = UIMode.DebugGUI;

        GUILayout.Button("Object Pool:" + MonoSingleton<FatalSkillSys>.Inst.GetObjectCount(), GUILayout.Height(BTN_HEIGHT));

        GUILayout.Button("Object Pool2:" + MonoSingleton<FatalSkillSys>.Inst.GetObjectCount2(), GUILayout.Height(BTN_HEIGHT));

        GUILayout.Button("Instances:" + CoroutineManager.CoroutineCount, GUILayout.Height(BTN_HEIGHT));
    }

    /// <summary>
    /// Parses the command box as a verb followed by space-separated arguments. Most verbs copy
    /// arguments into the shared parameter strings and call a Btn handler. Commands that need more
    /// tokens than were given, and unknown verbs, do nothing.
    /// </summary>
    private void BtnCmdLineClick()
    {
        string[] strCmds = mCmd.Split(' ');

        if (strCmds.Length < 1)
            return;

        switch (strCmds[0])
        {
            // Needs the verb plus three arguments. For example "pro 1001 5 3" sets the fields to
            // "1001", "5" and "3". BtnAddCardClick then sends ushort 1001, byte 5 and byte 3.
            // Extra tokens are ignored.
            case "pro":
                if (strCmds.Length < 4)
                    break;

                mPraIdStr = strCmds[1];
                mPra1Str = strCmds[2];
                mPra2Str = strCmds[3];
                BtnAddCardClick();

                break;

            // For example "pkg 200 10" leads BtnAddItemClick to send ushort 200 and ushort 10.
            case "pkg":
                if (strCmds.Length < 3)
                    break;

                mPraIdStr = strCmds[1];
                mPra1Str = strCmds[2];
                BtnAddItemClick();

                break;

            // Fills only three fields, so mPra3Str keeps its previous value when
            // BtnSetPropertyClick parses it.
            case "mail":
                if (strCmds.Length < 4)
                    break;

                mPraIdStr = strCmds[1];
                mPra1Str = strCmds[2];
                mPra2Str = strCmds[3];
                BtnSetPropertyClick();

                break;

            // Runs two property sets in a row. The second uses int.MaxValue as its value, and
            // BtnSetPropertyClick parses that string back to 2147483647.
            case "c.i":
                mPraIdStr = "PROP_ID_1";
                mPra1Str = "PROP_VALUE_1";
                BtnSetPropertyClick();
                mPraIdStr = "PROP_ID_2";
                mPra1Str = int.MaxValue.ToString();
                BtnSetPropertyClick();

                break;

            // Uses the first argument as the id that BtnEnterStageClick parses.
            case "card":
                if (strCmds.Length < 2)
                    break;

                mPraIdStr = strCmds[1];
                BtnEnterStageClick();

                break;

            // Halves the global time scale each time. For example, two calls from 1 give 0.25.
            case "item":
                Time.timeScale *= 0.5f;

                break;

            // Doubles the global time scale each time. "quick" restores it to 1.
            case "stage":
                Time.timeScale *= 2f;

                break;

            case "quick":
                Time.timeScale = 1f;

                break;

            case "kizuna":
                GPlayerPrefs.UnFinishStageID = 0;

                break;

            // Flips the flag, then shows its new state in a one-button message box.
            case "prepaid":
                GStageAdvMgr.QuickMode = !GStageAdvMgr.QuickMode;
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg("Quick Mode: " + (!GStageAdvMgr.QuickMode ? "OFF" : "ON"), null, new int[0]);

                break;

            // Sends the request and then registers a wait for the reply with the same pair of
            // codes.
            case "time":
            {
                PacketData packetData = new PacketData();
                packetData.SendMsg(14, 5, false);
                GData.mSODSocket.StartWaitServer(14, 5);

                break;
            }

            case "spdrk":
                MonoSingleton<UI_PayBag>.Inst.OpenPayBag();

                break;
        }
    }

    /// <summary>
    /// Parses all four fields as ints, with 0 on failure, and lets the id a choose the message. Ids
    /// 9920, 9921, 9922, 9927 and 9935 send their own messages in the first switch. Any id up to
    /// 110 instead sends message 99/3, made of ushort a followed by a payload picked by the second
    /// switch. Ids above 110 that are not listed send nothing.
    /// </summary>
    private void BtnSetPropertyClick()
    {
        int a;

        if (!int.TryParse(mPraIdStr, out a))
            a = 0;

        int b;

        if (!int.TryParse(mPra1Str, out b))
            b = 0;

        int c;

        if (!int.TryParse(mPra2Str, out c))
            c = 0;

        int d;

        if (!int.TryParse(mPra3Str, out d))
            d = 0;

        PacketData packetData = new PacketData();

        switch (a)
        {
            // Sends stage b with status c, then updates local state to match. Ids above 100000 go
            // through ReNewStageStat, and smaller ones through map or story state.
            case 9920:
                packetData.Push<int>(b);
                // Casts here are unchecked, so out-of-range values wrap. For example c = 300 is
                // sent as byte 44.
                packetData.Push<byte>((byte) c);
                packetData.SendMsg(99, 20, false);

                if (b > 100000)
                {
                    GData.ReNewStageStat(b, (byte) c);
                    int stageMapId = GFunction.GetMapID(b);

                    if (UISingleton<UI_Map_M>.ExistAndVisible)
                        MonoSingleton<UI_Map_M>.Inst.ReLoadMap((byte) stageMapId);

                    if (UISingleton<UI_ExploreList>.ExistAndVisible)
                        MonoSingleton<UI_ExploreList>.Inst.UpdateList();
                }
                else
                {
                    int mapId = 0;

                    // A stage missing from mStageDic is treated as a map entry, and mapId stays 0
                    // until the refresh below.
                    if (!GData.mStageDic.ContainsKey(b))
                    {
                        GData.ReNewMapStat((ushort) b, (byte) c);
                    }
                    else if (GData.mStageDic[b].stageKind == 3 || GFunction.ChkStoryStage(b))
                    {
                        int cityId = GFunction.GetCityIdForStageId(b);
                        mapId = GFunction.GetMapID(cityId);

                        // When the status equals the stage's clear count, only a warning is
                        // logged. The return skips the story-state update, the refreshes and the
                        // map reload below.
                        if (c == GData.mStageDic[b].clearTimes)
                        {
                            Debug.LogWarning(string.Concat(new object[] {"Stage status ", c, " equals clear times ", c, ", skipped"}));
                            return;
                        }

                        GData.mNowStoryStageStat = (byte) c;
                        GData.mNowStoryStageID = b;

                        if (UISingleton<UI_Map_M>.ExistAndVisible)
                            MonoSingleton<UI_Map_M>.Inst.ReLoadMap((byte) mapId);

                        if (UISingleton<UI_ExploreList>.ExistAndVisible)
                            MonoSingleton<UI_ExploreList>.Inst.UpdateList();
                    }
                    else
                    {
                        GData.ReNewMapStat((ushort) b, (byte) c);
                    }

                    // Reloads the visible map again for every non-early-return path below 100000.
                    // Non-story stages use the map id of b itself, and story stages keep the
                    // city-based mapId found above.
                    if (UISingleton<UI_Map_M>.ExistAndVisible)
                    {
                        if (!GFunction.ChkStoryStage(b))
                            mapId = GFunction.GetMapID(b);

                        MonoSingleton<UI_Map_M>.Inst.ReLoadMap((byte) mapId);
                    }
                }

                break;

            case 9921:
                packetData.Push<int>(b);
                packetData.Push<byte>((byte) c);
                packetData.SendMsg(99, 21, false);

                break;

            case 9922:
                packetData.Push<byte>((byte) b);
                packetData.SendMsg(99, 22, false);

                break;

            case 9927:
                packetData.SendMsg(99, 27, false);

                break;

            case 9935:
                packetData.Push<int>(b);
                packetData.SendMsg(99, 35, false);

                break;
        }

        // Ids above 110 already went through the first switch (or matched nothing) and must not
        // also produce message 99/3. Ids up to 110 find the packet still empty, because none of
        // them matched the first switch.
        if (a > 110)
            return;

        // The id is written first as a ushort, then the payload. For example a = 10, b = 5, c =
        // 300 sends ushort 10, byte 5 and int 300. An id with no case below sends only the id.
        packetData.Push<ushort>((ushort) a);

        switch (a)
        {
            case 1:
            case 2:
            case 4:
            case 69:
            case 70:
            case 100:
            case 102:
            case 103:
            case 107:
                packetData.Push<ushort>((ushort) b);

                break;

            case 3:
            case 5:
            case 6:
            case 8:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 19:
            case 47:
                packetData.Push<int>(b);

                break;

            case 10:
                packetData.Push<byte>((byte) b);
                packetData.Push<int>(c);

                break;

            // Three ushort values followed by a fixed zero byte.
            case 71:
                packetData.Push<ushort>((ushort) b);
                packetData.Push<ushort>((ushort) c);
                packetData.Push<ushort>((ushort) d);
                packetData.Push<byte>(0);

                break;

            case 99:
                packetData.Push<byte>((byte) b);

                break;

            case 101:
            case 105:
            case 106:
            case 108:
            case 109:
            case 110:
                packetData.Push<uint>((uint) b);

                break;
        }

        packetData.SendMsg(99, 3, false);
    }

    /// <summary>
    /// Sends a byte id and a uint amount as message 99/26. Values that fail to parse are sent as 0
    /// rather than being rejected.
    /// </summary>
    private void BtnPrepaid()
    {
        byte i;

        if (!byte.TryParse(mPraIdStr, out i))
            i = 0;

        PacketData packetData;

        uint i1;

        if (!uint.TryParse(mPra1Str, out i1))
            i1 = 0;

        packetData = new PacketData();

        packetData.Push<byte>(i);

        packetData.Push<uint>(i1);

        packetData.SendMsg(99, 26, false);
    }

    /// <summary>
    /// Blanks the saved server address, account name and password in GPlayerPrefs.
    /// </summary>
    private void BtnClearAccClick()
    {
        GPlayerPrefs.GSIp = string.Empty;
        GPlayerPrefs.AccountName = string.Empty;
        GPlayerPrefs.Password = string.Empty;
    }

    private void BtnPassGuideClick()
    {
    }

    /// <summary>
    /// Sends one message 99/7 for each occupied entry in the character, weapon and equipment bags.
    /// The entry's order, its index and its id are followed by kind 1, 2 or 3 for the three bags.
    /// An entry is skipped when any of the three values cast to zero.
    /// </summary>
    private void BtnClearBagClick()
    {
        for (int index = 0; index < GData.PlayerCharacterBag.Count; ++index)
        {
            PacketData packetData = new PacketData();
            TCharacterData playerCharacter = GData.PlayerCharacterBag[index];

            if ((byte) playerCharacter.BagIndex > 0 && (byte) playerCharacter.BagOrder > 0 && (ushort) playerCharacter.CardID > 0)
            {
                packetData.Push<byte>((byte) playerCharacter.BagOrder);
                packetData.Push<byte>((byte) playerCharacter.BagIndex);
                packetData.Push<ushort>((ushort) playerCharacter.CardID);
                packetData.Push<byte>(1);
                packetData.SendMsg(99, 7, false);
            }
        }

        for (int index = 0; index < GData.PlayerWeaponBag.Count; ++index)
        {
            PacketData packetData = new PacketData();
            TWeaponData playerWeapon = GData.PlayerWeaponBag[index];

            if ((byte) playerWeapon.BagIndex > 0 && (byte) playerWeapon.BagOrder > 0 && (ushort) playerWeapon.EquipmentID > 0)
            {
                packetData.Push<byte>((byte) playerWeapon.BagOrder);
                packetData.Push<byte>((byte) playerWeapon.BagIndex);
                packetData.Push<ushort>((ushort) playerWeapon.EquipmentID);
                packetData.Push<byte>(2);
                packetData.SendMsg(99, 7, false);
            }
        }

        for (int index = 0; index < GData.PlayerEquipmentBag.Count; ++index)
        {
            PacketData packetData = new PacketData();
            TArmorData playerEquipment = GData.PlayerEquipmentBag[index];

            if ((byte) playerEquipment.BagIndex > 0 && (byte) playerEquipment.BagOrder > 0 && (ushort) playerEquipment.EquipmentID > 0)
            {
                packetData.Push<byte>((byte) playerEquipment.BagOrder);
                packetData.Push<byte>((byte) playerEquipment.BagIndex);
                packetData.Push<ushort>((ushort) playerEquipment.EquipmentID);
                packetData.Push<byte>(3);
                packetData.SendMsg(99, 7, false);
            }
        }
    }

    /// <summary>
    /// Sends a ushort id and a uint count as message 99/30. An id of 0 or an unparsable id sends
    /// nothing, while a count of 0 is still sent.
    /// </summary>
    private void BtnAddPackageClick()
    {
        ushort i;

        if (!ushort.TryParse(mPraIdStr, out i))
            i = 0;

        uint i1;

        if (!uint.TryParse(mPra1Str, out i1))
            i1 = 0;

        PacketData packetData = new PacketData();

        if (i <= 0)
            return;

        packetData.Push<ushort>(i);

        packetData.Push<uint>(i1);

        packetData.SendMsg(99, 30, false);
    }

    /// <summary>
    /// Same layout and rules as BtnAddPackageClick, but sent as message 99/33.
    /// </summary>
    private void BtnAddMailClick()
    {
        ushort i;

        if (!ushort.TryParse(mPraIdStr, out i))
            i = 0;

        uint i1;

        if (!uint.TryParse(mPra1Str, out i1))
            i1 = 0;

        PacketData packetData = new PacketData();

        if (i <= 0)
            return;

        packetData.Push<ushort>(i);

        packetData.Push<uint>(i1);

        packetData.SendMsg(99, 33, false);
    }

    private void BtnMGClick()
    {
        int int0;

        if (int.TryParse(mPraIdStr, out int0))
        {
        }
    }

    /// <summary>
    /// Sends a ushort id and two bytes as message 99/5, only when all three parse to nonzero
    /// values. Because byte.TryParse fails above 255, "300" in either byte field also blocks the
    /// send.
    /// </summary>
    private void BtnAddCardClick()
    {
        ushort i;

        if (!ushort.TryParse(mPraIdStr, out i))
            i = 0;

        byte b;

        if (!byte.TryParse(mPra1Str, out b))
            b = 0;

        byte b1;

        if (!byte.TryParse(mPra2Str, out b1))
            b1 = 0;

        PacketData packetData;

        packetData = new PacketData();

        if (i <= 0 || b <= 0 || b1 <= 0)
            return;

        packetData.Push<ushort>(i);

        packetData.Push<byte>(b);

        packetData.Push<byte>(b1);

        packetData.SendMsg(99, 5, false);
    }

    /// <summary>
    /// Sends two ushorts as message 99/6, only when both are nonzero. A value above 65535 fails to
    /// parse and so blocks the send.
    /// </summary>
    private void BtnAddItemClick()
    {
        ushort i, i1;

        if (!ushort.TryParse(mPraIdStr, out i))
            i = 0;

        if (!ushort.TryParse(mPra1Str, out i1))
            i1 = 0;

        PacketData packetData;

        packetData = new PacketData();

        if (i <= 0 || i1 <= 0)
            return;

        packetData.Push<ushort>(i);

        packetData.Push<ushort>(i1);

        packetData.SendMsg(99, 6, false);
    }

    /// <summary>
    /// Sends bag index, bag order, ushort id and kind as message 99/7, only when all four are
    /// nonzero.
    /// </summary>
    private void BtnDelCardClick()
    {
        byte bagIndex;

        if (!byte.TryParse(mPraIdStr, out bagIndex))
            bagIndex = 0;

        byte bagOrder;

        if (!byte.TryParse(mPra1Str, out bagOrder))
            bagOrder = 0;

        ushort cardId;

        if (!ushort.TryParse(mPra2Str, out cardId))
            cardId = 0;

        byte kind;

        if (!byte.TryParse(mPra3Str, out kind))
            kind = 0;

        PacketData packetData;

        packetData = new PacketData();

        if (bagIndex <= 0 || bagOrder <= 0 || cardId <= 0 || kind <= 0)
            return;

        packetData.Push<byte>(bagIndex);

        packetData.Push<byte>(bagOrder);

        packetData.Push<ushort>(cardId);

        packetData.Push<byte>(kind);

        packetData.SendMsg(99, 7, false);
    }

    /// <summary>
    /// Fills a TCommItemData from the four fields and sends the whole struct as message 99/1, with
    /// no zero check.
    /// </summary>
    private void BtnAddCommonItemClick()
    {
        TCommItemData tcommItemData = new TCommItemData(true);

        if (!byte.TryParse(mPraIdStr, out tcommItemData.itemKind))
            tcommItemData.itemKind = 0;

        if (!byte.TryParse(mPra1Str, out tcommItemData.itemRarity))
            tcommItemData.itemRarity = 0;

        if (!int.TryParse(mPra2Str, out tcommItemData.itemPraAy[0]))
            tcommItemData.itemPraAy[0] = 0;

        // int.TryParse already sets its out argument to 0 when it fails, so this element gets 0 on
        // bad input just like the fields above.
        int.TryParse(mPra3Str, out tcommItemData.itemPraAy[1]);
        PacketData packetData = new PacketData();
        packetData.Push<TCommItemData>(tcommItemData);
        packetData.SendMsg(99, 1, false);
    }

    private void BtnGetMissionClick()
    {
        int int0;

        if (int.TryParse(mPraIdStr, out int0))
        {
        }
    }

    private void BtnFinMissionClick()
    {
        int int0;

        if (int.TryParse(mPraIdStr, out int0))
        {
        }
    }

    /// <summary>
    /// Unparsable input sends nothing. A negative id wraps in the uint cast, so -1 is sent as
    /// 4294967295. It is followed by a uint 0 and a byte 1 as message 7/6.
    /// </summary>
    private void BtnEnterStageClick()
    {
        int int0;

        if (!int.TryParse(mPraIdStr, out int0))
            return;

        PacketData packetData = new PacketData();
        packetData.Push<uint>((uint) int0);
        packetData.Push<uint>(0u);
        packetData.Push<byte>((byte) 1);
        packetData.SendMsg(7, 6, false);
    }

    /// <summary>
    /// Novice flags 7 and 8 are set even when the player is no longer a novice. The rest only runs
    /// while mIsNovice is true: it records story stage 4 with status 0, sends it in the same layout
    /// as property 9920, clears local teaching state and closes the teaching UI.
    /// </summary>
    public void BtnForceEndNewbieClick()
    {
        GFunction.SetNoviceFlagAtIdx(7, true);
        GFunction.SetNoviceFlagAtIdx(8, true);

        if (!GData.mIsNovice)
            return;

        // Read before mCurrentStep and mCurrentData are reset below, so it reflects the teaching
        // state as it was when the button was pressed.
        bool flag = UI_NoviceTeaching.CheckStep(0, -1) > 0;
        GData.mNowStoryStageID = 4;
        GData.mNowStoryStageStat = (byte) 0;
        PacketData packetData = new PacketData();
        packetData.Push<int>((int) GData.mNowStoryStageID);
        packetData.Push<byte>((byte) GData.mNowStoryStageStat);
        packetData.SendMsg(99, 20, false);
        GData.mIsNovice = false;
        UI_NoviceTeaching.SendNoviceFlag(6, 255);
        UI_NoviceTeaching.SendNoviceFlag(7, 255);
        UI_NoviceTeaching.mCurrentData = default(TNoviceTeachData);
        UI_NoviceTeaching.mCurrentStep = 0;
        UISingleton<UI_NoviceTeaching>.CloseAndDestroy();

        // Only for asset-based loading: may set the GPlayerPrefs flag and then runs the login
        // check on Main.mInst.
        if (GDefine._LoadType == EDataLoadType.Asset)
        {
            if (!GDefine._Debug && !GPlayerPrefs.HasLoginBRIVEDEX)
                GPlayerPrefs.IsCanIngeritBRIVEDEX = true;

            Main.mInst.ChkE758Login();
        }

        // When no teaching step was active, nothing more is needed. Otherwise any running AVG
        // scene is stopped, and with the default load type the home page is rebuilt through
        // UI_MainBottom.
        if (!flag)
            return;

        if (MonoSingleton<UI_AvgMode>.IsExist)
            MonoSingleton<UI_AvgMode>.Inst.StopAvg();

        if (GDefine._LoadType != default(EDataLoadType))
            return;

        UI_Home.ResetState();

        MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.Lv, () => MonoSingleton<UI_Home>.Inst.Show(true), () => UISingleton<UI_Home>.CloseAndDestroy(), GFunction.GetHometownNameByStageClear(), true, 1);
    }

    /// <summary>
    /// Sends a ushort and two bytes as message 99/8 with no validation, so unparsable fields go out
    /// as zeros.
    /// </summary>
    private void BtnSetKizunaClick()
    {
        ushort i;

        if (!ushort.TryParse(mPraIdStr, out i))
            i = 0;

        byte i1;

        if (!byte.TryParse(mPra1Str, out i1))
            i1 = 0;

        byte i2;

        if (!byte.TryParse(mPra2Str, out i2))
            i2 = 0;

        PacketData packetData;

        packetData = new PacketData();

        packetData.Push<ushort>(i);

        packetData.Push<byte>(i1);

        packetData.Push<byte>(i2);

        packetData.SendMsg(99, 8, false);
    }

    private void BtnEnterRotary()
    {
        UI_RotaryTable.SendEnterRotaryProtocol();
    }

    /// <summary>
    /// Only works while the battle UI is visible and in the Rire_Time state. It passes the parsed
    /// byte and int straight to BattleSys.clickSpeciallSkill.
    /// </summary>
    public void BtnBattleAbility()
    {
        if (!UISingleton<UI_Battle>.ExistAndVisible)
            return;

        if (MonoSingleton<UI_Battle>.Inst.BattleState != UI_Battle.BattleControlState.Rire_Time)
            return;

        byte b;

        if (!byte.TryParse(mPraIdStr, out b))
            b = 0;

        int int0;

        if (!int.TryParse(mPra1Str, out int0))
            int0 = 0;

        BattleSys.clickSpeciallSkill(b, int0);
    }

    /// <summary>
    /// Skipped outside a visible battle, in Connect mode, or while the battle state has its default
    /// value. Otherwise it runs BattleSys.battleWin as a coroutine.
    /// </summary>
    public void BtnBattleWin()
    {
        if (!UISingleton<UI_Battle>.ExistAndVisible)
            return;

        if (BattleSys.battleMode == EBattle.Connect)
            return;

        if (MonoSingleton<UI_Battle>.Inst.BattleState == default(UI_Battle.BattleControlState))
            return;

        CoroutineManager.StartCoroutineEx(BattleSys.battleWin(), false);
    }

    /// <summary>
    /// Same guards as BtnBattleWin, then runs battleLose with both flags false.
    /// </summary>
    public void BtnBattleLose()
    {
        if (!UISingleton<UI_Battle>.ExistAndVisible)
            return;

        if (BattleSys.battleMode == EBattle.Connect)
            return;

        if (MonoSingleton<UI_Battle>.Inst.BattleState == default(UI_Battle.BattleControlState))
            return;

        CoroutineManager.StartCoroutineEx(BattleSys.battleLose(false, false), false);
    }

    /// <summary>
    /// Skipped in Connect mode or while the battle state has its default value. Otherwise it starts
    /// the wave-end coroutine.
    /// </summary>
    public void BtnBattleNextWave()
    {
        if (BattleSys.battleMode == EBattle.Connect)
            return;

        if (MonoSingleton<UI_Battle>.Inst.BattleState == default(UI_Battle.BattleControlState))
            return;

        CoroutineManager.StartCoroutineEx(BattleSys.waveEnd(), false);
    }

    /// <summary>
    /// Sets MAX_SP on every existing character slot from 0 up to MAX_PEOPLE_NUM - 1. Empty slots
    /// are skipped.
    /// </summary>
    public void BtnBattleFullSp()
    {
        if (!UISingleton<UI_Battle>.ExistAndVisible)
            return;

        if (MonoSingleton<UI_Battle>.Inst.BattleState == default(UI_Battle.BattleControlState))
            return;

        byte b = 0;

        for (; b < (byte) BattleConst.MAX_PEOPLE_NUM; ++b)
        {
            if (!BattleSys.isCharExist(b))
                continue;

            BattleSys.SetMyTeamSkill(b, (ushort) BattleConst.MAX_SP);
        }
    }

    public void BtnClearHintFlag()
    {
        GData.mFirstTimeHintFlag = 0;
    }

    public void BtnClearPlayerPrefs()
    {
        // Removes every key saved through Unity's PlayerPrefs, not only debug ones.
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Sends byte 1 as message 99/9. BtnClearRegisterAccount sends byte 0 with the same codes.
    /// </summary>
    private void BtnRegisterAccount()
    {
        PacketData packetData = new PacketData();
        packetData.Push<byte>(1);
        packetData.SendMsg(99, 9, false);
    }

    private void BtnClearRegisterAccount()
    {
        PacketData packetData = new PacketData();
        packetData.Push<byte>(0);
        packetData.SendMsg(99, 9, false);
    }

    /// <summary>
    /// Appends a newline and the text, so even the first entry starts on a new line, since
    /// concatenating a null mLog gives an empty string. The text keeps growing until Clear Log
    /// empties it.
    /// </summary>
    public void Log(string log)
    {
        mLog = mLog + "\n" + log;
    }
}
