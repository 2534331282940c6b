/*
 * Sets up a scene for previewing fatal skills with a player team and an enemy team. Start resets
 * shared game data and starts a coroutine that loads data tables, fills nine player slots and
 * enemy slot 0 with character 10001, preloads their models, then shows the editor UI and adds a
 * FatalSkillSys. An on-screen form takes twelve card ids, and its Apply button rebuilds both
 * teams, preloads their models and redeploys them. A second form sets the primary target and
 * character numbers, and a third button puts every deployed model back at its starting position
 * and depth.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class FatalSkillEditorScene : MonoBehaviour {

	public static FatalSkillEditorScene mInst;
	/// <summary>
	/// Keyed by model slot: 0–5 hold player models and 6–11 hold enemy models.
	/// </summary>
	public static Dictionary<byte, MecanimController>	mMecaCtrlDic = new Dictionary<byte, MecanimController>();

	public FatalSkillSys mFatalSkillSys;
	public TFatalSkillObject mFSObj;

	/// <summary>
	/// Enemy slots whose Index is -1 are skipped when preloading and deploying.
	/// </summary>
	public static TCharacterData[] EnemyTeam = new TCharacterData[6];

    /// <summary>
    /// Entries 0–5 are player card ids and 6–11 are enemy card ids; an empty entry is applied as
    /// card 0.
    /// </summary>
    public string[] mTempIds;

    private string mPrimaryTarget;
    private string mPrimaryChar;

    public int primaryTarget;
    public int primaryChar;

	/// <summary>
	/// The key is removed even when its controller is null, so no stale entry is left behind.
	/// </summary>
	public static void RemoveModel(byte idx)
	{
		if (mMecaCtrlDic.ContainsKey(idx))
		{
			if (mMecaCtrlDic[idx] != null)
			{
				UnityEngine.Object.Destroy(mMecaCtrlDic[idx].gameObject);
			}
			
			mMecaCtrlDic.Remove(idx);
		}		
	}

    void Awake()
    {
        // Stays -1 until the primary values are applied from the GUI.
        this.primaryTarget = -1;
    }

	void Start () {
		
		DateTime time = System.DateTime.Now;
		GData.mGameStartTick = time.Ticks;

		Input.multiTouchEnabled = false;

		mInst = this;
        this.mTempIds = new string[12];
        for (int i = 0; i < 12; ++i)
        {
            this.mTempIds[i] = string.Empty;
        }

        this.mPrimaryTarget = string.Empty;
        this.mPrimaryChar = string.Empty;
		
		// Team 0 must exist before preSetTeam writes its charIdx entries in DoStart.
		GData.BattleTeam[0] = new TBattleTeam(true);
		
		Application.targetFrameRate = 0;

		NormalStart();
	}

	IEnumerator DoStart()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		QuickLoadingEff.LoadingStart();
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		// Battle character data must be loaded before preSetTeam and preSetEnemy, which read each
		// character's lifeVal.
		yield return MonoSingleton<MMS>.Inst.InitData();
		yield return GData.LoadBattleCharData();
		yield return GData.LoadEquipData();
		yield return GData.LoadBattleData();
		yield return GData.DownWeaponSkeletonModelData(null);

		preSetTeam(0, 10001);
		preSetTeam(1, 10001);
		preSetTeam(2, 10001);
		preSetTeam(3, 10001);
		preSetTeam(4, 10001);
		preSetTeam(5, 10001);
		preSetTeam(6, 10001);
		preSetTeam(7, 10001);
		preSetTeam(8, 10001);

		int i;
		// A charIdx of 0 means the slot is empty, so no model is preloaded for it.
		for (i = 0; i < 9; i++) {
			if (GData.BattleTeam[0].charIdx[i] == 0)
				continue;
			TCharacterData c = GFunction.FindCharacterByIndex (GData.BattleTeam [0].charIdx [i]);
			yield return MonoSingleton<MMS>.Inst.PreLoadModel((ushort)c.CardID, (ushort)GFunction.GetBattleCharData((ushort)c.CardID).wpID);
		}
		// Every enemy slot is rebuilt before slot 0 is filled, so no entries from earlier runs
		// remain.
		for (i = 0; i < 6; i++) {
			EnemyTeam [i] = new TCharacterData (true);
		}

		preSetEnemy(0, 10001);

		for (i = 0; i < 6; i++)
		{
			if ((int)EnemyTeam [i].Index == -1)
				continue;
			if (EnemyTeam[i].CardID == 0)
				continue;
			yield return MonoSingleton<MMS>.Inst.PreLoadModel((ushort)EnemyTeam[i].CardID, (ushort)GFunction.GetBattleCharData((ushort)EnemyTeam[i].CardID).wpID);
		}

		// The UI and FatalSkillSys are created only after every model has been preloaded.
		MonoSingleton<UI_FatalSkillEdit>.Inst.Show (true);
        mFatalSkillSys = gameObject.AddComponent<FatalSkillSys>();
		mFatalSkillSys.Initialize();

        QuickLoadingEff.LoadingEnd();

		yield return true;
	}

	public void NormalStart()
	{
		CoroutineManager.StartCoroutineEx(DoStart ());
	}

	public void showMyTeam(ushort teamIdx)
	{
		byte i;
		for (i = 0; i < 6; i++) 
		{
			TCharacterData c = GFunction.FindCharacterByIndex (GData.BattleTeam[teamIdx].charIdx [i]);
			// A card id of 0 marks an empty slot, so any model left there from an earlier deploy
			// is destroyed.
			if (c.CardID == 0)
			{
				RemoveModel (i);
				continue;
			}
			MonoSingleton<UI_FatalSkillEdit>.Inst.DeployModel(i, (ushort)c.CardID, false);
		}
	}
	public void showEnemyTeam()
	{
		byte i;
		for (i = 0; i < 6; i++) 
		{
			if (EnemyTeam[i].Index == -1)
				continue;
			if (EnemyTeam[i].CardID == 0)
			{
				// Enemy slot i uses model key i+6, so slot 2 maps to key 8.
				RemoveModel ((byte)(i + 6));
				continue;
			}
			MonoSingleton<UI_FatalSkillEdit>.Inst.DeployModel((byte)(i + 6), (ushort)EnemyTeam[i].CardID, false);
		}
	}

	public static void preSetTeam(byte idx, ushort charID)
	{
		
		// Builds a level-10 character in bag order 0 at position idx. If the bag add fails, the
		// error is logged and the team slot keeps its old index.
		TCharacterData t = new TCharacterData (true);

		
		t.CardID = charID;

		t.Level = 10;
		t.Exp = 0;
			TBattleCharData bpData = GFunction.GetBattleCharData (charID);
			t.life = (byte)bpData.lifeVal;

		t.BagOrder = 0;
		t.BagIndex = idx;
		t.Index = GFunction.GetCardIndex((byte)t.BagOrder,(byte)t.BagIndex);

		if (!GFunction.Bag_AddCharacterData (t)) {
			Debug.LogError(""+idx+"("+charID+")!!!! Full Bag!!");
			return;
		}
		GData.BattleTeam[0].charIdx[idx] = (int)t.Index;
	}

	public static void preSetEnemy(byte idx,ushort charID)
	{
		// Card, sprite and weapon are copied only when charID is in mBattleCharDic. Index, Level
		// and life are always set, so an id of 0 still produces a slot with Index equal to idx.
		EnemyTeam[idx] = new TCharacterData (true);
		if (GData.mBattleCharDic.ContainsKey(charID) )
		{
			TBattleCharData bpData = GData.mBattleCharDic[charID];
			EnemyTeam[idx].CardID = bpData.charID;
			EnemyTeam[idx].SpriteName = GFunction.GetCharHeadPicName (charID);
			EnemyTeam[idx].EquipmentIndex[0] = (int)bpData.wpID;
		}

		EnemyTeam[idx].Index = (int)idx;
		EnemyTeam[idx].Level = 1;
		TBattleCharData bpData2 = GFunction.GetBattleCharData (charID);
		EnemyTeam[idx].life = (byte)bpData2.lifeVal;
	}
	void
	OnGUI ()
	{
        GUILayout.BeginHorizontal();

        GUILayout.BeginVertical();
        for (int i = 0; i < 6; i++)
        {
            // The six player fields sit above the first Apply button and the six enemy fields sit
            // below it.
            this.mTempIds[i] = GUILayout.TextField(this.mTempIds[i]);
        }

        if (GUILayout.Button("Apply"))
        {
            CoroutineManager.StartCoroutineEx(this.Change());
        }

        for (int i = 0; i < 6; i++)
        {
            this.mTempIds[i + 6] = GUILayout.TextField(this.mTempIds[i + 6]);
        }
        GUILayout.EndVertical();

        GUILayout.BeginVertical();
        GUILayout.Label("PriamryTarget = ");
        this.mPrimaryTarget = GUILayout.TextField(this.mPrimaryTarget);

        GUILayout.Label("PriamryChar = ");
        this.mPrimaryChar = GUILayout.TextField(this.mPrimaryChar);

        if (GUILayout.Button("Apply"))
        {
            this.primaryTarget = int.Parse(this.mPrimaryTarget);
            // Parsing and then writing the number back normalizes the text, so "007" becomes "7".
            this.mPrimaryTarget = this.primaryTarget.ToString();
            this.primaryChar = int.Parse(this.mPrimaryChar);
            this.mPrimaryChar = this.primaryChar.ToString();
        }
        GUILayout.EndVertical();

        GUILayout.BeginVertical();
		if(GUILayout.Button("RESET FatalSkill"))
		{
			ResetPos();
		}
        GUILayout.EndVertical();

        GUILayout.EndHorizontal();
	}

    IEnumerator Change()
    {
        // Emptying the bag first lets preSetTeam add the six new characters without hitting a full
        // bag.
        GData.PlayerCharacterBag.Clear();

        int i;
        for (i = 0; i < 6; i++)
        {
            if (this.mTempIds[i] != string.Empty)
            {
                preSetTeam((byte)i, ushort.Parse(this.mTempIds[i]));
            }
            else
            {
                preSetTeam((byte)i, 0);
            }
        }

        for (i = 0; i < 6; i++)
        {
            if (this.mTempIds[i + 6] != string.Empty)
            {
                preSetEnemy((byte)i, ushort.Parse(this.mTempIds[i + 6]));
            }
            else
            {
                preSetEnemy((byte)i, 0);
            }
        }

		TCharacterData c;
		for (i = 0; i < 6; i++)
		{
			c = GFunction.FindCharacterByIndex (GData.BattleTeam[0].charIdx[i]);
			// Card 0 and unknown ids are not in mBattleCharDic, so no preload is attempted for
			// them.
			if (!GData.mBattleCharDic.ContainsKey((ushort)c.CardID))
				continue;
			yield return MonoSingleton<MMS>.Inst.PreLoadModel((ushort)c.CardID, (ushort)GFunction.GetBattleCharData((ushort)c.CardID).wpID);
		}

		for (i = 0; i < 6; i++)
		{
			if ((int)EnemyTeam [i].Index == -1)
				continue;
			if (!GData.mBattleCharDic.ContainsKey((ushort)EnemyTeam[i].CardID))
				continue;
			yield return MonoSingleton<MMS>.Inst.PreLoadModel((ushort)EnemyTeam[i].CardID, (ushort)GFunction.GetBattleCharData((ushort)EnemyTeam[i].CardID).wpID);
		}
		// Models are deployed only after all preloads have finished.
		this.showMyTeam(0);
        this.showEnemyTeam();
    }


	private void ResetPos()
	{

		for(byte i=0;i<6;i++)
		{
			if(mMecaCtrlDic.ContainsKey(i))
			{
				// Each model's shadow, position and panel depth are restored from the BattleSys
				// arrays, using the same index as its model key.
				mMecaCtrlDic[i].mShadowCode.localPosition=BattleSys.mOriginPos[i];
				mMecaCtrlDic[i].Position=BattleSys.mOriginPos[i];
				mMecaCtrlDic[i].Panel.depth=BattleSys.mOriginDepth[i];
			}
			if(mMecaCtrlDic.ContainsKey((byte)(i+6)))
			{
				mMecaCtrlDic[(byte)(i+6)].mShadowCode.localPosition=BattleSys.mOriginPos[i+6];
				mMecaCtrlDic[(byte)(i+6)].Position=BattleSys.mOriginPos[i+6];
				mMecaCtrlDic[(byte)(i+6)].Panel.depth=BattleSys.mOriginDepth[i+6];
			}
		}

	}
}
