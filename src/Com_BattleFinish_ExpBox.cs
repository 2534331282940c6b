/*
 * Drives one character box on the battle-result screen, which animates how much experience a team
 * member gained. SetStart must run first to bind the child widgets. SetData then compares the
 * member's pre-battle record (MemberData) with its post-battle record (NowMemberData), totals the
 * gain and enables the per-frame run through UpdateBoxPrint. Update feeds that gain into RunExpSet
 * a slice per frame, carrying overflow across level-ups up to the level cap, and TouchSkip pushes
 * the remainder in one call.
 */
using UnityEngine;

public class Com_BattleFinish_ExpBox : MonoBehaviour
{
    private int mBox_Index = 0;
    private int mCharacterIndex = 0;
    private float mExp_Now = 0f;
    private TCharacterData MemberData;
    private TCharacterData NowMemberData;

    private float mExp_Add = 0f;
    private float mExp_Max = 0f;
    private int mHeartCount = 0;
    private int mHeartCount_Max = 0;
    private int mLevel = 0;
    private int mChatacterMaxLevel = 0;

    private float mAddCharacterExp = 0f;

    private bool mRunExp = false;

    private UITexture mUI_MainTexture;
    private UISprite mUI_ExpBar;

    private UILabel mUI_Level;
    private UILabel mUI_HeartCount;

    private GameObject mUI_LevelUp;
    private UISprite mUI_Mask;

    public bool mCheckRunFinish
    {
        get { return mRunExp; }
    }

    // 추가 승리 캐릭터 수식 계산
    private uint CountGetExp()
    {
        uint ExpSum = 0;
        for (int i = MemberData.Level; i < NowMemberData.Level; i++)
            ExpSum += GFunction.GetCharLevelExp((ushort)i);

        ExpSum += NowMemberData.Exp;
        ExpSum -= MemberData.Exp;

        return ExpSum;
    }

    // 박스 표시
    private void UpdateBoxPrint()
    {
        // Shows the death mask when life fell during battle or is zero or less.
        if (CheckBeDie())
        {
            GameObjectUtil.SetGobjActive(mUI_Mask.gameObject, true);
        }

        // An index of zero or less hides the whole box.
        if (mCharacterIndex > 0)
        {
            UI_BattleFinish mBattleFinish = MonoSingleton<UI_BattleFinish>.Inst;
            // Looks up the team chosen by GData.mRoleData.BattleTeamUse, not the teamIndex given
            // to SetData.
            TCharacterData Team_Character = GFunction.FindCharacterByIndex(GData.BattleTeam[GData.mRoleData.BattleTeamUse].charIdx[mBox_Index]);

            mBattleFinish.Texture2D_CharSet((ushort)Team_Character.CardID, mUI_MainTexture);

            // Heart label is red at one or less, orange below the maximum and green at the
            // maximum.
            if (mHeartCount <= 1)
            {
                mUI_HeartCount.effectColor = new Color(0.36f, 0.0f, 0.0f);
                mUI_HeartCount.color = new Color(1.0f, 0.08f, 0.11f);
            }
            else if (mHeartCount < mHeartCount_Max)
            {
                mUI_HeartCount.effectColor = new Color(0.62f, 0.25f, 0.05f);
                mUI_HeartCount.color = new Color(1.0f, 0.71f, 0.34f);
            }
            else if (mHeartCount == mHeartCount_Max)
            {
                mUI_HeartCount.effectColor = new Color(0, 0.44f, 0.21f);
                mUI_HeartCount.color = new Color(0.53f, 1.0f, 0.53f);
            }

            // Members whose npcID is 10001 show no heart count.
            if ((ushort)NowMemberData.BattleData().npcID == 10001)
            {
                GameObjectUtil.SetGobjActive(mUI_HeartCount.gameObject, false);
            }
            else
            {
                GameObjectUtil.SetGobjActive(mUI_HeartCount.gameObject, true);
                mUI_HeartCount.text = mHeartCount.ToString() + "/" + mHeartCount_Max.ToString();
            }

            mUI_Level.text = "LV " + mLevel.ToString();

            mRunExp = true;
        }
        else
        {
            GameObjectUtil.SetGobjActive(this.gameObject, false);
        }
    }

    // 캐릭터 사망체크
    private bool CheckBeDie()
    {
        if (NowMemberData.life < MemberData.life || NowMemberData.life <= 0)
            return true;
        else
            return false;
    }

    // 경험치 조정
    private void ExpRunControl()
    {
        // Adds half the total gain per second, so a full run lasts about two seconds whatever the
        // amount.
        RunExpSet((mAddCharacterExp / 2f) * Time.deltaTime);
    }

