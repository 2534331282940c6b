/*
 * Drives the screen shown after a battle or a stage: an animated exp page for the player and team,
 * an optional level-up page, and a reward page, advanced one step per touch. A caller stores
 * parameters with Value_SetBattleFinishData, or with SetStageClearData and then
 * OpenStageClearFinishUI, and supplies items through GetAllItemData or SetStageExploreGetItem.
 * Showing the screen preloads team head textures, and DoTask then runs the matching setup. That
 * setup rewinds the player bar from the already-updated role data, and Update animates it forward
 * again while PlayerExpRunSet handles level rollovers. OnClick_Touch and NextPage move through
 * mBattleFinishState, and CloseBattleFinish ends the flow according to mFinishPageKind and
 * destroys the singleton.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_BattleFinish : UISingleton<UI_BattleFinish>
{
    /// <summary>
    /// Tracks which page a touch acts on. NextPage moves from MainPage to PlayerLevelUpPage only
    /// when a level was gained, then to GetItemPage, which serves both the item page and the stage
    /// clear page.
    /// </summary>
    public enum BattleFinishState
    {
        MainPage,
        PlayerLevelUpPage,
        GetItemPage
    }

    /// <summary>
    /// Pairs one stage reward slot's object with its transform so SetStageRewardBox can toggle and
    /// place each slot.
    /// </summary>
    private struct StageRewardBoxData
    {
        public GameObject gObjBox;
        public Transform transBox;

        public StageRewardBoxData(bool boolFlag)
        {
            transBox = null;
            gObjBox = null;
        }
    }

    public const float ExpMoveSpeed = 2f;

    private const float RewardOpenTime = 0.5f;

    private const float RewardIntervalTime = 0.2f;

    private const float LevelSoundLengh = 0.1f;

    /// <summary>
    /// Items gained, held statically and set by GetAllItemData or SetStageExploreGetItem before the
    /// screen opens. Entries are found through the numeric names given to item boxes.
    /// </summary>
    private static List<TCommItemData> mGetItemS = new List<TCommItemData>();

    /// <summary>
    /// Team members keyed by Index; both setup paths push each one through
    /// GFunction.SetCharacterData.
    /// </summary>
    public static Dictionary<int, TCharacterData> mDic_BattleTeamMemberData = new Dictionary<int, TCharacterData>();

    /// <summary>
    /// Player level stored at the end of the previous Open_MainPage; when it is at or above the
    /// level cap, the exp bar does not rewind.
    /// </summary>
    public static uint PLAYER_LAST_LEVEL;

    public readonly Vector3 BOX_START_POS = new Vector3(0f, 350f, 0f);

    /// <summary>
    /// Local positions for the item page, one array per item count. SeetCloneBoxSeat uses Get_N for
    /// N items and Get_10 for zero or more than ten.
    /// </summary>
    public readonly Vector3[] Get_1 = new Vector3[1]
    {
    new Vector3(0f, 100f, 0f)
    };

    public readonly Vector3[] Get_2 = new Vector3[2]
    {
    new Vector3(-150f, 5f, 0f),
    new Vector3(150f, 5f, 0f)
    };

    public readonly Vector3[] Get_3 = new Vector3[3]
    {
    new Vector3(-150f, -90f, 0f),
    new Vector3(0f, 100f, 0f),
    new Vector3(150f, -90f, 0f)
    };

    public readonly Vector3[] Get_4 = new Vector3[4]
    {
    new Vector3(-150f, 150f, 0f),
    new Vector3(150f, 150f, 0f),
    new Vector3(-150f, -6f, 0f),
    new Vector3(150f, -6f, 0f)
    };

    public readonly Vector3[] Get_5 = new Vector3[5]
    {
    new Vector3(-205f, -25f, 0f),
    new Vector3(-102.5f, 100f, 0f),
    new Vector3(0f, 150f, 0f),
    new Vector3(102.5f, 100f, 0f),
    new Vector3(205f, -25f, 0f)
    };

    public readonly Vector3[] Get_6 = new Vector3[6]
    {
    new Vector3(-255.5f, 3f, 0f),
    new Vector3(-170.5f, 98f, 0f),
    new Vector3(-51.5f, 97f, 0f),
    new Vector3(58.5f, 86f, 0f),
    new Vector3(169.5f, 9f, 0f),
    new Vector3(259.5f, -42f, 0f)
    };

    public readonly Vector3[] Get_7 = new Vector3[7]
    {
    new Vector3(-250f, 55f, 0f),
    new Vector3(-176f, 103f, 0f),
    new Vector3(-80f, 136f, 0f),
    new Vector3(0f, 150f, 0f),
    new Vector3(80f, 136f, 0f),
    new Vector3(176f, 103f, 0f),
    new Vector3(250f, 55f, 0f)
    };

    public readonly Vector3[] Get_8 = new Vector3[8]
    {
    new Vector3(-260f, 55f, 0f),
    new Vector3(-221.5f, 111f, 0f),
    new Vector3(-114.5f, 137.5f, 0f),
    new Vector3(-46.5f, 138.5f, 0f),
    new Vector3(46.5f, 138.5f, 0f),
    new Vector3(114.5f, 137.5f, 0f),
    new Vector3(221.5f, 111f, 0f),
    new Vector3(260f, 55f, 0f)
    };

    public readonly Vector3[] Get_9 = new Vector3[9]
    {
    new Vector3(-260f, 81f, 0f),
    new Vector3(-225f, 150f, 0f),
    new Vector3(-127f, 141f, 0f),
    new Vector3(-70f, 154f, 0f),
    new Vector3(1f, 158f, 0f),
    new Vector3(65f, 157f, 0f),
    new Vector3(128f, 139f, 0f),
    new Vector3(227f, 151f, 0f),
    new Vector3(269f, 79f, 0f)
    };

    public readonly Vector3[] Get_10 = new Vector3[10]
    {
    new Vector3(-260f, 81f, 0f),
    new Vector3(-225f, 150f, 0f),
    new Vector3(-130f, 165f, 0f),
    new Vector3(-69f, 195f, 0f),
    new Vector3(2.5f, 199f, 0f),
    new Vector3(74.5f, 199f, 0f),
    new Vector3(131f, 181f, 0f),
    new Vector3(227f, 153f, 0f),
    new Vector3(274f, 73f, 0f),
    new Vector3(221f, 18f, 0f)
    };

    /// <summary>
    /// Positions for stage reward slots by reward count; SetStageRewardBox uses ExploreGet_5 for
    /// counts outside one to five.
    /// </summary>
    public readonly Vector3[] ExploreGet_1 = new Vector3[1]
    {
    new Vector3(0f, 50f, 0f)
    };

    public readonly Vector3[] ExploreGet_2 = new Vector3[2]
    {
    new Vector3(-160f, 40f, 0f),
    new Vector3(160f, 40f, 0f)
    };

    public readonly Vector3[] ExploreGet_3 = new Vector3[3]
    {
    new Vector3(-160f, -60f, 0f),
    new Vector3(0f, 50f, 0f),
    new Vector3(160f, -60f, 0f)
    };

    public readonly Vector3[] ExploreGet_4 = new Vector3[4]
    {
    new Vector3(-160f, 100f, 0f),
    new Vector3(160f, 100f, 0f),
    new Vector3(-160f, -80f, 0f),
    new Vector3(160f, -80f, 0f)
    };

    public readonly Vector3[] ExploreGet_5 = new Vector3[5]
    {
    new Vector3(-219f, -93f, 0f),
    new Vector3(-110f, 25f, 0f),
    new Vector3(0f, 100f, 0f),
    new Vector3(110f, 25f, 0f),
    new Vector3(219f, -93f, 0f)
    };

    public GameObject TouchObject;

    public GameObject PageS;

    private int mPlayerLevel;

    private int mOrig_PlayerLevel;

    private float mPlayerExp;

    /// <summary>
    /// Total player exp to animate, which is the gain plus 0.01; the run ends when mPlayerExp_Add
    /// would pass it.
    /// </summary>
    private float mPlayerExp_AddExp;

    /// <summary>
    /// Exp animated so far; compared with mPlayerExp_AddExp to detect the end of the run.
    /// </summary>
    private float mPlayerExp_Add;

    /// <summary>
    /// Exp needed to clear the level shown on the bar; the fill is mPlayerExp divided by this
    /// value.
    /// </summary>
    private float mPlayerExp_Max;

    /// <summary>
    /// True while Update steps the player exp bar; cleared when the run finishes, is skipped or
    /// hits the level cap.
    /// </summary>
    private bool mPlayerExpSwitch;

    /// <summary>
    /// Set once a team box reports CheckLife. The first touch after the run then shows the die tip,
    /// and the next touch moves on.
    /// </summary>
    public bool Check_Life;

    /// <summary>
    /// Set when the animated level passes the starting level; NextPage then shows the level-up
    /// page.
    /// </summary>
    public bool Check_PlayerLevelUp;

    /// <summary>
    /// Time before which PlaySoundLevelUp stays silent.
    /// </summary>
    private float mLevelUpSoundTime;

    public GameObject MainPage;

    public GameObject CharacterBoxS;

    public GameObject[] CharacterBox;

    public UILabel mUI_PlayerExpText;

    public UILabel mUI_CharacterExpText;

    public UISprite mUI_PlayerExpBar;

    public UILabel mPlayerNameText;

    public GameObject mUIDieTip;

    public GameObject mPlayerLevelUpEf;

    public GameObject mPlayerLevelUpPage;

    public UILabel mUIPlayerLevel_Old;

    public UILabel mUIPlayerLevel_Now;

    public UILabel mUIPlayerApMax_Old;

    public UILabel mUIPlayerApMax_Now;

    public UILabel mUIPlayerFriendMax_Old;

    public UILabel mUIPlayerFriendMax_New;

    public UILabel mUIPlayerBpMax_Old;

    public UILabel mUIPlayerBpMax_Now;

    public UILabel mUIPlayerFindUp_Old;

    public UILabel mUIPlayerFindUp_Now;

    /// <summary>
    /// False while the item page is still revealing boxes; a touch in that state skips the reveal
    /// instead of leaving the page.
    /// </summary>
    private bool mCheckOpenBoxFinish = false;

    public GameObject GetItemPage;

    public GameObject Box_Clone;

    /// <summary>
    /// Pooled item page slots; SeetCloneBoxSeat uses the first ItemCount of them and names each one
    /// by its index.
    /// </summary>
    public List<GameObject> AllBoxS = new List<GameObject>();

    public GameObject EFClone;

    private GameObject mStageClearPage;

    private GameObject mStageRewardBox;

    private Transform mStageRewardTrans;

    private GameObject mStageItemBox;

    private GameObject mStageClickItem;

    private Transform mStageItemTrans;

    private StageRewardBoxData[] mStageRewardBoxsAy;

    private Vector2 cStageRewardBoxPos;

    private int cStageItemLineMax;

    private Vector2 cStageItemStartPos;

    private Vector2 cStageItemGap;

    /// <summary>
    /// Kind of finish: 0 and 3 end a battle and 1 ends a stage. CloseBattleFinish and the page
    /// checks branch on it, and other values take their fallback branches.
    /// </summary>
    private byte mFinishPageKind;

    /// <summary>
    /// Which setup DoTask runs once the portraits are loaded: 1 for a battle, 2 for a stage.
    /// </summary>
    private int mDoTaskIndex;

    /// <summary>
    /// Parameters carried from the public setters to the deferred setup: [team, character exp,
    /// player exp, kind] for a battle and [team, exp, exp] for a stage.
    /// </summary>
    private List<int> mScratchInt = new List<int>();

    private bool mWinCheck;

    private GameObject[] mEffBoxAy;

    public BattleFinishState mBattleFinishState;

    public bool mCheckLevelUpFirst;

    private bool mTouchClose;

    /// <summary>
    /// Head textures by card ID, filled by Texture2DSave before setup and read by
    /// Texture2D_CharSet.
    /// </summary>
    private Dictionary<ushort, Texture2D> mDic_CharTexSave = new Dictionary<ushort, Texture2D>();

    /// <summary>
    /// Runs the player exp bar each frame. Once every bar has finished on the main page it stops
    /// sound 102, which Open_MainPage started, and it keeps repeating that stop each frame
    /// afterwards.
    /// </summary>
    private void Update()
    {
        if (mPlayerExpSwitch)
        {
            PlayerExpRun();
        }
        if (CheckAllExpRunFinish() && mBattleFinishState == BattleFinishState.MainPage)
        {
            MonoSingleton<AudioSys>.Inst.StopAllSoundByID(102);
        }
    }

    /// <summary>
    /// Showing starts portrait preloading, which ends in DoTask; hiding does nothing here.
    /// </summary>
    protected override void OnShow(bool isShow)
    {
        if (isShow)
        {
            CoroutineManager.StartCoroutineEx(StartPreparePic(), false);
        }
    }

    /// <summary>
    /// One touch handler for all pages. On the main page, a touch during the exp run skips it, and
    /// a touch after the run checks for team members flagged by CheckLife before moving on.
    /// </summary>
    private void OnClick_Touch(GameObject AA)
    {
        switch (mBattleFinishState)
        {
            case BattleFinishState.MainPage:
                {
                    if (!CheckAllExpRunFinish())
                    {
                        Skip_PlayerExpRun();
                        MonoSingleton<AudioSys>.Inst.StopAllSoundByID(102);
                        break;
                    }
                    if (Check_Life)
                    {
                        NextPage();
                        break;
                    }
                    // Walks team slots and skips the friend slot, so boxIndex counts only slots
                    // that own a CharacterBox. With four boxes and friendIdx 2, slots 0, 1, 3 and
                    // 4 map to boxes 0 to 3.
                    int boxIndex = 0;
                    for (int slot = 0; slot < CharacterBox.Length + 1; slot++)
                    {
                        if (slot == GData.BattleTeam[GData.mRoleData.BattleTeamUse].friendIdx)
                        {
                            continue;
                        }
                        if (GData.BattleTeam[GData.mRoleData.BattleTeamUse].charIdx[slot] > 0 && CharacterBox[boxIndex].GetComponent<Com_BattleFinish_ExpBox>().CheckLife())
                        {
                            Check_Life = true;
                        }
                        boxIndex++;
                    }
                    // With no flagged member it moves on at once; otherwise the die tip stays up
                    // and Check_Life makes the next touch move on.
                    if (!Check_Life)
                    {
                        NextPage();
                    }
                    else
                    {
                        GameObjectUtil.SetGobjActive(mUIDieTip, true);
                    }
                    break;
                }
            case BattleFinishState.GetItemPage:
                NextPage();
                break;
            case BattleFinishState.PlayerLevelUpPage:
                NextPage();
                break;
        }
    }

    /// <summary>
    /// Box names hold the item's index in mGetItemS; a name that doesn't give a valid index opens
    /// nothing.
    /// </summary>
    private void OnClick_DetailOpen(GameObject AA)
    {
        int index = StringUtil.ToInt(AA.name);
        if (mGetItemS.Count > index && index >= 0)
        {
            GFunction.OpenRewardDetail(mGetItemS[index]);
        }
    }

    /// <summary>
    /// Reward slot names carry a six-character prefix followed by a one-based number, so the number
    /// minus one indexes stepRewardAy. Unparseable names, out-of-range numbers and items of kind 0
    /// open nothing.
    /// </summary>
    private void StageRewardBoxClick(GameObject gObj)
    {
        int index = 0;
        if (!int.TryParse(gObj.name.Remove(0, 6), out index))
        {
            return;
        }
        if (!GFunction.ChkIdxInAyRange(index - 1, GStageMgr.mStageStepData.stepRewardAy))
        {
            return;
        }
        if (GStageMgr.mStageStepData.stepRewardAy[index - 1].itemKind == 0)
        {
            return;
        }
        GFunction.OpenRewardDetail(GStageMgr.mStageStepData.stepRewardAy[index - 1]);
    }

    public void NextPage()
    {
        List<TCommItemData> itemS = null;
        switch (mBattleFinishState)
        {
            case BattleFinishState.MainPage:
                // Pending stage unlock hints take priority, and the state is left at MainPage.
                if (GData.mStageUnlockHintList.Count > 0)
                {
                    MonoSingleton<UI_StoryHint>.Inst.Value_OpenMsg(null);
                }
                else if (Check_PlayerLevelUp)
                {
                    OpenPlayerLevelUpPage();
                    UpdatePlayerData();
                }
                else
                {
                    ChkOpenGetItem();
                }
                break;
            case BattleFinishState.PlayerLevelUpPage:
                ChkOpenGetItem();
                break;
            case BattleFinishState.GetItemPage:
                // A touch on an unfinished page only completes the reveal. SkipAllGetItemFunc sets
                // mCheckOpenBoxFinish, so the next call proceeds.
                if (!mCheckOpenBoxFinish)
                {
                    SkipAllGetItemFunc();
                    break;
                }
                itemS = new List<TCommItemData>();
                if (mGetItemS == null)
                {
                    CloseBattleFinish();
                    break;
                }
                // For a stage, step rewards come first and gained items are appended unless
                // Contains already finds them. Kinds 0 and 3 pass the gained list as it is, and
                // any other kind passes an empty list.
                if (mFinishPageKind == 1)
                {
                    itemS = new List<TCommItemData>(GStageMgr.mStageStepData.stepRewardAy);
                    for (int i = 0; i < mGetItemS.Count; i++)
                    {
                        if (!itemS.Contains(mGetItemS[i]))
                        {
                            itemS.Add(mGetItemS[i]);
                        }
                    }
                }
                else if (mFinishPageKind == 0 || mFinishPageKind == 3)
                {
                    itemS = mGetItemS;
                }
                // UI_Meet receives CloseBattleFinish as its callback, so teardown runs when it
                // calls back.
                MonoSingleton<UI_Meet>.Inst.Meet(EMeetType.BattleFin, CloseBattleFinish, itemS);
                break;
        }
    }

    /// <summary>
    /// Chooses the reward page for the finish kind, or closes when there is nothing to show.
    /// Battles need gained items; stages need gained items or step rewards.
    /// </summary>
    public void ChkOpenGetItem()
    {
        if (mFinishPageKind == 0 || mFinishPageKind == 3)
        {
            if (mGetItemS != null && mGetItemS.Count > 0)
            {
                OpenGetItemPage();
            }
            else
            {
                CloseBattleFinish();
            }
        }
        else if (mFinishPageKind == 1)
        {
            if ((mGetItemS != null && mGetItemS.Count > 0) || GStageMgr.mStageStepData.stepRewardAy.Length > 0)
            {
                OpenStageClearPage();
            }
            else
            {
                CloseBattleFinish();
            }
        }
        else
        {
            CloseBattleFinish();
        }
    }

    /// <summary>
    /// Tears down according to mFinishPageKind, then destroys this singleton whatever the kind.
    /// </summary>
    private void CloseBattleFinish()
    {
        // mTouchClose guards against running the teardown twice: the first call sets it.
        if (mTouchClose)
        {
            return;
        }
        mTouchClose = true;
        // Battle end: the battle UI is destroyed, the win result goes to GStageMgr and its process
        // runs, and a loss shows message 111011.
        if (mFinishPageKind == 0)
        {
            MonoSingleton<UI_Battle>.DestroyInst();
            GStageMgr.SetBattleWin(mWinCheck);
            GStageMgr.DoProc();
            if (!mWinCheck)
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(111011, null, new int[0]);
            }
        }
        else if (mFinishPageKind == 1)
        {
            // If no all-clear screen opens, the map is opened instead.
            if (!GStageMgr.OpenAllClearUI())
            {
                CoroutineManager.StartCoroutineEx(GStageMgr.OpenMapM(true), false);
            }
        }
        else if (mFinishPageKind == 3)
        {
            MonoSingleton<UI_Battle>.DestroyInst();
            GStageMgr.SetBattleWin(mWinCheck);
            // The argument is true when the connect room ID is zero or below.
            ConnectBattle.returnHome(GData.mConnectRoomID <= 0);
        }
        MonoSingleton<UI_BattleFinish>.DestroyInst();
    }

    private void StartToClose() { GameObjectUtil.SetGobjActive(mUIDieTip, false); GameObjectUtil.SetGobjActive(mPlayerLevelUpEf, false); }

    private void CloseAllPage() { TransformUtil.SetChildActive(PageS, false); }

    private void Swi_TouchObject(bool Swi) { GameObjectUtil.SetGobjActive(TouchObject.transform.parent.gameObject, Swi); }

    /// <summary>
    /// Finished means no occupied slot's box has mCheckRunFinish set and the player bar has
    /// stopped; a set flag counts as still running.
    /// </summary>
    private bool CheckAllExpRunFinish()
    {
        // With no boxes assigned (the serializer gives the array empty until the screen's load fills
        // it), the bars count as unfinished.
        if (CharacterBox == null || CharacterBox.Length == 0)
        {
            return false;
        }
        int boxIndex = 0;
        for (int slot = 0; slot < CharacterBox.Length + 1; slot++)
        {
            if (slot == GData.BattleTeam[GData.mRoleData.BattleTeamUse].friendIdx)
            {
                continue;
            }
            if (GData.BattleTeam[GData.mRoleData.BattleTeamUse].charIdx[slot] > 0 && CharacterBox[boxIndex].GetComponent<Com_BattleFinish_ExpBox>().mCheckRunFinish)
            {
                return false;
            }
            boxIndex++;
        }
        if (mPlayerExpSwitch)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The role data already includes the gain, so this rewinds the bar to where it stood before
    /// and lets Update animate it back.
    /// </summary>
    private void Open_MainPage()
    {
        // At or past the cap there is nothing to animate, so the gain is zeroed and both levels
        // are pinned to the previous level.
        if (PLAYER_LAST_LEVEL >= GFunction.GetRoleLvMax())
        {
            mPlayerExp_AddExp = 0f;
            mOrig_PlayerLevel = (int)PLAYER_LAST_LEVEL;
            mPlayerLevel = (int)PLAYER_LAST_LEVEL;
        }
        else
        {
            // Example: level 5 with 30 exp and a gain of 100. 30 - 100 is negative, so the level
            // drops to 4 and the level 4 requirement (say 80) is added, giving 110. Then 110 - 100
            // leaves 10, so the bar starts at level 4 with 10/80.
            int addExp = (int)mPlayerExp_AddExp;
            while (addExp > 0)
            {
                if (mPlayerExp - addExp >= 0f)
                {
                    mPlayerExp -= addExp;
                    addExp = 0;
                }
                else
                {
                    mOrig_PlayerLevel--;
                    mPlayerLevel = mOrig_PlayerLevel;
                    mPlayerExp += GFunction.GetRoleLvUpExp((ushort)mOrig_PlayerLevel);
                    mPlayerExp_Max = GFunction.GetRoleLvUpExp((ushort)mOrig_PlayerLevel);
                }
            }
        }
        // Records the current level for the next finish screen.
        PLAYER_LAST_LEVEL = GData.mRoleData.roleLV;
        GameObjectUtil.SetGobjActive(MainPage, true);
        mPlayerExpSwitch = true;
        MonoSingleton<AudioSys>.Inst.PlaySound(102);
    }

    /// <summary>
    /// Ends the run at once. The player bar advances by its remaining exp and each occupied box is
    /// told to skip; nothing happens if the run has already stopped.
    /// </summary>
    private void Skip_PlayerExpRun()
    {
        if (!mPlayerExpSwitch)
        {
            return;
        }
        mPlayerExpSwitch = false;
        int boxIndex = 0;
        for (int slot = 0; slot < CharacterBox.Length + 1; slot++)
        {
            if (slot == GData.BattleTeam[GData.mRoleData.BattleTeamUse].friendIdx)
            {
                continue;
            }
            if (GData.BattleTeam[GData.mRoleData.BattleTeamUse].charIdx[slot] > 0)
            {
                // Called once per occupied slot; the first call spends the whole remainder, which
                // leaves next to nothing for later calls.
                PlayerExpRunSkip();
                CharacterBox[boxIndex].GetComponent<Com_BattleFinish_ExpBox>().TouchSkip();
            }
            boxIndex++;
        }
    }

    /// <summary>
    /// Each frame adds half the total gain scaled by deltaTime, so a full run takes about two
    /// seconds. A gain of 100.01 at 60 frames a second steps about 0.83 per frame.
    /// </summary>
    private void PlayerExpRun() { PlayerExpRunSet(mPlayerExp_AddExp / 2f * Time.deltaTime); }

    private void PlayerExpRunSkip() { PlayerExpRunSet(mPlayerExp_AddExp - mPlayerExp_Add); }

    /// <summary>
    /// Adds one step to the bar and rolls over levels. It snaps to the stored role values once the
    /// step would pass the total, or when the total is under 0.9.
    /// </summary>
    private void PlayerExpRunSet(float Exp)
    {
        // At the level cap the bar is emptied and the run stops.
        if (mPlayerLevel >= GFunction.GetRoleLvMax())
        {
            mPlayerLevel = (int)GFunction.GetRoleLvMax();
            mPlayerExp = mPlayerExp_Max;
            mUI_PlayerExpBar.fillAmount = 0f;
            mPlayerExpSwitch = false;
            return;
        }
        float exp = Exp;
        // On overshoot or a near-zero gain, the bar takes the final level and exp from the role
        // data, and a level above the shown one marks a level up.
        if (mPlayerExp_Add + exp > mPlayerExp_AddExp || mPlayerExp_AddExp < 0.9f)
        {
            if (GData.mRoleData.roleLV > mPlayerLevel)
            {
                mPlayerExp_Max = GFunction.GetRoleLvUpExp(GData.mRoleData.roleLV);
                Check_PlayerLevelUp = true;
                if (!mPlayerLevelUpEf.activeSelf)
                {
                    PlaySoundLevelUp();
                }
                GameObjectUtil.SetGobjActive(mPlayerLevelUpEf, true);
            }
            mPlayerLevel = GData.mRoleData.roleLV;
            mPlayerExp = GData.mRoleData.roleExp;
            mUI_PlayerExpBar.fillAmount = mPlayerExp * 1f / mPlayerExp_Max;
            mPlayerExpSwitch = false;
            return;
        }
        mPlayerExp_Add += exp;
        // Rolls over as many levels as the step covers. For example, 70/80 plus a step of 25
        // spends 10 to reach the next level at 0 exp and keeps 15.
        while (exp + mPlayerExp >= mPlayerExp_Max)
        {
            exp -= mPlayerExp_Max - mPlayerExp;
            mPlayerLevel++;
            mPlayerExp = 0f;
            mPlayerExp_Max = GFunction.GetRoleLvUpExp((ushort)mPlayerLevel);
            Check_PlayerLevelUp = true;
            if (!mPlayerLevelUpEf.activeSelf)
            {
                PlaySoundLevelUp();
            }
            GameObjectUtil.SetGobjActive(mPlayerLevelUpEf, true);
        }
        mPlayerExp += exp;
        mUI_PlayerExpBar.fillAmount = mPlayerExp * 1f / mPlayerExp_Max;
    }

    /// <summary>
    /// Plays the level-up sound, switches state and shows only the level-up page.
    /// </summary>
    private void OpenPlayerLevelUpPage()
    {
        PlaySoundLevelUp();
        mBattleFinishState = BattleFinishState.PlayerLevelUpPage;
        CloseAllPage();
        GameObjectUtil.SetGobjActive(mPlayerLevelUpPage, true);
    }

    /// <summary>
    /// Fills old and new values from the level limit data for the starting and reached levels. The
    /// old friend cap comes from the old level and the new one from GetFriendMaxCount(0); the
    /// resource bonus texts get a looked-up suffix.
    /// </summary>
    private void UpdatePlayerData()
    {
        TPlayerLvData oldData = GFunction.GetPlayerUpperLimitData(mOrig_PlayerLevel);
        TPlayerLvData newData = GFunction.GetPlayerUpperLimitData(mPlayerLevel);
        mUIPlayerLevel_Old.text = oldData.lv.ToString();
        mUIPlayerLevel_Now.text = newData.lv.ToString();
        mUIPlayerApMax_Old.text = oldData.apMax.ToString();
        mUIPlayerApMax_Now.text = newData.apMax.ToString();
        mUIPlayerFriendMax_Old.text = GFunction.GetFriendMaxCountForLevel(oldData.lv).ToString();
        mUIPlayerFriendMax_New.text = GFunction.GetFriendMaxCount(0).ToString();
        mUIPlayerBpMax_Old.text = oldData.bp.ToString();
        mUIPlayerBpMax_Now.text = newData.bp.ToString();
        mUIPlayerFindUp_Old.text = oldData.resourceUp.ToString() + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8134);
        mUIPlayerFindUp_Now.text = newData.resourceUp.ToString() + X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(8134);
    }

    /// <summary>
    /// Shows the item page with the reveal marked unfinished; touch is switched on after 1.5
    /// seconds if it is off.
    /// </summary>
    private void OpenGetItemPage()
    {
        mBattleFinishState = BattleFinishState.GetItemPage;
        CloseAllPage();
        mCheckOpenBoxFinish = false;
        GameObjectUtil.SetGobjActive(GetItemPage, true);
        SeetCloneBoxSeat(mGetItemS.Count);
        TopTipControl();
        StartCoroutine(ObjectSetActiveAfterSec(TouchObject.transform.parent.gameObject, 1.5f, true));
    }

    private void SeetCloneBoxSeat(int ItemCount)
    {
        Vector3[] seats = Get_10;
        switch (ItemCount)
        {
            case 1:
                seats = Get_1;
                break;
            case 2:
                seats = Get_2;
                break;
            case 3:
                seats = Get_3;
                break;
            case 4:
                seats = Get_4;
                break;
            case 5:
                seats = Get_5;
                break;
            case 6:
                seats = Get_6;
                break;
            case 7:
                seats = Get_7;
                break;
            case 8:
                seats = Get_8;
                break;
            case 9:
                seats = Get_9;
                break;
            case 10:
                seats = Get_10;
                break;
            default:
                seats = Get_10;
                break;
        }
        // Only the first ItemCount pooled boxes are placed; items past the pool's ten are not shown.
        for (int i = 0; i < ItemCount && i < AllBoxS.Count; i++)
        {
            // Each box is named by its index before GetItemObjcetDataUpdate reads that name back.
            AllBoxS[i].name = i.ToString();
            AllBoxS[i].gameObject.transform.localPosition = seats[i];
            GameObjectUtil.SetGobjActive(AllBoxS[i], true);
            GetItemObjcetDataUpdate(AllBoxS[i]);
        }
    }

    /// <summary>
    /// Builds one revealed item in a box: the reward view plus, for rarity 1 to 6, an opening
    /// effect and a showing effect copied from EFClone children named by rarity. Their timing is
    /// then set from the box index.
    /// </summary>
    private void GetItemObjcetDataUpdate(GameObject BoxObject)
    {
        int index = StringUtil.ToInt(BoxObject.name);
        if (index > mGetItemS.Count)
        {
            return;
        }
        GameObject itemObj = Instantiate(Box_Clone);
        TransformUtil.SetParent(itemObj, BoxObject);
        itemObj.transform.localPosition = Vector3.zero;
        itemObj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        TCommItemData itemData = mGetItemS[index];
        int rarity = 0;
        GameObject openEf = null;
        GameObject showEf = null;
        GFunction.SetReward(itemObj, itemData, true, false, true, true, false);
        rarity = itemData.itemRarity;
        if (rarity > 0 && rarity <= 6)
        {
            openEf = Instantiate(GameObjectUtil.FindChildGameObjectByName(EFClone, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21546) + rarity.ToString()).gameObject);
            TransformUtil.SetParent(openEf, BoxObject);
            openEf.transform.localPosition = Vector3.zero;
            openEf.name = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21552);
            showEf = Instantiate(GameObjectUtil.FindChildGameObjectByName(EFClone, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21578) + rarity.ToString()).gameObject);
            TransformUtil.SetParent(showEf, BoxObject);
            showEf.transform.localPosition = Vector3.zero;
            showEf.name = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21584);
        }
        GameObjectUtil.SetGobjActive(itemObj, false);
        // These names are how SkipGetItemFunc and ObjectSetActiveAfterSec find the children.
        itemObj.name = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21608);
        GameObjectUtil.SetGobjActive(showEf, false);
        // Box i shows its item at 0.7*(i+1) + 1 seconds, and its effects switch 0.3 seconds
        // earlier. Box 0 switches effects at 1.4 and shows the item at 1.7; box 2 does so at 2.8
        // and 3.1.
        float delay = 1f;
        StartCoroutine(ObjectSetActiveAfterSec(itemObj, 0.7f * (index + 1) + delay, true));
        StartCoroutine(ObjectSetActiveAfterSec(openEf, 0.7f * (index + 1) - 0.3f + delay, false));
        StartCoroutine(ObjectSetActiveAfterSec(showEf, 0.7f * (index + 1) - 0.3f + delay, true));
    }

    /// <summary>
    /// Plays sound 407 and hides one child of the top tip depending on the finish kind; kind 2
    /// hides none.
    /// </summary>
    private void TopTipControl()
    {
        GameObject topTip = GameObjectUtil.FindChildGameObjectByName(GetItemPage, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21634));
        MonoSingleton<AudioSys>.Inst.PlaySound(407);
        switch (mFinishPageKind)
        {
            case 0:
                GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(topTip, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21652)), false);
                break;
            case 1:
                GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(topTip, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21684)), false);
                break;
            case 2:
                break;
            case 3:
                GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(topTip, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21652)), false);
                break;
        }
    }

    /// <summary>
    /// Sets an object's active state after a delay. Null objects and objects already in that state
    /// are left alone, so a reveal that was skipped doesn't fire again. Switching on the showing
    /// effect plays sound 32.
    /// </summary>
    private IEnumerator ObjectSetActiveAfterSec(GameObject Object, float Sec = 1.5f, bool Active = true)
    {
        yield return new WaitForSeconds(Sec);
        if (Object != null && Object.activeSelf != Active)
        {
            GameObjectUtil.SetGobjActive(Object, Active);
            if (Object.name == X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21584))
            {
                MonoSingleton<AudioSys>.Inst.PlaySound(32);
            }
        }
    }

    /// <summary>
    /// Reveals one box at once: the showing effect and item on, the opening effect off.
    /// </summary>
    private void SkipGetItemFunc(GameObject getItemObject)
    {
        GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(getItemObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21584)), true);
        GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(getItemObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21608)), true);
        GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(getItemObject, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21552)), false);
    }

    private void SkipAllGetItemFunc()
    {
        mCheckOpenBoxFinish = true;
        // For a stage, or with no items, there is no last box, so the call goes straight to
        // NextPage; otherwise the last used pooled box is checked.
        GameObject lastBox = (mFinishPageKind == 1 || mGetItemS.Count == 0) ? null : AllBoxS[Mathf.Min(mGetItemS.Count, AllBoxS.Count) - 1];
        // If its item is already visible, the reveal had ended, so this moves on. Otherwise every
        // box is revealed, sound 32 plays and touch pauses for half a second.
        if (lastBox == null || GameObjectUtil.FindChildGameObjectByName(lastBox, X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21608)).activeSelf)
        {
            NextPage();
            return;
        }
        MonoSingleton<AudioSys>.Inst.PlaySound(32);
        Swi_TouchObject(false);
        StartCoroutine(ObjectSetActiveAfterSec(TouchObject.transform.parent.gameObject, 0.5f, true));
        foreach (GameObject box in AllBoxS)
        {
            SkipGetItemFunc(box);
        }
    }

    /// <summary>
    /// Uses the GetItemPage state so touches follow the same skip-then-leave path. Because
    /// mCheckOpenBoxFinish is not reset here, the first touch calls SkipAllGetItemFunc, which finds
    /// no last box and moves on.
    /// </summary>
    private void OpenStageClearPage()
    {
        mBattleFinishState = BattleFinishState.GetItemPage;
        CloseAllPage();
        GameObjectUtil.SetGobjActive(mStageClearPage, true);
        SetStageClearBox();
        Swi_TouchObject(false);
        StartCoroutine(ObjectSetActiveAfterSec(TouchObject.transform.parent.gameObject, 1f, true));
        MonoSingleton<AudioSys>.Inst.PlaySound(32);
    }

    /// <summary>
    /// With no step rewards, the reward area is hidden and the item area takes its position.
    /// </summary>
    private void SetStageClearBox()
    {
        if (GStageMgr.mStageStepData.stepRewardAy.Length > 0)
        {
            SetStageRewardBox();
        }
        else
        {
            GameObjectUtil.SetGobjActive(mStageRewardBox, false);
            mStageItemTrans.localPosition = cStageRewardBoxPos;
        }
        SetStageItemBox();
    }

    /// <summary>
    /// Places one slot per step reward, up to the number of seats, and hides slots past that, so at
    /// most five rewards show.
    /// </summary>
    private void SetStageRewardBox()
    {
        Vector3[] seats = ExploreGet_5;
        int rewardCount = GStageMgr.mStageStepData.stepRewardAy.Length;
        switch (rewardCount)
        {
            case 1:
                seats = ExploreGet_1;
                break;
            case 2:
                seats = ExploreGet_2;
                break;
            case 3:
                seats = ExploreGet_3;
                break;
            case 4:
                seats = ExploreGet_4;
                break;
            case 5:
                seats = ExploreGet_5;
                break;
        }
        for (int i = 0; i < mStageRewardBoxsAy.Length; i++)
        {
            if (i >= seats.Length)
            {
                GameObjectUtil.SetGobjActive(mStageRewardBoxsAy[i].gObjBox, false);
                continue;
            }
            GameObjectUtil.SetGobjActive(mStageRewardBoxsAy[i].gObjBox, true);
            mStageRewardBoxsAy[i].transBox.localPosition = seats[i];
            GameObject itemObj = Instantiate(Box_Clone);
            itemObj.name = X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(21714);
            TransformUtil.SetParent(itemObj, mStageRewardBoxsAy[i].gObjBox);
            itemObj.transform.localPosition = Vector3.zero;
            itemObj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            TCommItemData itemData = GStageMgr.mStageStepData.stepRewardAy[i];
            // Items of kind 1 have itemPraAy[1] replaced by GetMoneyBonus of that value before the
            // reward is drawn.
            if (itemData.itemKind == 1)
            {
                itemData.itemPraAy[1] = GFunction.GetMoneyBonus(itemData.itemPraAy[1]);
            }
            GFunction.SetReward(itemObj, itemData, true, false, true, true, false);
            // A rarity that indexes into mEffBoxAy adds that effect; other rarities get none.
            if (GFunction.ChkIdxInAyRange(itemData.itemRarity, mEffBoxAy))
            {
                GameObject effObj = Instantiate(mEffBoxAy[itemData.itemRarity]);
                TransformUtil.SetParent(effObj, mStageRewardBoxsAy[i].gObjBox);
                effObj.transform.localPosition = Vector3.zero;
            }
            GameObjectUtil.SetGobjActive(itemObj, false);
            StartCoroutine(ObjectSetActiveAfterSec(itemObj, 1f, true));
        }
    }

    /// <summary>
    /// Lays gained items in a grid of cStageItemLineMax per row. With 5 per row, item 7 sits in
    /// column 2, row 1, offset by 2 gap.x and 1 gap.y from the start.
    /// </summary>
    private void SetStageItemBox()
    {
        for (int i = 0; i < mGetItemS.Count; i++)
        {
            float posX = cStageItemStartPos.x + i % cStageItemLineMax * cStageItemGap.x;
            float posY = cStageItemStartPos.y + i / cStageItemLineMax * cStageItemGap.y;
            GameObject clickItem = Instantiate(mStageClickItem);
            TransformUtil.SetParent(clickItem, mStageItemBox);
            clickItem.transform.localPosition = new Vector3(posX, posY);
            // Naming by index lets OnClick_DetailOpen find the item.
            clickItem.name = i.ToString();
            GameObject itemObj = Instantiate(Box_Clone);
            TransformUtil.SetParent(itemObj, clickItem);
            itemObj.transform.localPosition = Vector3.zero;
            itemObj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            GameObjectUtil.SetGobjActive(itemObj, false);
            GFunction.SetReward(itemObj, mGetItemS[i], true, false, true, true, false);
            StartCoroutine(ObjectSetActiveAfterSec(itemObj, 1f, true));
            TCommItemData itemData = mGetItemS[i];
            if (GFunction.ChkIdxInAyRange(itemData.itemRarity, mEffBoxAy))
            {
                GameObject effObj = Instantiate(mEffBoxAy[mGetItemS[i].itemRarity]);
                TransformUtil.SetParent(effObj, clickItem);
                effObj.transform.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Plays level-up sound 104 at most once per 0.1 seconds and stops any copy still playing, so
    /// several levels gained in one step don't stack the sound.
    /// </summary>
    public void PlaySoundLevelUp()
    {
        if (Time.time > mLevelUpSoundTime)
        {
            MonoSingleton<AudioSys>.Inst.StopAllSoundByID(104);
            MonoSingleton<AudioSys>.Inst.PlaySound(104);
            mLevelUpSoundTime = Time.time + LevelSoundLengh;
        }
    }

    /// <summary>
    /// Loads each team member's head texture in turn, then runs the setup chosen by mDoTaskIndex
    /// only after all loads are done.
    /// </summary>
    private IEnumerator StartPreparePic()
    {
        for (int i = 0; i < GData.BattleTeam[GData.mRoleData.BattleTeamUse].charIdx.Length; i++)
        {
            TCharacterData character = GFunction.FindCharacterByIndex(GData.BattleTeam[GData.mRoleData.BattleTeamUse].charIdx[i]);
            yield return CoroutineManager.StartCoroutineEx(Texture2DSave((ushort)character.CardID), false);
        }
        DoTask(mDoTaskIndex);
    }

    /// <summary>
    /// Skips ID 0 and IDs already cached, and gives up on an empty picture name; a preloaded
    /// resource is used before a fresh load.
    /// </summary>
    private IEnumerator Texture2DSave(ushort charId)
    {
        if (charId == 0 || mDic_CharTexSave.ContainsKey(charId))
        {
            yield break;
        }
        string picName = GFunction.GetCharHeadPicName(charId);
        if (picName.Equals(string.Empty))
        {
            yield break;
        }
        ResObj resObj = new ResObj();
        if (RMSPreLoadMgr.GetResObj(picName) != null)
        {
            resObj.loadedObj = RMSPreLoadMgr.GetResObj(picName);
        }
        else
        {
            yield return MonoSingleton<RMS>.Inst.LoadEx(picName, resObj, null, null);
        }
        // A card ID that appears twice in the team is loaded once; repeats return early above.
        mDic_CharTexSave.Add(charId, resObj.loadedObj as Texture2D);
        resObj.DelObj();
    }

    /// <summary>
    /// Uses the cached texture when there is one; otherwise GTextureSys sets it.
    /// </summary>
    public void Texture2D_CharSet(ushort charId, UITexture uiTex)
    {
        if (mDic_CharTexSave.ContainsKey(charId))
        {
            uiTex.mainTexture = mDic_CharTexSave[charId];
        }
        else
        {
            GTextureSys.SetCharHeadTexEX(uiTex, charId);
        }
    }

    /// <summary>
    /// Hides the battle UI, stores the arguments for the deferred setup and shows the screen. Show
    /// leads through OnShow and StartPreparePic to DoTask(1), so the values must be stored first. A
    /// winCheck of 1 means a win.
    /// </summary>
    public void Value_SetBattleFinishData(int TeamIndex, int CharacterExp, int PlayerExp, byte winCheck, byte finishKind = 0)
    {
        GameObjectUtil.SetGobjActive(MonoSingleton<UI_Battle>.Inst.gameObject, false);
        mScratchInt.Clear();
        mScratchInt.Add(TeamIndex);
        mScratchInt.Add(CharacterExp);
        mScratchInt.Add(PlayerExp);
        mScratchInt.Add(finishKind);
        mDoTaskIndex = 1;
        mWinCheck = winCheck == 1;
        Show(true);
    }

    /// <summary>
    /// Rebuilds the dictionary; a repeated Index keeps the first member and Index -1 is skipped.
    /// </summary>
    public static void BattleTeamMemberDataUpdate(List<TCharacterData> MemberList)
    {
        mDic_BattleTeamMemberData = new Dictionary<int, TCharacterData>();
        mDic_BattleTeamMemberData.Clear();
        foreach (TCharacterData member in MemberList)
        {
            if (!mDic_BattleTeamMemberData.ContainsKey((int)member.Index) && (int)member.Index != -1)
            {
                mDic_BattleTeamMemberData.Add((int)member.Index, member);
            }
        }
    }

    /// <summary>
    /// Copies the items into a new list, so adding to or removing from the caller's list later
    /// doesn't change mGetItemS.
    /// </summary>
    public static void GetAllItemData(List<TCommItemData> AllGetItem)
    {
        mGetItemS = new List<TCommItemData>();
        mGetItemS.Clear();
        foreach (TCommItemData item in AllGetItem)
        {
            mGetItemS.Add(item);
        }
    }

    /// <summary>
    /// Stores the stage parameters read by OpenStageClearFinishUI and Do_SetStageFinishData; the
    /// same exp is stored as both player and character exp.
    /// </summary>
    public void SetStageClearData(int getExp)
    {
        mScratchInt.Clear();
        mScratchInt.Add(GData.mRoleData.BattleTeamUse);
        mScratchInt.Add(getExp);
        mScratchInt.Add(getExp);
    }

    /// <summary>
    /// Replaces mGetItemS with the reward of each entry; a null list leaves it empty.
    /// </summary>
    public void SetStageExploreGetItem(BetterList<TStageGotReward> allGetItem)
    {
        mGetItemS = new List<TCommItemData>();
        if (allGetItem != null)
        {
            for (int i = 0; i < allGetItem.Count; i++)
            {
                mGetItemS.Add(allGetItem[i].itemReward);
            }
        }
    }

    /// <summary>
    /// Opens the stage finish screen only when there is an item, a step reward or exp to show;
    /// otherwise it closes as a stage right away. SetStageClearData must run first, since slots 1
    /// and 2 are read here.
    /// </summary>
    public void OpenStageClearFinishUI()
    {
        mDoTaskIndex = 2;
        if ((mGetItemS != null && mGetItemS.Count > 0) || GStageMgr.mStageStepData.stepRewardAy.Length > 0 || mScratchInt[1] != 0 || mScratchInt[2] != 0)
        {
            Show(true);
            return;
        }
        mFinishPageKind = 1;
        CloseBattleFinish();
    }

    /// <summary>
    /// Battle setup: sets the exp labels and finish kind, gives each occupied slot's box its exp
    /// and applies stored member data. It then loads the player's current level and exp and rewinds
    /// the bar through Open_MainPage.
    /// </summary>
    private void Do_SetBattleFinishData(int TeamIndex, int CharacterExp, int PlayerExp, byte finishKind)
    {
        mUI_PlayerExpText.text = PlayerExp.ToString();
        mUI_CharacterExpText.text = CharacterExp.ToString();
        mFinishPageKind = finishKind;
        int boxIndex = 0;
        for (int slot = 0; slot < CharacterBox.Length + 1; slot++)
        {
            if (slot == GData.BattleTeam[GData.mRoleData.BattleTeamUse].friendIdx)
            {
                continue;
            }
            if (GData.BattleTeam[GData.mRoleData.BattleTeamUse].charIdx[slot] > 0)
            {
                CharacterBox[boxIndex].GetComponent<Com_BattleFinish_ExpBox>().SetData(TeamIndex, CharacterExp);
            }
            boxIndex++;
        }
        foreach (TCharacterData member in mDic_BattleTeamMemberData.Values)
        {
            GFunction.SetCharacterData(member);
        }
        mPlayerLevel = GData.mRoleData.roleLV;
        mOrig_PlayerLevel = GData.mRoleData.roleLV;
        mPlayerExp = GData.mRoleData.roleExp;
        mPlayerExp_AddExp = PlayerExp + 0.01f;
        mPlayerExp_Add = 0f;
        mPlayerExp_Max = GFunction.GetRoleLvUpExp((ushort)mPlayerLevel);
        mPlayerNameText.text = GData.mRoleData.roleName;
        Open_MainPage();
    }

    /// <summary>
    /// Stage setup, like the battle one but reading the stored stage values and always using kind
    /// 1.
    /// </summary>
    private void Do_SetStageFinishData()
    {
        int teamIndex = mScratchInt[0];
        int playerExp = mScratchInt[1];
        int characterExp = mScratchInt[2];
        mFinishPageKind = 1;
        int boxIndex = 0;
        for (int slot = 0; slot < CharacterBox.Length + 1; slot++)
        {
            if (slot == GData.BattleTeam[GData.mRoleData.BattleTeamUse].friendIdx)
            {
                continue;
            }
            if (GData.BattleTeam[GData.mRoleData.BattleTeamUse].charIdx[slot] > 0)
            {
                CharacterBox[boxIndex].GetComponent<Com_BattleFinish_ExpBox>().SetData(teamIndex, characterExp);
            }
            boxIndex++;
        }
        foreach (TCharacterData member in mDic_BattleTeamMemberData.Values)
        {
            GFunction.SetCharacterData(member);
        }
        mUI_PlayerExpText.text = playerExp.ToString();
        mUI_CharacterExpText.text = characterExp.ToString();
        mPlayerLevel = GData.mRoleData.roleLV;
        mOrig_PlayerLevel = GData.mRoleData.roleLV;
        mPlayerExp = GData.mRoleData.roleExp;
        mPlayerExp_AddExp = playerExp + 0.01f;
        mPlayerExp_Add = 0f;
        mPlayerExp_Max = GFunction.GetRoleLvUpExp((ushort)mPlayerLevel);
        mPlayerNameText.text = GData.mRoleData.roleName;
        // With no exp gained, the main page is skipped and NextPage goes on to the reward checks
        // without a level-up page.
        if (mScratchInt[1] != 0 || mScratchInt[2] != 0)
        {
            Open_MainPage();
        }
        else
        {
            Check_PlayerLevelUp = false;
            NextPage();
        }
    }

    /// <summary>
    /// Runs the stored setup, then shows the first child and ends the loading effect whatever the
    /// index.
    /// </summary>
    public void DoTask(int taskIndex)
    {
        switch (taskIndex)
        {
            case 1:
                Do_SetBattleFinishData(mScratchInt[0], mScratchInt[1], mScratchInt[2], (byte)mScratchInt[3]);
                break;
            case 2:
                Do_SetStageFinishData();
                break;
        }
        GameObjectUtil.SetGobjActive(transform.GetChild(0).gameObject, true);
        QuickLoadingEff.LoadingEnd();
    }
}
