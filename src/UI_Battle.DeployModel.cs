/*
 * Places character models on battle stand slots and keeps per-slot bookkeeping aligned when slots
 * change. DeployModel builds a model for one slot, attaches a trigger collider, input handlers, an
 * optional HP bar and three damage text objects, then registers its controller in
 * BattleSys.mMecaCtrlDic under the slot index. mecaSwitch exchanges or moves entries between two
 * slots in both mMecaCtrlDic and mDic_DamageNumber, reparents the models and then swaps HP bars.
 * The model's GameObject name holds the slot number as text, and StringUtil.ToInt of that name
 * gives the key used in mEnemyHpS and mDic_DamageNumber.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;

public partial class UI_Battle : UISingleton<UI_Battle>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DeployModel(byte standIdx, ushort charID, ushort weaponID, byte[] atkOrder, bool isBoss)
    {
        // Redeploying the same charID on an occupied slot is a no-op. A different character is
        // removed first, so the Add at the end of this method does not meet an existing key.
        if (BattleSys.mMecaCtrlDic.ContainsKey(standIdx))
        {
            if (BattleSys.mMecaCtrlDic[standIdx].CharID == charID)
                return;

            BattleSys.removeModel(standIdx);
        }

        // Indices at or above STAND_OVER_FIELD use mStandOut with the offset subtracted, so
        // STAND_OVER_FIELD + 2 maps to mStandOut[2]. Lower indices use mStand directly. The chosen
        // stand's transform is reset so the new model starts at its origin.
        if (standIdx >= (byte) BattleConst.STAND_OVER_FIELD) {
            mStandOut[standIdx - (byte) BattleConst.STAND_OVER_FIELD].transform.localScale = Vector3.one;
            mStandOut[standIdx - (byte) BattleConst.STAND_OVER_FIELD].transform.localRotation = Quaternion.Euler(Vector3.zero);
            mStandOut[standIdx - (byte) BattleConst.STAND_OVER_FIELD].transform.localPosition = Vector3.zero;
        } else {
            mStand[standIdx].transform.localScale = Vector3.one;
            mStand[standIdx].transform.localRotation = Quaternion.Euler(Vector3.zero);
            mStand[standIdx].transform.localPosition = Vector3.zero;
        }

        // The same index rule chooses the stand passed as the model's parent.
        TModelInfo info = new TModelInfo(charID, weaponID,
            (standIdx >= (byte)BattleConst.STAND_OVER_FIELD ? mStandOut[standIdx - (byte)BattleConst.STAND_OVER_FIELD] : mStand[standIdx]),
            standIdx, atkOrder);

        info.mWorldTransform = mStandParent.transform;
        info.mSyncSortOrder = true;

        MecanimController mecaCtrl = MMS.Inst.InitNewInGameModel(info); // Model 초기화

        // Copying the stand's name makes the name-derived key below match the slot, as long as
        // stand names are numeric text.
        mecaCtrl.gameObject.name = (standIdx >= (byte)BattleConst.STAND_OVER_FIELD ? mStandOut[standIdx - (byte)BattleConst.STAND_OVER_FIELD].name : mStand[standIdx].name);
        mecaCtrl.StandPosIdx = standIdx;

        // A trigger box 100 by 200 by 1, with its centre shifted by (-20, 100), is added to every
        // deployed model.
        BoxCollider _col = mecaCtrl.gameObject.AddComponent<BoxCollider>();

        _col.center = new Vector3(-20, 100);
        _col.size = new Vector3(100, 200, 1);

        _col.isTrigger = true;

        mecaCtrl.gameObject.AddComponent<OnCollide>();
        mecaCtrl.modAI = mecaCtrl.gameObject.AddComponent<AI>();

        // Three slot ranges: below MAX_PEOPLE_NUM, from MAX_PEOPLE_NUM up to STAND_OVER_FIELD, and
        // STAND_OVER_FIELD and above, which only gets the layer change.
        if (standIdx < (byte)BattleConst.STAND_OVER_FIELD) // 일반 캐릭터
        {
            // Slots below MAX_PEOPLE_NUM get click and press locking handlers and an HP bar that
            // starts hidden.
            if (standIdx < (byte)BattleConst.MAX_PEOPLE_NUM)
            {
                UIEventListener.Get(mecaCtrl.gameObject).onClick += AllLocking;
                UIEventListener.Get(mecaCtrl.gameObject).onPress += SingleLocking;

                mecaCtrl.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

                GameObject player_HpBar = GameObject.Instantiate(mPlayerHpBar_P) as GameObject;
                GameObject battleInfo = GameObjectUtil.FindChildGameObjectByName(mecaCtrl.gameObject, "BattleInfo");

                UIPanel HpBar_panel = battleInfo.AddComponent<UIPanel>();
                // Higher stands draw behind lower ones. For y = 0.5 the order is -20 - 10000 +
                // 1700 = -8320; for y = -1 it is 40 - 8300 = -8260.
                HpBar_panel.sortingOrder = -Mathf.FloorToInt((BattleSys.mOriginPos[standIdx].y * 40.0f)) - 10000 + 1700;

                player_HpBar.transform.parent = battleInfo.transform;
                player_HpBar.transform.localScale = Vector3.one;
                player_HpBar.transform.localPosition = Vector3.zero;
                // The bar is turned 180 degrees around Y under BattleInfo.
                player_HpBar.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));

                GameObjectUtil.SetGobjActive(player_HpBar, false);

                UI_Battle.TargetHpInfo tmpHpInfo = new UI_Battle.TargetHpInfo();

                tmpHpInfo.componentClass = player_HpBar.AddComponent<Com_AutoClose>();
                tmpHpInfo.rootObject = player_HpBar;
                tmpHpInfo.hpBar = GameObjectUtil.FindChildGameObjectByName(player_HpBar, "hpProgress").GetComponent<UISprite>();

                mEnemyHpS.Add((byte)StringUtil.ToInt(mecaCtrl.gameObject.name), tmpHpInfo);
            }
            else
            {
                // Slots from MAX_PEOPLE_NUM up get a click handler plus a long click that fires
                // LongClick_MemberDetail after 0.2 seconds.
                UIEventListener.Get(mecaCtrl.gameObject).onClick += AllLocking;

                Com_LongClick _tmpLong = G_EventLongClick.Get(mecaCtrl.gameObject);
                _tmpLong.onLongClick = LongClick_MemberDetail;
                _tmpLong.SetOnLongClick_Duration(0.2f);

                mecaCtrl.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

                // Boss models get no per-model HP bar here. Other models get the small bar, with
                // their profession sprite, and it is shown at once.
                if (!isBoss)
                {
                    GameObject HpBar_obj = GameObject.Instantiate(mEnemyHpBar_S) as GameObject;

                    GameObjectUtil.FindChildGameObjectByName(HpBar_obj, "Profession").GetComponent<UISprite>().spriteName = GFunction.GetCharacterProfessionPic(charID);

                    GameObject battleInfo = GameObjectUtil.FindChildGameObjectByName(mecaCtrl.gameObject, "BattleInfo");

                    UIPanel HpBar_panel = battleInfo.AddComponent<UIPanel>();
                    HpBar_panel.sortingOrder = -Mathf.FloorToInt((BattleSys.mOriginPos[standIdx].y * 40.0f)) - 10000 + 1700;

                    GameObjectUtil.SetGobjActive(HpBar_obj, true);

                    HpBar_obj.transform.parent = GameObjectUtil.FindChildGameObjectByName(mecaCtrl.gameObject, "BattleInfo").transform;
                    HpBar_obj.transform.localScale = Vector3.one;
                    HpBar_obj.transform.localPosition = Vector3.zero;

                    UI_Battle.TargetHpInfo tmpHpInfo = new UI_Battle.TargetHpInfo();

                    tmpHpInfo.componentClass = HpBar_obj.AddComponent<Com_AutoClose>();
                    tmpHpInfo.rootObject = HpBar_obj;
                    tmpHpInfo.hpBar = GameObjectUtil.FindChildGameObjectByName(HpBar_obj, "hpProgress").GetComponent<UISprite>();
                    tmpHpInfo.Profession = GameObjectUtil.FindChildGameObjectByName(HpBar_obj, "Profession").GetComponent<UISprite>();

                    mEnemyHpS.Add((byte)StringUtil.ToInt(mecaCtrl.gameObject.name), tmpHpInfo);
                }
            }
        }
        else
        {
            mecaCtrl.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        }

        // Three damage text objects are created per slot. On the first pass any old list for the
        // key is replaced with an empty one and mDamage_Count is zeroed, but only when an entry
        // already existed.
        for (int k = 0; k < 3; ++k)
        {
            if (k == 0)
            {
                if (mDic_DamageNumber.ContainsKey((byte)StringUtil.ToInt(mecaCtrl.gameObject.name)))
                {
                    mDic_DamageNumber.Remove((byte)StringUtil.ToInt(mecaCtrl.gameObject.name));
                    mDic_DamageNumber.Add((byte)StringUtil.ToInt(mecaCtrl.gameObject.name), new List<DamagePrint>());

                    mDamage_Count[StringUtil.ToInt(mecaCtrl.gameObject.name)] = 0;
                }
                else
                {
                    mDic_DamageNumber.Add((byte)StringUtil.ToInt(mecaCtrl.gameObject.name), new List<DamagePrint>());
                }
            }

            // Each damage object is named "Damages", parented under BattleInfo and left inactive.
            // Its rootObject is set before GetValue is called.
            GameObject damage_obj = GameObject.Instantiate(mDamageHp_Text_New) as GameObject;
            damage_obj.transform.parent = GameObjectUtil.FindChildGameObjectByName(mecaCtrl.gameObject, "BattleInfo").transform;
            damage_obj.name = "Damages";

            GameObjectUtil.SetGobjActive(damage_obj, false);

            UI_Battle.DamagePrint pInfo = new UI_Battle.DamagePrint();
            pInfo.rootObject = damage_obj;
            pInfo.GetValue();

            mDic_DamageNumber[(byte)StringUtil.ToInt(mecaCtrl.gameObject.name)].Add(pInfo);
        }

        // The controller is registered only after all parts are attached.
        BattleSys.mMecaCtrlDic.Add(standIdx, mecaCtrl);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void mecaSwitch(byte member1, byte member2)
    {
        // Both slots filled swaps the controllers, one filled moves it to the empty key, and
        // neither filled leaves the dictionary unchanged.
        if (BattleSys.mMecaCtrlDic.ContainsKey(member1) && BattleSys.mMecaCtrlDic.ContainsKey(member2))
        {
            MecanimController _tmpMec = BattleSys.mMecaCtrlDic[member1];

            BattleSys.mMecaCtrlDic[member1] = BattleSys.mMecaCtrlDic[member2];
            BattleSys.mMecaCtrlDic[member2] = _tmpMec;
        }
        else if (BattleSys.mMecaCtrlDic.ContainsKey(member1) && BattleSys.mMecaCtrlDic.ContainsKey(member2) == false)
        {
            // 1 -> 2
            BattleSys.mMecaCtrlDic.Add(member2, BattleSys.mMecaCtrlDic[member1]);
            // Add reads the value from member1 before Remove drops that key.
            BattleSys.mMecaCtrlDic.Remove(member1);
        }
        else if (BattleSys.mMecaCtrlDic.ContainsKey(member1) == false && BattleSys.mMecaCtrlDic.ContainsKey(member2))
        {
            // 1 <- 2
            BattleSys.mMecaCtrlDic.Add(member1, BattleSys.mMecaCtrlDic[member2]);
            BattleSys.mMecaCtrlDic.Remove(member2);
        }

        // Damage lists follow the same three cases independently of the controller dictionary, so
        // each slot's pool travels with its model.
        if (mDic_DamageNumber.ContainsKey(member1) && mDic_DamageNumber.ContainsKey(member2))
        {
            List<DamagePrint> tmpDamage = mDic_DamageNumber[member1];

            mDic_DamageNumber[member1] = mDic_DamageNumber[member2];
            mDic_DamageNumber[member2] = tmpDamage;
        }
        else if (mDic_DamageNumber.ContainsKey(member1) && mDic_DamageNumber.ContainsKey(member2) == false)
        {
            mDic_DamageNumber.Add(member2, mDic_DamageNumber[member1]);
            mDic_DamageNumber.Remove(member1);
        }
        else if (mDic_DamageNumber.ContainsKey(member1) == false && mDic_DamageNumber.ContainsKey(member2))
        {
            mDic_DamageNumber.Add(member1, mDic_DamageNumber[member2]);
            mDic_DamageNumber.Remove(member2);
        }

        // Reparenting indexes mStand directly, so both member indices must be valid for mStand,
        // not mStandOut.
        if (BattleSys.mMecaCtrlDic.ContainsKey(member1))
        {
            BattleSys.mMecaCtrlDic[member1].transform.parent = mStand[member1].transform;

            if (BattleSys.mMecaCtrlDic[member1].mShadowCode != null)
                BattleSys.mMecaCtrlDic[member1].mShadowCode.parent = mStand[member1].transform;

            // This resets the new parent stand itself, not the model, to a zero local position.
            BattleSys.mMecaCtrlDic[member1].transform.parent.localPosition = Vector3.zero;
            // Renaming to the slot number keeps name-derived keys in step with the new slot.
            BattleSys.mMecaCtrlDic[member1].gameObject.name = member1.ToString();
            BattleSys.mMecaCtrlDic[member1].StandPosIdx = member1;
            BattleSys.mMecaCtrlDic[member1].mPanel = mStand[member1].GetComponent<UIPanel>();

            // Awake is called again on both attached components after StandPosIdx, name and mPanel
            // are updated.
            BattleSys.mMecaCtrlDic[member1].onCollide.Awake();
            BattleSys.mMecaCtrlDic[member1].modAI.Awake();
        }

        if (BattleSys.mMecaCtrlDic.ContainsKey(member2))
        {
            BattleSys.mMecaCtrlDic[member2].transform.parent = mStand[member2].transform;

            if (BattleSys.mMecaCtrlDic[member2].mShadowCode != null)
                BattleSys.mMecaCtrlDic[member2].mShadowCode.parent = mStand[member2].transform;

            BattleSys.mMecaCtrlDic[member2].transform.parent.localPosition = Vector3.zero;
            BattleSys.mMecaCtrlDic[member2].gameObject.name = member2.ToString();
            BattleSys.mMecaCtrlDic[member2].StandPosIdx = member2;
            BattleSys.mMecaCtrlDic[member2].mPanel = mStand[member2].GetComponent<UIPanel>();

            BattleSys.mMecaCtrlDic[member2].onCollide.Awake();
            BattleSys.mMecaCtrlDic[member2].modAI.Awake();
        }

        // HP bars are swapped last, after both dictionaries and transforms reflect the new slots.
        MonoSingleton<UI_Battle>.Inst.UIport_HpBarSwitch(member1, member2);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Info_Set_Start1_VictoryConditions(string VictoryText)
    {
        // Writes the text into the UILabel on the Victory_W_BN child of
        // mInfo_Start1_VictoryConditions.
        UILabel VictoryLabel_W_BN = GameObjectUtil.FindChildGameObjectByName(MonoSingleton<UI_Battle>.Inst.mInfo_Start1_VictoryConditions, "Victory_W_BN").GetComponent<UILabel>();
        VictoryLabel_W_BN.text = VictoryText;
    }
}
