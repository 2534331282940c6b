/*
 * Builds the gacha result display and decides whether a draw may go ahead. SetResult returns the
 * previous result objects to a pool, then fills pooled objects from hired characters and reward
 * items, and also passes them to UI_Meet and UI_LuckyBag. SetEF hides all eight CV and EF objects
 * before showing one effect by rarity, while SetCV only turns one CV object on, so it relies on
 * that earlier clearing. The pre-draw checks (stage, storage, cost) show a message box and return
 * false when a draw is blocked. GetGachaRecuritPrice supplies draw prices and GetRecuritMsg builds
 * the confirmation text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// ç›²ç›’å¬æ‰è¸¢UI(æ–°ç‰ˆç›²ç›’)
/// </summary>
public partial class UI_Gashapon : UISingleton<UI_Gashapon>
{
    /// <summary>
    /// Hides every current result and puts its object back on mResultQueue. mResultList is left
    /// intact, so a caller must clear it afterwards or the same objects would be queued twice on
    /// the next call.
    /// </summary>
    private void RecycleResult()
    {
        for (int i = 0; i < mResultList.Count; i++)
        {
            mResultList[i].ResultObj.SetActive(false);
            mResultQueue.Enqueue(mResultList[i].ResultObj);
        }
    }

    private void SetResult(List<TCharacterData> hireList, List<TCommItemData> rewardList)
    {
        RecycleResult();
        mResultList.Clear();

        for (int i = 0; i < hireList.Count; i++)
        {
            GameObject result;
            // When the pool is empty, a new object is made from mResultTemplate under mResultPanel
            // and queued, so the Dequeue below always has an object to take.
            if(mResultQueue.Count <= 0)
            {
                result = Instantiate(mResultTemplate);
                result.transform.parent = mResultPanel.transform;
                result.transform.localScale = Vector3.one;
                result.transform.localPosition = Vector3.one;
                result.transform.localRotation = Quaternion.identity;
                mResultQueue.Enqueue(result);
            }

            result = mResultQueue.Dequeue();
            // Character results go under mSlideParent and are named by their index in hireList.
            result.transform.parent = mSlideParent.transform;
            result.name = i.ToString();

            TResult res = new TResult(result);
            res.SetResult(i, hireList[i]);
            mResultList.Add(res);
            
            // Each hired card ID is cast to ushort and registered with UI_Meet.
            UI_Meet.SetChar((ushort)hireList[i].CardID);
        }
        
        // Lucky bag data is reset once, before any reward is added, so it holds only this draw's
        // rewards.
        UI_LuckyBag.ResetData();
        for(int i = 0; i < rewardList.Count; i++)
        {
            GameObject result;
            if(mResultQueue.Count <= 0)
            {
                result = Instantiate(mResultTemplate);
                result.transform.parent = mResultPanel.transform;
                result.transform.localScale = Vector3.one;
                result.transform.localPosition = Vector3.one;
                result.transform.localRotation = Quaternion.identity;
                mResultQueue.Enqueue(result);
            }

            result = mResultQueue.Dequeue();
            // Reward indices restart at 0, so reward objects can share names with character
            // objects; they sit under mPrizeParent instead.
            result.transform.parent = mPrizeParent.transform;
            result.name = i.ToString();

            TResult res = new TResult(result);
            res.SetResult(i, rewardList[i]);
            mResultList.Add(res);
            
            UI_LuckyBag.AddData(rewardList[i]);
        }
    }
    
    /// <summary>
    /// Maps rarity to one CV object: below 3 is normal, 3 advanced, 4 special, 5 and above premium.
    /// For example, maxRarity 4 shows mCVSpecial.
    /// </summary>
    private void SetCV(byte maxRarity)
    {
        if (maxRarity < 3)
        {
            mCVNormal.SetActive(true);
        }
        else if (maxRarity == 3)
        {
            mCVAdvanced.SetActive(true);
        }
        else if (maxRarity == 4)
        {
            mCVSpecial.SetActive(true);
        }
        else
        {
            mCVPremium.SetActive(true);
        }
    }

    /// <summary>
    /// Clears both the CV and EF sets first, then shows one EF object using the same rarity bands
    /// as SetCV.
    /// </summary>
    private void SetEF(byte maxRarity)
    {
        mCVNormal.SetActive(false);
        mCVAdvanced.SetActive(false);
        mCVSpecial.SetActive(false);
        mCVPremium.SetActive(false);
        mEFNormal.SetActive(false);
        mEFAdvanced.SetActive(false);
        mEFSpecial.SetActive(false);
        mEFPremium.SetActive(false);

        if (maxRarity < 3)
        {
            mEFNormal.SetActive(true);
        }
        else if (maxRarity == 3)
        {
            mEFAdvanced.SetActive(true);
        }
        else if (maxRarity == 4)
        {
            mEFSpecial.SetActive(true);
        }
        else
        {
            mEFPremium.SetActive(true);
        }
    }
    
    
    #region SOUND
    /// <summary>
    /// é¢åŠ è½½éŸ³æ•ˆ
    /// </summary>
    private void PreLoadSound(GameObject gObj)
    {
        // Attaches a UIPlaySound with HIT_SOUND_ID to the object; it only plays automatically once
        // AutoPlaySound sets its trigger.
        UIPlaySound playSound = gObj.AddComponent<UIPlaySound>();
        playSound.SoundID = HIT_SOUND_ID;
    }

    private void AutoPlaySound(GameObject gObj)
    {
        UIPlaySound playSound = gObj.GetComponent<UIPlaySound>();
        if (playSound)
        {
            // With the OnEnable trigger, the sound plays whenever the object is activated.
            playSound.trigger = UIPlaySound.Trigger.OnEnable;
        }
    }

    private void LoopSound()
    {
        // Plays sound 338 and passes mOnSoundStopEvent as the callback.
        MonoSingleton<AudioSys>.Inst.PlaySound(338, mOnSoundStopEvent);
    }
    #endregion
    
    /// <summary>
    /// Reads only mResultList[0], which SetResult fills with the first hired character. An empty
    /// list gives 0, which SetCV and SetEF treat as normal.
    /// </summary>
    private byte GetMaxRarity()
    {
        byte retval = 0;
        if (mResultList.Count > 0)
        {
            TResult result = mResultList[0];
            TBattleCharData charData = GFunction.GetBattleCharData((ushort)result.CharacterData.CardID);
            retval = (byte)charData.rareVal;
        }
        return retval;
    }

    private bool IsStageClear(int stageID)
    {
        // Stage ID 0 means there is no stage requirement.
        if (stageID == 0)
        {
            return true;
        }
        if (GFunction.ChkStageAllClear(stageID))
        {
            return true;
        }
        // A blocked draw shows message 15008 with the stage name inserted.
        MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(15008), GFunction.GetStageName(stageID)));
        return false;
    }
    
    private bool IsStorageEnough(TGachaMachine gachaMachine, ERecuritType recuritType)
    {
        // Free character slots are the maximum minus the current count; zero or fewer blocks the
        // draw.
        if (GData.PlayerCharacterBagCountMax - GData.PlayerCharacterBag.Count <= 0)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60003), null);
            return false;
        }
        // The equipment bag is checked only for machines whose SaleType is above 0.
        if (gachaMachine.SaleType > 0 && GData.PlayerEquipmentBagCountMax - GData.PlayerEquipmentBag.Count <= 0)
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(GFunction.GetCommStr(60005), null);
            return false;
        }
        return true;
    }
    
    private bool IsConsumeEnough(TGachaMachine gachaMachine, ERecuritType recuritType)
    {
        TGachaSave gachaSave = GFunction.GetGachaSave(gachaMachine.GachaID);
        // The price defaults to 1, so order-ticket modes need at least one ticket.
        ushort price = 1;
        ushort ticketNum = 0;
        string modeStr = string.Empty;

        switch (recuritType)
        {
            case ERecuritType.OneGacha:
            case ERecuritType.TenGacha:
                modeStr = GFunction.GetGachaStr(gachaMachine.TicketNameID) + GFunction.GetCommStr(15004);
                price = GetGachaRecuritPrice(gachaMachine, recuritType);
                break;
            case ERecuritType.PrivateNormal:
                modeStr = string.Format(GFunction.GetCommStr(15011), GFunction.GetGachaStr(gachaMachine.TicketNameID));
                ticketNum = gachaSave.NormalOrderTicket;
                break;
            case ERecuritType.PrivateRare:
                modeStr = string.Format(GFunction.GetCommStr(15012), GFunction.GetGachaStr(gachaMachine.TicketNameID));
                ticketNum = gachaSave.RareOrderTicket;
                break;
            case ERecuritType.PublicNormal:
                modeStr = string.Format(GFunction.GetCommStr(15011), string.Empty);
                ticketNum = GData.mRoleData.NormalOrderTicket;
                break;
            case ERecuritType.PublicRare:
                modeStr = string.Format(GFunction.GetCommStr(15012), string.Empty);
                ticketNum = GData.mRoleData.RareOrderTicket;
                break;
            case 0:
            {
                // The step key is GachaID times 100 plus the next step. For example, GachaID 12 at
                // Step 2 gives 1203.
                TGachaStep gachaStep = GFunction.GetGachaStep(gachaMachine.GachaID * 100u + gachaSave.Step + 1u);
                price = gachaStep.Price;
                modeStr = GFunction.GetGachaStr(gachaMachine.TicketNameID);
                break;
            }
        }

        // recuritType values of 11 or more take the order-ticket path: the machine must allow
        // order tickets, and ticketNum is compared with the default price of 1.
        if ((int)recuritType >= 11)
        {
            if (gachaMachine.OrderTicketUsable != 1)
            {
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(15013);
                return false;
            }
            if (ticketNum >= price)
            {
                return true;
            }
            string notEnughMsg = string.Format(GFunction.GetCommStr(15006), modeStr);
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(notEnughMsg);
            return false;
        }

        // Any other mode that is not a one-draw, ten-draw or step draw passes without a cost
        // check.
        if (recuritType != ERecuritType.OneGacha && recuritType != ERecuritType.TenGacha && recuritType != 0)
        {
            return true;
        }

        // ConsumeType above 10000 means the cost is paid from this machine's own tickets in
        // gachaSave.Ticket.
        if (gachaMachine.ConsumeType > 10000)
        {
            if (gachaSave.Ticket >= price)
            {
                return true;
            }
            // With no per-ticket price set, the player only gets a shortage message and no
            // purchase offer.
            if (gachaMachine.OneGachaPrice <= 0)
            {
                string tipMsg = string.Format(GFunction.GetCommStr(15006), modeStr);
                MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(tipMsg);
                return false;
            }
            // Offers to buy the shortfall and returns false, so the draw does not proceed even
            // after buying. For example, price 10, 7 tickets and OneGachaPrice 50 give a shortfall
            // of 3 and a total cost of 150.
            string normalMsg = string.Format(GFunction.GetCommStr(15007), modeStr, gachaMachine.OneGachaPrice, price - gachaSave.Ticket);
            int[] param = new int[] { gachaMachine.GachaID, (int)recuritType, gachaMachine.OneGachaPrice * (price - gachaSave.Ticket) };
            MonoSingleton<UI_MsgBox>.Inst.ShowTwoBtnMsg(normalMsg, ConfirmBuyTicket, null, true, param);
            return false;
        }

        if (gachaMachine.ConsumeType == 1)
        {
            // ConsumeType 1 defers entirely to IsCrystalEnough, which produces its own result.
            return GFunction.IsCrystalEnough(price);
        }

        if (gachaMachine.ConsumeType == 2)
        {
            if (GData.mRoleData.FriendPoint >= price)
            {
                return true;
            }
            string rareMsg = string.Format(GFunction.GetCommStr(15006), GFunction.GetCommStr(15003));
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(rareMsg);
            return false;
        }

        // Unhandled ConsumeType values allow the draw.
        return true;
    }
    
    /// <summary>
    /// Returns 0 for modes other than one-draw and ten-draw.
    /// </summary>
    private ushort GetGachaRecuritPrice(TGachaMachine gachaMachine, ERecuritType recuritType)
    {
        ushort retval = 0;
        if (recuritType == ERecuritType.OneGacha)
        {
            retval = gachaMachine.OneGachaPrice;
        }
        else if (recuritType == ERecuritType.TenGacha)
        {
            retval = gachaMachine.TenGachaPrice;
            TGachaSave gachaSave = GFunction.GetGachaSave(gachaMachine.GachaID);
            // For ConsumeType 1, a positive mRookieHireTimes selects mRookiePrice by count minus
            // one. For example, 2 reads index 1.
            if (gachaMachine.ConsumeType == 1 && mRookieHireTimes > 0)
            {
                retval = mRookiePrice[mRookieHireTimes - 1];
            }
            else if (gachaSave.Step >= 0
                     && gachaSave.Step < 3
                     && GFunction.ChkIdxInAyRange<ushort>(gachaSave.Step, gachaMachine.TenTimesPrice)
                     && gachaMachine.TenTimesPrice[(int)gachaSave.Step] > 0)
            {
                retval = gachaMachine.TenTimesPrice[(int)gachaSave.Step];
            }
        }
        return retval;
    }

    private string GetRecuritMsg(ushort gachaID, ERecuritType recuritType)
    {
        TGachaMachine gachaMachine = GFunction.GetGachaMachine(gachaID);
        string msg = string.Empty;
        string modelStr = string.Empty;

        switch (recuritType)
        {
            case ERecuritType.OneGacha:
            case ERecuritType.TenGacha:
                // One-draw and ten-draw text comes from GetGachaRecuritMsg using the machine's
                // ConsumeType.
                msg = GetGachaRecuritMsg(gachaMachine, recuritType, gachaMachine.ConsumeType);
                break;
            case ERecuritType.PrivateNormal:
                modelStr = string.Format(GFunction.GetCommStr(15011), GFunction.GetGachaStr(gachaMachine.TicketNameID));
                msg = string.Format(GFunction.GetCommStr(15002), modelStr, "[00000000]");
                break;
            case ERecuritType.PrivateRare:
                modelStr = string.Format(GFunction.GetCommStr(15012), GFunction.GetGachaStr(gachaMachine.TicketNameID));
                // Rare order-ticket modes add message 15033 to the normal order-ticket text.
                msg = string.Format(GFunction.GetCommStr(15002), modelStr, "[00000000]") + "[00000000]" + GFunction.GetCommStr(15033);
                break;
            case ERecuritType.PublicNormal:
                modelStr = string.Format(GFunction.GetCommStr(15011), string.Empty);
                msg = string.Format(GFunction.GetCommStr(15002), modelStr, "[00000000]");
                break;
            case ERecuritType.PublicRare:
                modelStr = string.Format(GFunction.GetCommStr(15012), string.Empty);
                msg = string.Format(GFunction.GetCommStr(15002), modelStr, "[00000000]") + "[00000000]" + GFunction.GetCommStr(15033);
                break;
            case 0:
            {
                TGachaSave gachaSave = GFunction.GetGachaSave(gachaID);
                TGachaStep step = GFunction.GetGachaStep(gachaID * 100u + gachaSave.Step + 1u);
                modelStr = "[00000000]" + GFunction.GetGachaStr((int)step.StepID);
                // Shows the step price, draw count and step number; Step plus 1 makes the number
                // 1-based.
                msg = string.Format(GFunction.GetCommStr(15009), step.Price, step.GachaNum, gachaSave.Step + 1) + modelStr;
                break;
            }
        }

        // Message 15055 is added when SaleType is above 1, or for a ten-draw with fewer than 10
        // free character slots. For example, a maximum of 100 with 95 characters leaves 5, so the
        // note is added.
        if (gachaMachine.SaleType > 1
            || (recuritType == ERecuritType.TenGacha && GData.PlayerCharacterBagCountMax - GData.PlayerCharacterBag.Count < 10))
        {
            msg = msg + "[00000000]" + GFunction.GetCommStr(15055);
        }
        return msg;
    }
}