    // 경험치 상승
    private void RunExpSet(float Exp)
    {
        float mExp_To_Add = Exp;

        // Caps the step at the remaining gain and clears mRunExp; a total under 0.9 is finished in
        // one step.
        if (mExp_Add + mExp_To_Add > mAddCharacterExp || mAddCharacterExp < 0.9f)
        {
            mExp_To_Add = mAddCharacterExp - mExp_Add;
            mRunExp = false;
        }

        mExp_Add += mExp_To_Add;

        // Spends the step level by level. E.g. 80/100 exp plus 50 fills the bar with 20, raises
        // the level, resets the bar and places the remaining 30 in the new level.
        for (; ; )
        {
            if (mExp_To_Add + mExp_Now < mExp_Max)
            {
                mExp_Now += mExp_To_Add;
                break;
            }

            mExp_To_Add -= mExp_Max - mExp_Now;
            ++mLevel;

            // Past the maximum level the bar stays full, the label shows the cap and the run ends
            // with any leftover discarded.
            if (mLevel >= mChatacterMaxLevel + 1)
            {
                mExp_Now = mExp_Max;
                mUI_Level.text = "LV " + mChatacterMaxLevel.ToString();
                mUI_ExpBar.fillAmount = mExp_Now * 1f / mExp_Max;
                mRunExp = false;
                return;
            }

            // A flag shared on UI_BattleFinish lets just the first box to level up play its
            // character's voice.
            if (!MonoSingleton<UI_BattleFinish>.Inst.mCheckLevelUpFirst)
            {
                AudioSys.Inst.PlayCharSound((ushort)NowMemberData.BattleData().npcID, ECharSound.WinPowerLvUp);
                MonoSingleton<UI_BattleFinish>.Inst.mCheckLevelUpFirst = true;
            }

            // Refreshes the level label and heart colours for the new level; it also sets mRunExp
            // back to true.
            UpdateBoxPrint();

            mExp_Now = 0f;
            mExp_Max = (float)GFunction.GetCharLevelExp((ushort)mLevel);

            // The level-up sound plays only while the badge is still hidden, so once per box.
            if (mUI_LevelUp.activeSelf == false)
                MonoSingleton<UI_BattleFinish>.Inst.PlaySoundLevelUp();

            GameObjectUtil.SetGobjActive(mUI_LevelUp, true);
        }

        mUI_ExpBar.fillAmount = mExp_Now * 1f / mExp_Max;
    }

    // 박스 데이터 셋팅
    public void SetData(int teamIndex, int addExpCharacter)
    {
        // Box names are numbers; slots at or past the team's friendIdx shift by one, so with
        // friendIdx 1 boxes 0, 1, 2 show slots 0, 2, 3.
        mBox_Index = StringUtil.ToInt(this.gameObject.name);

        if (mBox_Index >= GData.BattleTeam[teamIndex].friendIdx)
        {
            ++mBox_Index;
        }

        MemberData = GFunction.FindCharacterByIndex(GData.BattleTeam[teamIndex].charIdx[mBox_Index]);

        // Prefers the post-battle data stored by UI_BattleFinish; without it both records come
        // from the same lookup and the gain reduces to zero plus the 0.01.
        if (UI_BattleFinish.mDic_BattleTeamMemberData != null && UI_BattleFinish.mDic_BattleTeamMemberData.ContainsKey((int)(MemberData.Index)))
        {
            NowMemberData = UI_BattleFinish.mDic_BattleTeamMemberData[(int)(MemberData.Index)];
        }
        else
        {
            NowMemberData = GFunction.FindCharacterByIndex(GData.BattleTeam[teamIndex].charIdx[mBox_Index]);
        }

        if ((int)MemberData.Index != -1)
        {
            mChatacterMaxLevel = GFunction.GetCharLevelMax((byte)MemberData.BattleData().rareVal, (byte)MemberData.Rank);
        }
        else
        {
            // Index -1 marks an empty slot, which gets a default cap of 99.
            mChatacterMaxLevel = 99;
        }

        mExp_Add = 0;
        mCharacterIndex = (int)MemberData.Index;
        mLevel = MemberData.Level;
        mExp_Now = MemberData.Exp;
        mHeartCount = (byte)NowMemberData.life;
        mHeartCount_Max = (byte)MemberData.BattleData().lifeVal;

        mExp_Max = (float)GFunction.GetCharLevelExp((ushort)mLevel);

        // The 0.01 keeps the total above zero, so a member with no gain still reaches the stop
        // branch in RunExpSet.
        mAddCharacterExp = CountGetExp() + 0.01f;
        
        UpdateBoxPrint();
    }

    // 클릭시 경험치 상승 완료
    public void TouchSkip()
    {
        // Passes the whole remainder, which the clamp in RunExpSet accepts exactly.
        RunExpSet(mAddCharacterExp - mExp_Add);
    }

    // 사망여부
    public bool CheckLife()
    {
        // Empty slots count as not dead; otherwise the result follows the pre-battle life.
        if (MemberData.Index == -1)
            return false;

        if(MemberData.life <= 0)
            return true;

        return false;
    }

    // 인덱스 설정
    public void SetBoxIndex(int index)
    {

    }

    // 셋팅 오브젝트
    public void SetStart()
    {
        // Must run before SetData, which reads and writes these widgets.
        mUI_MainTexture = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "C_CharacterImage/Texture").GetComponent<UITexture>();
        mUI_ExpBar = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "C_Exp").GetComponent<UISprite>();

        mUI_HeartCount = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "L_HeartCount").GetComponent<UILabel>();
        mUI_Level = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "L_Level").GetComponent<UILabel>();
        mUI_LevelUp = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "C_LevelUp");
        GameObjectUtil.SetGobjActive(mUI_LevelUp, false);

        mUI_Mask = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "P_CharacterDie").GetComponent<UISprite>();
    }

    private void Update()
    {
        if (mRunExp)
            ExpRunControl();
    }
}
