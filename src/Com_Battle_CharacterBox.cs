/*
 * Drives the widgets of one battle-team slot so they mirror BattleSys.BattleTeam[BoxIndex]: the HP
 * and skill bars, portrait, profession and skill-type icons, a cooldown or state mask, a combo
 * highlight and a row of buff icons. SetStart is meant to run first, because it looks up by child
 * name every widget reference and list that the other methods read. UpdateBoxData is the main
 * refresh. It reloads the portrait and skill icons only when the slot's card changes, and it ends
 * in MaskControl, which chooses the mask fill and overlay from MainState. BuffStateControl lays
 * out the buff icons. When there are more buffs than icon slots, it sets a flag that makes Update
 * page through them every two seconds with a fade.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Com_Battle_CharacterBox : MonoBehaviour
{
	
	public UISprite HpBar ;		//HP條
	public UISprite SkillBar ;	//Skill條
	public UISprite SkillLine ;	//Skill條
	/// <summary>
	/// Its fillAmount shows a cooldown ratio or a full or empty cover chosen by MainState;
	/// CDMaskKindControl switches it between radial and vertical fill.
	/// </summary>
	public UISprite Mask;		//CD EnemyIndex覆蓋於Texture2D之上的圈圈 
	public UISprite StateSprite;//角色狀態
	public UISprite ClassSprite;//職業圖案Sprite
	public UISprite DieMask;	//覆蓋於Texture2D上的DIE圖
	public UISprite ProfSprite;	//職業圖
	public UILabel	SkillText;	//發動技能的名稱
	
	/// <summary>
	/// Filled by SetStart in the order SkillSprite1 to SkillSprite3; ComboPrintControl indexes
	/// entries 0 to 2 directly.
	/// </summary>
	public List<UISprite> SkillSprite;	
	/// <summary>
	/// Filled by SetStart with at most six icons, stopping at the first missing child.
	/// </summary>
	public List<UISprite> BuffStateSprite;

	public GameObject BuffBackObj;		// Buff 底盤物件
	public GameObject SkillMaxSprite;	// Skill最大值面板
	public GameObject SkillMaxSprite_BF;// bf版的Skill最大值面板
		
	/// <summary>
	/// Hidden by UpdateBoxData when the slot is empty (Index == -1) and shown again otherwise.
	/// </summary>
	private GameObject BoxObject;
	public UITexture 		MainTexture;		//Texture2D
	/// <summary>
	/// Holds the slot data last read from BattleSys.BattleTeam; UpdateBoxData compares it with the
	/// current entry before overwriting it, to tell whether the card in this slot changed.
	/// </summary>
	public TCharacter_BattleData    CharacterData_Box;	//該格的角色資料
	/// <summary>
	/// Used both as the index into BattleSys.BattleTeam and as the slot argument to BattleSys
	/// lookups such as getAllAtkID and getCharMaxHp.
	/// </summary>
	public Int32 BoxIndex;	//記錄角色所在的Enemyindex

    #region BUFF
    /// <summary> 現在大招顯示了沒 </summary>
    private Boolean mBigAttackState = false;
    /// <summary> Buff顯示切換時間 </summary>
    private float BuffState_ChangeTime;     //Buff顯示動畫切換時間
    /// <summary>
    /// Seconds each buff page stays up; StyleBuff divides the remaining time by 2, so its ratio
    /// runs from 1 down to 0 over one page.
    /// </summary>
    private const float BuffState_ChangeInterval = 2f ;		//切換的區間
    /// <summary> 現在Buff頁數 </summary>
    private Int32 BuffState_Row=0;
    /// <summary> 是否Buff狀態要更新 </summary>
    private Boolean BuffStateRunCheck=false;

    #endregion
	// Use this for initialization
	//將我想要知道的GameObject名稱寫進去
	public void SetStart()
	{
		// Holds the BuffState container so that the background and buff icons are searched only
		// under it.
		GameObject TempObject;

        // Recreated on every call, so calling SetStart again gathers the buff icons afresh rather
        // than appending duplicates.
        BuffStateSprite = new List<UISprite>();

        HpBar                       = GameObjectUtil.FindChildGameObjectByName( this.gameObject,"HpBar" ).GetComponent<UISprite> ();

		SkillBar                    = GameObjectUtil.FindChildGameObjectByName( this.gameObject,"SkillBar" ).GetComponent<UISprite> ();

		SkillSprite = new List<UISprite>();
        SkillSprite.Add( GameObjectUtil.FindChildGameObjectByName( this.gameObject,"SkillSprite1" ).GetComponent<UISprite> () );
		SkillSprite.Add( GameObjectUtil.FindChildGameObjectByName( this.gameObject,"SkillSprite2" ).GetComponent<UISprite> () );
		SkillSprite.Add( GameObjectUtil.FindChildGameObjectByName( this.gameObject,"SkillSprite3" ).GetComponent<UISprite> () );

		SkillLine                   = GameObjectUtil.FindChildGameObjectByName( this.gameObject,"Skill_Effect06" ).GetComponent<UISprite> ();

        SkillText                   = GameObjectUtil.FindChildGameObjectByName( this.gameObject,"SkillText" ).GetComponent<UILabel> ();

        Mask                    = GameObjectUtil.FindChildGameObjectByName( this.gameObject,"Mask" ).GetComponent<UISprite> ();		

        DieMask                 = GameObjectUtil.FindChildGameObjectByName( this.gameObject,"DieMask" ).GetComponent<UISprite> ();

        ProfSprite                  = GameObjectUtil.FindChildGameObjectByName( this.gameObject,"ProfSprite" ).GetComponent<UISprite> ();

        StateSprite = GameObjectUtil.FindChildGameObjectByName( this.gameObject,"StateSprite" ).GetComponent<UISprite> ();

        MainTexture                 = GameObjectUtil.FindChildGameObjectByName( this.gameObject,"MainTexture" ).GetComponent<UITexture> ();

        SkillMaxSprite = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "Skill_Effect_frameTG");
        SkillMaxSprite_BF = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "Skill_Effect_frameBF");

        TempObject = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "BuffState");
        BuffBackObj = GameObjectUtil.FindChildGameObjectByName(TempObject, "BuffBackground");
		
        // Collects BuffState_Obj_0 upward, up to six, and stops at the first gap; if
        // BuffState_Obj_3 is absent, only icons 0 to 2 are kept even when 4 and 5 exist.
        for(int i = 0 ; i < 6 ;i++)
        {
            UISprite tempSprite = ComponentUtil.GetChildComponentByName<UISprite>(TempObject, "BuffState_Obj_" + i.ToString());
			if(tempSprite != null)
			{
				BuffStateSprite.Add(tempSprite);
				// Buff icons start hidden until BuffStateControl lays them out.
				GameObjectUtil.SetGobjActive(tempSprite.gameObject, false);
			}
			else
			{
				break;
			}
		}

        BoxObject               = GameObjectUtil.FindChildGameObjectByName( this.gameObject,"BoxObject" );		

        // Only the standard max-skill frame is hidden here; the BF frame keeps its prefab state
        // until SkillMaxFrameActive runs.
        GameObjectUtil.SetGobjActive(SkillMaxSprite, false);

        // Gives the first UpdateBoxData call existing data to compare against.
        CharacterData_Box = new TCharacter_BattleData(true);
	}
	/// <summary>
	/// Refreshes the slot from BattleSys.BattleTeam: it detects a card change, updates the bars,
	/// hides everything for an empty slot, and finishes with MaskControl.
	/// </summary>
	public void UpdateBoxData ()
	{
            //先判斷這一格的角色有沒有換人
            Boolean SameCard = false;
			// A stored CardId of 0 always counts as a change, so the first refresh after SetStart
			// loads the portrait and icons; otherwise both the card id and the NPC flag must
			// match.
			if((ushort)CharacterData_Box.CardId != 0
				&& (ushort)CharacterData_Box.CardId == (ushort)BattleSys.BattleTeam[BoxIndex].CardId
                && (bool)CharacterData_Box.IsNpc == (bool)BattleSys.BattleTeam[BoxIndex].IsNpc)
			{
				SameCard = true;
			}

            // The comparison above must run before this overwrite, or the old card would be lost.
            CharacterData_Box = BattleSys.BattleTeam[BoxIndex];

			// Set before the empty-slot check, so even an empty slot updates its skill bar; a
			// Skill_Max of 0 makes this float division give Infinity or NaN rather than throw.
			SkillBar.fillAmount =  (float)(int)CharacterData_Box.Skill_Now /(float)(int)CharacterData_Box.Skill_Max;

			// Empty slot: the box and max-skill frame are hidden, and the method returns before
			// the HP bar and mask are touched.
			if((int)CharacterData_Box.Index == -1)
			{
                GameObjectUtil.SetGobjActive(BoxObject, false);
                GameObjectUtil.SetGobjActive(SkillMaxSprite, false);
                return;
			}

			if(SameCard == false)
			{
				// Portrait, profession icon and skill icons are reloaded only when the card
				// changed, which avoids reloading the texture on every refresh.
				MonoSingleton<UI_Battle>.Inst.Texture2D_CharSet((UInt16)BattleSys.BattleTeam[BoxIndex].CardId, MainTexture);

                TBattleCharData tempBCD = GFunction.GetBattleCharData((UInt16)BattleSys.BattleTeam[BoxIndex].CardId);
                byte profession = (byte)tempBCD.occuType;

                ProfSprite.spriteName = GFunction.GetProfessionPic(profession);

				// Skill types fill the three icons in order; with fewer than three skills, the
				// remaining icons get an empty sprite name.
				List<TSkillConsume> allTempSkill = BattleSys.getAllAtkID((byte)BoxIndex);

				for (Int32 i = 0 ; i < SkillSprite.Count ; i++)
				{
					if(allTempSkill.Count > i)
					{
						SkillSprite[i].spriteName = this.GetSkillTypePic((byte)allTempSkill[i].skillType);
					}
					else
					{
						SkillSprite[i].spriteName = string.Empty;
					}
				}
			}

            GameObjectUtil.SetGobjActive(BoxObject, true);

			// Zero or negative HP forces MainState to 4 on the held data, so MaskControl below
			// takes the Die branch, and the combo highlight is cleared.
			if((int)CharacterData_Box.Hp_Now <= 0)
            {
                //死亡狀態
                CharacterData_Box.MainState = 4;
                ComboPrintControl(0, 0);
            }

			// Uses the maximum HP from BattleSys rather than from the slot data; 300 current over
			// 1200 maximum gives a fill of 0.25.
			HpBar.fillAmount    =  (float)(int)CharacterData_Box.Hp_Now /(float)BattleSys.getCharMaxHp((byte)BoxIndex);

			MaskControl();
	}
	/// <summary>
	/// 覆蓋於box上的Mask遮罩物件用來表示CD
	/// <para>從box下方的texture開始計量直或圓餅的上下左右旋轉0~360度</para> 
	/// </summary>
	public void CdMaskControl ()
	{
        //只有一般狀態時才顯示CD
        if ((int)CharacterData_Box.MainState == 0)
        {
            // Current cooldown comes live from BattleTeam, but the maximum comes from the data
            // UpdateBoxData last stored; 1.5 over 3 gives a fill of 0.5.
            Mask.fillAmount = (float)BattleSys.BattleTeam[BoxIndex].Attack_Cd_Now/(float)CharacterData_Box.Attack_Cd_Max;
        }
	}
    /// <summary>控制CD圖案的顯示型態 kind: 0-Attack CD 1-Skill CD</summary>
    public void CDMaskKindControl(byte kind)
    {
        // Kinds other than 0 and 1 leave the fill direction unchanged; each branch assigns only
        // when the direction differs.
        if (kind == 0)
        {
            if (Mask.fillDirection != UIBasicSprite.FillDirection.Radial360)
            {
                Mask.fillDirection = UIBasicSprite.FillDirection.Radial360;
            }
        }
        else if (kind == 1)
        {
            if (Mask.fillDirection != UIBasicSprite.FillDirection.Vertical)
            {
                Mask.fillDirection = UIBasicSprite.FillDirection.Vertical;
            }
        }
    }
	
	/// <summary>
	/// Sets the mask and overlays from MainState on the held data; UpdateBoxData calls it last,
	/// after MainState may have been forced to 4.
	/// </summary>
	private void MaskControl()
	{
		// The die overlay is hidden first so that only the Die branch below turns it back on.
		if(DieMask.gameObject.activeSelf )
		{
			GameObjectUtil.SetGobjActive(DieMask.gameObject, false);
		}

		// Values outside 0 to 7, and state 3, leave the mask fill and state icon as they were.
		int State = (int)CharacterData_Box.MainState;
		switch(State)
		{
		case 0://Normal

			// Same ratio as CdMaskControl, but both values are read from the held data.
			Mask.fillAmount = (float)CharacterData_Box.Attack_Cd_Now / (float)CharacterData_Box.Attack_Cd_Max;
            GameObjectUtil.SetGobjActive(StateSprite.gameObject, false);
			break;
		case 1://Silent

			Mask.fillAmount =  1f;
            GameObjectUtil.SetGobjActive(StateSprite.gameObject, true);
            StateSprite.spriteName = "Battle_UI_Mask_Silent";

			break;
		case 2://Blind

			Mask.fillAmount =  1f;
            GameObjectUtil.SetGobjActive(StateSprite.gameObject, true);
            StateSprite.spriteName = "Battle_UI_Mask_Blind";

			break;
		case 3://Exhaust

			break;
		case 4://Die

			Mask.fillAmount =  0f;
            GameObjectUtil.SetGobjActive(DieMask.gameObject, true);
            GameObjectUtil.SetGobjActive(StateSprite.gameObject, false);
			break;
		case 5://Focus

			Mask.fillAmount =  1f;
            GameObjectUtil.SetGobjActive(StateSprite.gameObject, true);
            StateSprite.spriteName = "Battle_UI_Mask_Focus";
            break;
        case 6://Broken

			Mask.fillAmount =  1f;
            GameObjectUtil.SetGobjActive(StateSprite.gameObject, false);
			break;
		// State 7 is handled exactly like state 6: the mask is fully covered and no state icon is
		// shown.
		case 7:

			Mask.fillAmount =  1f;
            GameObjectUtil.SetGobjActive(StateSprite.gameObject, false);
			break;
		}
	}
	/// <summary>
    /// 存這個Index現在的狀態
	/// </summary>
	/// <param name="State">State.</param>
	public void CharacterBoxStateSet (Int32 State){
        // Writes the state into BattleTeam and then refreshes; if HP is 0 or below, UpdateBoxData
        // still forces the state to 4.
        BattleSys.BattleTeam[BoxIndex].MainState = State;
        UpdateBoxData();
    }

    #region Combo Print控制
    //在spriteBox上顯示目前的combo數
    public void ComboPrintControl(Int32 ComboCount,Int32 CostPower)
    {
        // Counts 1 to 3 light one icon white and gray the rest, and SkillLine shrinks as the count
        // rises; for example, count 2 lights icon 1 and sets the line to 0.75. Count 0 grays all
        // icons, clears the text and returns; any other count leaves the colours alone but still
        // sets the text.
        switch (ComboCount)
        {
            case 3:
                SkillSprite[0].color = Color.gray;
                SkillSprite[1].color = Color.gray;
                SkillSprite[2].color = Color.white;
                SkillLine.fillAmount = 0.5f;
                break;
            case 2:
                SkillSprite[0].color = Color.gray;
                SkillSprite[1].color = Color.white;
                SkillSprite[2].color = Color.gray;
                SkillLine.fillAmount = 0.75f;
                break;
            case 1:
                SkillSprite[0].color = Color.white;
                SkillSprite[1].color = Color.gray;
                SkillSprite[2].color = Color.gray;
                SkillLine.fillAmount = 1f;
                break;
            case 0:
                SkillSprite[0].color = Color.gray;
                SkillSprite[1].color = Color.gray;
                SkillSprite[2].color = Color.gray;
                SkillLine.fillAmount = 0f;
                SkillText.text = string.Empty;
                return;
        }
        // Fills the format string from common-text entry 111010 with CostPower.
        SkillText.text = string.Format(GFunction.GetCommStr(111010), CostPower);
    }
    //若BoxIndex改變(交換),就必須更新Box的Index
    public void SetBoxIndex(Int32 Index)
    {
        // Only stores the index; the widgets show the new slot after the next UpdateBoxData or
        // BuffStateControl call.
        BoxIndex = Index;
    }
    #endregion
    /// <summary> 大絕 </summary>
    public void SkillMaxFrameActive(bool swiA)
    {
        // Stored so that SkillMaxFrameReShow can reapply the same choice later.
        mBigAttackState = swiA;
        // When on, BF mode outside the enemy round shows the BF frame and hides the standard one,
        // and every other case does the reverse; when off, both frames are hidden.
        if (swiA)
        {
            // 營火主題特殊判斷 怪物回合時用一般版
            if (BattleSys.bfMode && MonoSingleton<UI_Battle>.Inst.BattleState != UI_Battle.BattleControlState.Enemy_Round)
            {
                GameObjectUtil.SetGobjActive(SkillMaxSprite, !swiA);
                GameObjectUtil.SetGobjActive(SkillMaxSprite_BF, swiA);
            }
            else
            {
                GameObjectUtil.SetGobjActive(SkillMaxSprite, swiA);
                GameObjectUtil.SetGobjActive(SkillMaxSprite_BF, !swiA);
            }
        }
        else
        {
            GameObjectUtil.SetGobjActive(SkillMaxSprite, swiA);
            GameObjectUtil.SetGobjActive(SkillMaxSprite_BF, swiA);
        }
    }
    /// <summary>大絕 顯示狀態重設 </summary>
    public void SkillMaxFrameReShow()
    {
        // Reruns the frame choice with the last flag, so that a change in bfMode or BattleState
        // picks the other frame.
        SkillMaxFrameActive(mBigAttackState);
    }
	public string GetSkillTypePic(byte skilltype)
	{
		// Skill types 1 to 5 map to icons; any other value returns an empty name, which blanks the
		// icon.
		switch (skilltype)
		{
            case 1: return ("Battle_UI_Skill01"); 
            case 2: return ("Battle_UI_Skill02");
            case 3: return ("Battle_UI_Skill03"); 
            case 4: return ("Battle_UI_Skill04");
            case 5: return ("Battle_UI_Skill05");
            default : 
            return string.Empty;
		}
	}
    #region new System Control

    /// <summary>更新該格角色的Buff顯示</summary>
    public void BuffStateControl()
    {
        // Rereads the slot data first so that the buff list matches BattleTeam before the layout.
        CharacterData_Box = BattleSys.BattleTeam[BoxIndex];
        BuffStatePrintControl();
    }

    /// <summary> Buff 顯示的控制</summary>
    private void BuffStatePrintControl()
    {
        // Reset makes every icon active at full alpha; the branches below then hide the unused
        // ones.
        BuffStateSpriteReset();

        //如果buff數量超過sprite數量 就以翻頁方式顯示
        if (CharacterData_Box.BuffState.Count > BuffStateSprite.Count)
        {
            // Paging restarts at page 0 with a full interval, and the flag lets Update animate it;
            // the background is hidden while paging.
            BuffState_Row = 0;
            BuffState_ChangeTime = BuffState_ChangeInterval;
            BuffStateRunCheck = true;

            if (BuffBackObj != null)
            {
                GameObjectUtil.SetGobjActive(BuffBackObj, false);
            }

            for (Int32 i = 0; i < BuffStateSprite.Count; i++)
            {
                // With 6 icons and 8 buffs, page 0 shows buffs 0 to 5.
                if (i + BuffState_Row * BuffStateSprite.Count < CharacterData_Box.BuffState.Count)
                {
                    GameObjectUtil.SetGobjActive(BuffStateSprite[i].gameObject, true);
                    BuffStateSprite[i].spriteName
                        = GFunction.GetBuffPicName((ushort)CharacterData_Box.BuffState[i + BuffState_Row * BuffStateSprite.Count].buffID);
                }
                else
                {
                    GameObjectUtil.SetGobjActive(BuffStateSprite[i].gameObject, false);
                }
            }
        }
        else
        {
            BuffStateRunCheck = false;

            if (BuffBackObj != null)
            {
                // The background is shown only when the slot has no buffs at all.
                GameObjectUtil.SetGobjActive(BuffBackObj, CharacterData_Box.BuffState.Count <= 0);
            }

            for (Int32 i = 0; i < BuffStateSprite.Count; i++)
            {
                if (CharacterData_Box.BuffState.Count <= i)
                {
                    GameObjectUtil.SetGobjActive(BuffStateSprite[i].gameObject, false);
                    continue;
                }
                GameObjectUtil.SetGobjActive(BuffStateSprite[i].gameObject, true);
                BuffStateSprite[i].spriteName
                    = GFunction.GetBuffPicName((ushort)CharacterData_Box.BuffState[i].buffID);
            }
        }
    }
    /// <summary>
    /// buff顯示的動蕩控制
    /// </summary>
    private void BuffState_DynamicDisplay()
    {
        // Counts the page timer down by frame time; the fade style is fixed at 2.
        BuffState_ChangeTime -= Time.deltaTime;

        StyleBuff(2);


   }
    /// <summary>
    /// buff顯示的動蕩 消失or顯示Style控制
    /// </summary>
    private void StyleBuff(Int32 Style)
    {
        Color tempColor ;
        Int32 SpriteCount = 0;

        Color tempColor1;
        Int32 SpriteCount1 = 0;

        Color tempColor2;
        Int32 SpriteCount2 = 0;

        Color tempColor3;
        Int32 SpriteCount3 = 0;
        // Each style first turns the page once the timer drops below 0, then sets the alpha of
        // active icons from t = BuffState_ChangeTime / 2.
        switch (Style)
        {
            case 0://後段字慢慢變暗
                if (BuffState_ChangeTime < 0f)
                {
                    BuffState_ChangeTime = BuffState_ChangeInterval;
                    //到了時間就該換頁了 
                    BuffStateRowChange();
                }
                while (SpriteCount < BuffStateSprite.Count)
                {
                    if (BuffStateSprite[SpriteCount].gameObject.activeSelf == true)
                    {
                        tempColor = BuffStateSprite[SpriteCount].color;
                        // Style 0 writes alpha only once t falls below 0.7, so icons stay at their
                        // previous alpha for roughly the first 0.6 seconds of a page.
                        if (BuffState_ChangeTime / 2f < 0.7f)
                        {
                            tempColor.a = BuffState_ChangeTime / 2f;
                        }
                        BuffStateSprite[SpriteCount].color = tempColor;
                    }
                    SpriteCount += 1;
                }
                break;

            case 1://字慢慢變暗
                if (BuffState_ChangeTime < 0f)
                {
                    BuffState_ChangeTime = BuffState_ChangeInterval;
                    //到了時間就該換頁了 
                    BuffStateRowChange();                           
                }
                while (SpriteCount1 < BuffStateSprite.Count)
                {
                    if (BuffStateSprite[SpriteCount1].gameObject.activeSelf == true)
                    {
                        tempColor1 = BuffStateSprite[SpriteCount1].color;
                        tempColor1.a = BuffState_ChangeTime / 2f;
                        BuffStateSprite[SpriteCount1].color = tempColor1;
                    }
                    SpriteCount1 += 1;
                }
             break;

            case 2://字慢慢變亮 再慢慢變暗
                if (BuffState_ChangeTime < 0f)
                {
                    BuffState_ChangeTime = BuffState_ChangeInterval;
                    //到了時間就該換頁了 
                    BuffStateRowChange();
                }
                while (SpriteCount2 < BuffStateSprite.Count)
                {
                    if (BuffStateSprite[SpriteCount2].gameObject.activeSelf == true)
                    {
                        tempColor2 = BuffStateSprite[SpriteCount2].color;
                        // Style 2 fades in while t falls from 1 to 0.5, then fades out; a timer of
                        // 1.5 gives t 0.75 and alpha 0.5, and a timer of 0.5 gives t 0.25 and
                        // alpha 0.5.
                        if (BuffState_ChangeTime / 2f > 0.5f)
                        {
                            tempColor2.a = (1f - BuffState_ChangeTime / 2f) * 2f;
                        }
                        else
                        {
                            tempColor2.a = BuffState_ChangeTime / 2f * 2f;
                        }
                        BuffStateSprite[SpriteCount2].color = tempColor2;
                    }
                    SpriteCount2 += 1;
                }
            break;

            case 3://快速變亮 再慢慢變暗
                if (BuffState_ChangeTime < 0f)
                {
                    BuffState_ChangeTime = BuffState_ChangeInterval;
                    //到了時間就該換頁了 
                    BuffStateRowChange();  
                }
                while (SpriteCount3 < BuffStateSprite.Count)
                {
                    if (BuffStateSprite[SpriteCount3].gameObject.activeSelf == true)
                    {
                        tempColor3 = BuffStateSprite[SpriteCount3].color;
                        if (BuffState_ChangeTime / 2f > 0.5f)
                        {
                            // Style 3 multiplies by 4 instead of 2 in the first half, so alpha
                            // reaches 1 at t 0.75 instead of at 0.5.
                            tempColor3.a = (1f - BuffState_ChangeTime / 2f) * 4f;
                        }
                        else
                        {
                            tempColor3.a = BuffState_ChangeTime / 2f * 2f;
                        }
                        BuffStateSprite[SpriteCount3].color = tempColor3;
                    }
                    SpriteCount3 += 1;
                }
                break;
        }
    }
    /// <summary>
    /// 到了時間就該換頁了 
    /// </summary>
    private void BuffStateRowChange()
    {
        //如果下一頁還有值 以現在的Row加1 在做顯示
        if ((BuffState_Row + 1) * BuffStateSprite.Count < CharacterData_Box.BuffState.Count)
        {
            // With 6 icons and 8 buffs, page 1 shows buffs 6 and 7 and hides icons 2 to 5; at the
            // next turn, (1+1)*6 = 12 is not below 8, so the row wraps to 0.
            BuffState_Row++;
            //把階段修改過的在跑一次介面
            //並重置Buff_ChangeTime時間
            BuffStateSpriteReset();

        }
        else
        {
            BuffState_Row = 0;
            //把階段修改過的在跑一次介面
            //並重置Buff_ChangeTime時間
            BuffStateSpriteReset();
        }
        for (Int32 i = 0; i < BuffStateSprite.Count; i++)
        {
            if (i + BuffState_Row * BuffStateSprite.Count < CharacterData_Box.BuffState.Count)
            {
                GameObjectUtil.SetGobjActive(BuffStateSprite[i].gameObject, true);

                BuffStateSprite[i].spriteName = GFunction.GetBuffPicName((ushort)CharacterData_Box.BuffState[i + BuffState_Row * BuffStateSprite.Count].buffID);
            }
            else
            {
                GameObjectUtil.SetGobjActive(BuffStateSprite[i].gameObject, false);
            }
        }
    }
    /// <summary>
    /// 重設Buff顯示 全部顯示並恢復不透明
    /// </summary>
    private void BuffStateSpriteReset()
    {
        // Activates every icon, including ones past the buff count, so callers must hide those
        // afterwards; the reset to full alpha undoes the previous fade.
        Int32 i = 0;
        Color TempColor;

        for (i = 0; i < BuffStateSprite.Count; i++)
        {
            GameObjectUtil.SetGobjActive(BuffStateSprite[i].gameObject, true);
        }

        i = 0;

        while (i < BuffStateSprite.Count)
        {
            TempColor = BuffStateSprite[i].color;
            TempColor.a = 1f;
            BuffStateSprite[i].color = TempColor;

            i++;
        }
    }

    private void Update()
    {
        // Runs only while BuffStatePrintControl has turned paging on; it turns it off when all
        // buffs fit in the icon slots.
        if(BuffStateRunCheck == true)
        {
            BuffState_DynamicDisplay() ;
        }
    }
    #endregion

}
