/*
 * Fills the character information panel from one character's data: the life indicator, lock icon,
 * class and weapon, level cap, skill list, the equipment or story tab, and the intro credits.
 * SetCharInfo reads the battle data once and then writes each widget in turn. Skill boxes are laid
 * out top to bottom, with a running position carried from one box's text height to the next. The
 * isShowStory, isVirtualData and isLock fields choose which branches run. Both scroll views end up
 * back at the top, so a newly shown character opens at the start of each list.
 */
using System;
using UnityEngine;
using System.Runtime.CompilerServices;

public partial class UI_CharacterInfomation : UISingleton<UI_CharacterInfomation> {
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetCharInfo(TCharacterData iData)
    {
        // Vertical gap in local units left below one skill box's text before the next box starts.
        const float skillBoxSpace = 34f;
        // Gap used in the intro column between the intro text, the split line and the credit lines
        // below it.
        const float introSpace = 18f;

        TBattleCharData sBattle = iData.BattleData();

        // In story mode, or for npcID 10001, all four life labels and effects are hidden and no
        // life text is written.
        if (isShowStory || (ushort)sBattle.npcID == 10001)
        {
            for (int n = 0; n < 4; n++)
            {
                GameObjectUtil.SetGobjActive(mLifeText[n].gameObject, false);
            }
            for (int n = 0; n < 4; n++)
            {
                GameObjectUtil.SetGobjActive(mLifeEffect[n], false);
            }
        }
        else
        {
            int lifeIndex;
            // The checks run top down, so reaching lifeVal wins first. With lifeVal 5: life 5
            // gives 3, life 3 gives 2, life 1 gives 1, and life 0 gives 0. Both values are
            // compared as bytes.
            if ((byte)iData.life >= sBattle.lifeVal)
            {
                lifeIndex = 3;
            }
            else if ((byte)iData.life > 1)
            {
                lifeIndex = 2;
            }
            else if ((byte)iData.life > 0)
            {
                lifeIndex = 1;
            }
            else
            {
                lifeIndex = 0;
            }

            // Only the slot matching lifeIndex stays active, and only that label gets the "life,
            // dash, lifeVal" text.
            for (int n = 0; n < 4; n++)
            {
                GameObjectUtil.SetGobjActive(mLifeText[n].gameObject, n == lifeIndex);
            }
            mLifeText[lifeIndex].text = iData.life.ToString() + GDefine.LINE_SWUNG_DASH + sBattle.lifeVal.ToString();
            for (int n = 0; n < 4; n++)
            {
                GameObjectUtil.SetGobjActive(mLifeEffect[n], n == lifeIndex);
            }
        }

        if (isLock)
        {
            mLockIcon.spriteName = GDefine.LOCK_PIC2;
        }
        else
        {
            mLockIcon.spriteName = GDefine.LOCK_PIC1;
        }

        mClassValue.text = GFunction.GetCharacterProfessionStr((byte)sBattle.occuType);
        mClassSprite.spriteName = GFunction.GetProfessionPic2((byte)sBattle.occuType);
        // The weapon kind is the tens part of wpType; for example, 23 / 10 gives kind 2.
        mWeaponValue.text = GFunction.GetWeaponKindString_L((byte)((byte)sBattle.wpType / 10));
        mWeaponSprite.spriteName = GFunction.GetWeaponSpriteString((byte)((byte)sBattle.wpType / 10));

        // A nonzero Rank wraps the level cap in colour tags. The cap itself comes from the rarity
        // and the rank together.
        bool isRankUp = (byte)iData.Rank > 0;
        mLvValue.text = GDefine.LV_HEAD + iData.Level.ToString() + GDefine.SLASH
            + (isRankUp ? GDefine.RANK_UP_COLOR : string.Empty)
            + GFunction.GetCharLevelMax((byte)sBattle.rareVal, (byte)iData.Rank).ToString()
            + (isRankUp ? GDefine.COLOR_END : string.Empty);

        SetCharStatsInfo(iData);

        // i counts filled boxes across every section. Boxes are filled in order: normal skills,
        // the special skill, the leader skill, then the character skills.
        int i = 0;
        Vector3 pos = mSkillInfoStartPos;

        // Empty skill IDs are skipped without using a box, but the label still uses j+1. If slot 0
        // is empty, box 0 is labelled with slot number 2.
        for (int j = 0; j < sBattle.skillConsumeAy.Length; j++)
        {
            if ((ushort)sBattle.skillConsumeAy[j].skillID == 0)
            {
                continue;
            }
            mSkillInfoBoxAy[i].mSkillName.text = GFunction.GetSkillIntroNameStr((ushort)sBattle.skillConsumeAy[j].skillID);
            mSkillInfoBoxAy[i].mSkillText.text = GFunction.GetSkillIntroTextStr((ushort)sBattle.skillConsumeAy[j].skillID);
            mSkillInfoBoxAy[i].mSkillType.text = GFunction.GetCommStr(20061) + (j + 1).ToString();
            mSkillInfoBoxAy[i].mSkillConsumeText.text = sBattle.skillConsumeAy[j].consumeVal.ToString();
            mSkillInfoBoxAy[i].mSkillTypeSprite.spriteName = GFunction.GetSkillTypePic1((byte)sBattle.skillConsumeAy[j].skillType);
            mSkillInfoBoxAy[i].SetPos(pos);
            mSkillInfoBoxAy[i].SetType(1);
            // mSkillIndex records where the box came from: the slot j for normal skills, 10 for
            // the special skill, 20 for the leader skill, and 30+k for character skills.
            mSkillInfoBoxAy[i].mSkillIndex = j;
            // The next box starts below this box's text, which is why the text is set before the
            // position is taken. For example, text at y -100 with height 60 gives a next y of
            // -194.
            pos = mSkillInfoBoxAy[i].mSkillText.transform.localPosition + new Vector3(0f, -mSkillInfoBoxAy[i].mSkillText.height - skillBoxSpace, 0f);
            UIEventListener.Get(mSkillInfoBoxAy[i].mSkillTypeBtn.gameObject).onClick = new UIEventListener.VoidDelegate(OnClickSkillPreviewBtn);
            i++;
        }

        // The special skill gets type 4 and the same preview click handler as normal skills.
        if ((ushort)sBattle.spSkillID.skillID != 0)
        {
            mSkillInfoBoxAy[i].mSkillName.text = GFunction.GetSkillIntroNameStr((ushort)sBattle.spSkillID.skillID);
            mSkillInfoBoxAy[i].mSkillText.text = GFunction.GetSkillIntroTextStr((ushort)sBattle.spSkillID.skillID);
            mSkillInfoBoxAy[i].mSkillType.text = GFunction.GetCommStr(20062);
            mSkillInfoBoxAy[i].mSkillConsumeText.text = sBattle.spSkillID.consumeVal.ToString();
            mSkillInfoBoxAy[i].SetPos(pos);
            mSkillInfoBoxAy[i].SetType(4);
            mSkillInfoBoxAy[i].mSkillIndex = 10;
            pos = mSkillInfoBoxAy[i].mSkillText.transform.localPosition + new Vector3(0f, -mSkillInfoBoxAy[i].mSkillText.height - skillBoxSpace, 0f);
            UIEventListener.Get(mSkillInfoBoxAy[i].mSkillTypeBtn.gameObject).onClick = new UIEventListener.VoidDelegate(OnClickSkillPreviewBtn);
            i++;
        }

        if ((ushort)sBattle.leaderSkill.skillID != 0)
        {
            // When ChkCharSkillLearn returns 0 for this stage and npc, the box shows the skill
            // description as type 2. Any other result shows the stage-name text from string 60061
            // as type 3, with the hint handler attached.
            if (GFunction.ChkCharSkillLearn(Convert.ToInt32((uint)sBattle.leaderSkill.stageID), (ushort)sBattle.npcID) == 0)
            {
                mSkillInfoBoxAy[i].mSkillName.text = GFunction.GetSkillIntroNameStr((ushort)sBattle.leaderSkill.skillID);
                mSkillInfoBoxAy[i].mSkillText.text = GFunction.GetSkillIntroTextStr((ushort)sBattle.leaderSkill.skillID);
                mSkillInfoBoxAy[i].mSkillLeaderText.text = GFunction.GetCommStr(20064);
                mSkillInfoBoxAy[i].SetPos(pos);
                mSkillInfoBoxAy[i].SetType(2);
                mSkillInfoBoxAy[i].mSkillIndex = 20;
                pos = mSkillInfoBoxAy[i].mSkillText.transform.localPosition + new Vector3(0f, -mSkillInfoBoxAy[i].mSkillText.height - skillBoxSpace, 0f);
                // Clearing onClick matters because boxes are reused between calls, so a handler
                // from a previous character would otherwise remain.
                UIEventListener.Get(mSkillInfoBoxAy[i].mSkillTypeBtn.gameObject).onClick = null;
            }
            else
            {
                mSkillInfoBoxAy[i].mSkillName.text = GFunction.GetSkillIntroNameStr((ushort)sBattle.leaderSkill.skillID);
                mSkillInfoBoxAy[i].mSkillText.text = string.Format(GFunction.GetCommStr(60061), GFunction.GetStageName(Convert.ToInt32((uint)sBattle.leaderSkill.stageID)));
                mSkillInfoBoxAy[i].mSkillType.text = GFunction.GetCommStr(60062);
                mSkillInfoBoxAy[i].SetPos(pos);
                mSkillInfoBoxAy[i].SetType(3);
                mSkillInfoBoxAy[i].mSkillIndex = 20;
                pos = mSkillInfoBoxAy[i].mSkillText.transform.localPosition + new Vector3(0f, -mSkillInfoBoxAy[i].mSkillText.height - skillBoxSpace, 0f);
                UIEventListener.Get(mSkillInfoBoxAy[i].mSkillTypeBtn.gameObject).onClick = new UIEventListener.VoidDelegate(OnClickSkillHintBtn);
            }
            i++;
        }

        // Same two-way choice as the leader skill, applied to each nonzero character skill, with
        // mSkillIndex set to 30 plus its array slot.
        for (int k = 0; k < sBattle.charSkill.Length; k++)
        {
            if ((ushort)sBattle.charSkill[k].skillID == 0)
            {
                continue;
            }
            if (GFunction.ChkCharSkillLearn(Convert.ToInt32((uint)sBattle.charSkill[k].stageID), (ushort)sBattle.npcID) == 0)
            {
                mSkillInfoBoxAy[i].mSkillName.text = GFunction.GetSkillIntroNameStr((ushort)sBattle.charSkill[k].skillID);
                mSkillInfoBoxAy[i].mSkillText.text = GFunction.GetSkillIntroTextStr((ushort)sBattle.charSkill[k].skillID);
                mSkillInfoBoxAy[i].mSkillLeaderText.text = GFunction.GetCommStr(20065);
                mSkillInfoBoxAy[i].SetPos(pos);
                mSkillInfoBoxAy[i].SetType(2);
                mSkillInfoBoxAy[i].mSkillIndex = 30 + k;
                pos = mSkillInfoBoxAy[i].mSkillText.transform.localPosition + new Vector3(0f, -mSkillInfoBoxAy[i].mSkillText.height - skillBoxSpace, 0f);
                UIEventListener.Get(mSkillInfoBoxAy[i].mSkillTypeBtn.gameObject).onClick = null;
            }
            else
            {
                mSkillInfoBoxAy[i].mSkillName.text = GFunction.GetSkillIntroNameStr((ushort)sBattle.charSkill[k].skillID);
                mSkillInfoBoxAy[i].mSkillText.text = string.Format(GFunction.GetCommStr(60061), GFunction.GetStageName(Convert.ToInt32((uint)sBattle.charSkill[k].stageID)));
                mSkillInfoBoxAy[i].mSkillType.text = GFunction.GetCommStr(60062);
                mSkillInfoBoxAy[i].SetPos(pos);
                mSkillInfoBoxAy[i].SetType(3);
                mSkillInfoBoxAy[i].mSkillIndex = 30 + k;
                pos = mSkillInfoBoxAy[i].mSkillText.transform.localPosition + new Vector3(0f, -mSkillInfoBoxAy[i].mSkillText.height - skillBoxSpace, 0f);
                UIEventListener.Get(mSkillInfoBoxAy[i].mSkillTypeBtn.gameObject).onClick = new UIEventListener.VoidDelegate(OnClickSkillHintBtn);
            }
            i++;
        }

        // Every box after the last filled one, up to index 8, is set to type 0.
        for (int m = i; m < 9; m++)
        {
            mSkillInfoBoxAy[m].SetType(0);
        }

        // The scrollbar value, the panel's vertical clip offset and the view's y position are all
        // zeroed together, which returns the skill list to its top.
        mSkillScrollView.verticalScrollBar.value = 0f;
        UIPanel panel = mSkillScrollView.GetComponent<UIPanel>();
        panel.clipOffset = new Vector2(panel.clipOffset.x, 0f);
        mSkillScrollView.transform.localPosition = new Vector3(mSkillScrollView.transform.localPosition.x, 0f, mSkillScrollView.transform.localPosition.z);

        // Story mode shows the story info, relabels the third tab, and hides the lock icon.
        if (isShowStory)
        {
            UpdateStoryInfo();
            mTabTextAy[2].text = GFunction.GetCommStr(60032);
            mName.text = GFunction.GetCharName((ushort)iData.CardID, false);
            GameObjectUtil.SetGobjActive(mLockIcon.gameObject, false);
        }
        else
        {
            // Virtual data uses the virtual equipment view and tab sound 4, and hides the lock
            // icon. The name comes from mVirtualDataName unless that is empty, in which case the
            // card name is used.
            if (isVirtualData)
            {
                UpdateEquipInfoVirtual();
                SetEquipBtnState(false);
                mTab2Sound.SoundID = 4;
                if (mVirtualDataName != string.Empty)
                {
                    mName.text = mVirtualDataName;
                }
                else
                {
                    mName.text = GFunction.GetCharName((ushort)iData.CardID, false);
                }
                GameObjectUtil.SetGobjActive(mLockIcon.gameObject, false);
            }
            else
            {
                SetEquipBtnState(false);
                UpdateEquipInfo();
                mName.text = GFunction.GetCharName((ushort)iData.CardID, false);
                GameObjectUtil.SetGobjActive(mLockIcon.gameObject, true);
            }
            mTabTextAy[2].text = GFunction.GetCommStr(60031);
        }

        // The debug flag appends the card ID to the displayed name.
        if (GDefine._Debug)
        {
            mName.text = mName.text + GDefine.INFO_02_CONTRACT + iData.CardID.ToString() + GDefine.INFO_02_CONTRACT_R;
        }

        TCharStrData tChar = iData.StringData();
        mIntroText.text = tChar.charInfo;
        mIntroDesigner.text = GFunction.GetCommStr(20015) + GDefine.NEW_LINE + tChar.illustName;
        mIntroCV.text = GFunction.GetCommStr(20016) + GDefine.NEW_LINE + tChar.vocalName;

        // The split line sits one introSpace below the bottom of the intro text. The designer and
        // CV lines are both placed one introSpace below the split line, so they end at the same y.
        // The designer line's x is forced to 0, while the CV line keeps the split line's x.
        mIntroSplitLine.transform.localPosition = mIntroText.transform.localPosition + new Vector3(0f, -mIntroText.height - introSpace, 0f);
        mIntroDesigner.transform.localPosition = new Vector3(0f, mIntroSplitLine.transform.localPosition.y, 0f) + new Vector3(0f, -mIntroSplitLine.height - introSpace, 0f);
        mIntroCV.transform.localPosition = mIntroSplitLine.transform.localPosition + new Vector3(0f, -mIntroSplitLine.height - introSpace, 0f);

        mIntroScrollView.verticalScrollBar.value = 0f;
        // The intro view takes its x and z from the skill scroll view and gets y 0, then its clip
        // offset is reset in the same way as the skill view.
        mIntroScrollView.transform.localPosition = new Vector3(mSkillScrollView.transform.localPosition.x, 0f, mSkillScrollView.transform.localPosition.z);
        panel = mIntroScrollView.GetComponent<UIPanel>();
        panel.clipOffset = new Vector2(panel.clipOffset.x, 0f);
    }
}
