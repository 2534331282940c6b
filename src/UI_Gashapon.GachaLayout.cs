/*
 * Lays out one gacha panel inside UI_Gashapon: the banner, the draw buttons, the step and target
 * entries, the remaining-currency readout and the background frame. A home entry (TGachaHome) goes
 * through SetFrontBtn and SetFrontFrame. A machine page goes through SetGacha, which resets state,
 * allocates StepAy, builds buttons only when there are no steps, then sets the readout and frame;
 * SetStep and SetTarget add entries afterwards. Each element's Y is a base value minus the heights
 * above it (DateAdjust, ContentAdjust, BtnAdjust, RemainAdjust, 150 per step, 200 per target). The
 * frame height adds the same terms to 370, so content and frame grow together.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Gashapon : UISingleton<UI_Gashapon>
{
    public partial class TGacha
    {
        /// <summary>
        /// Both hire rows are hidden first, so an entry that returns early shows none. A positive
        /// GachaMachineID makes the banner a draw button, and only while isValid. Otherwise the
        /// banner opens a web page and URLID goes into its name. Draw buttons are built only for a
        /// valid, non-step entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetFrontBtn(TGachaHome gachaHome, bool isValid, bool isStep, bool isRookie = false)
        {
            this.ShowUpHire(false);
            this.ShowBottomHire(false);
            if (gachaHome.GachaMachineID > 0)
            {
                // The banner object is reused for every entry, so its name and onClick are
                // overwritten on every call.
                this.BannerTexture.gameObject.name = gachaHome.GachaMachineID.ToString();
                if (isValid)
                {
                    UIEventListener.Get(this.BannerTexture.gameObject).onClick = MonoSingleton<UI_Gashapon>.Inst.B_GachaBtn;
                }
                else
                {
                    // Clearing the handler stops a banner that was valid before from staying
                    // clickable after it is reused for an invalid entry.
                    UIEventListener.Get(this.BannerTexture.gameObject).onClick = null;
                }
            }
            else
            {
                this.BannerTexture.gameObject.name = gachaHome.URLID.ToString();
                UIEventListener.Get(this.BannerTexture.gameObject).onClick = MonoSingleton<UI_Gashapon>.Inst.B_WebPage;
            }
            if (!isValid || isStep)
            {
                return;
            }
            TGachaMachine gachaMachine = GFunction.GetGachaMachine(gachaHome.GachaMachineID);
            if (this.OrderList.Count > 0)
            {
                for (int i = 0; i < this.OrderList.Count; i++)
                {
                    this.OrderList[i].OrderObj.SetActive(true);
                    // With two orders, X = -120 + i*240 gives -120 and 120, placed evenly either
                    // side of centre at width 220. A single order is centred at width 300 and gets
                    // an extra info line. Any other count is only activated, not placed.
                    if (this.OrderList.Count == 2)
                    {
                        TransformUtil.SetLocalPositionX(this.OrderList[i].OrderObj.transform, -120f + i * 240f);
                        // Y subtracts the same DateAdjust and ContentAdjust terms that
                        // SetFrontFrame adds to the frame height, so the order sits inside the
                        // taller frame.
                        TransformUtil.SetLocalPositionY(this.OrderList[i].OrderObj.transform, STEP_INIT_Y - (float)DateAdjust(gachaHome.OpenDate, isRookie) - (float)ContentAdjust(gachaHome.ContentID));
                        this.OrderList[i].SetBackWidth(220);
                        this.OrderList[i].SetRemainSpritePosX(-68f);
                    }
                    else if (this.OrderList.Count == 1)
                    {
                        TransformUtil.SetLocalPositionX(this.OrderList[i].OrderObj.transform, 0f);
                        TransformUtil.SetLocalPositionY(this.OrderList[i].OrderObj.transform, STEP_INIT_Y - (float)DateAdjust(gachaHome.OpenDate, isRookie) - (float)ContentAdjust(gachaHome.ContentID));
                        this.OrderList[i].SetBackWidth(300);
                        this.OrderList[i].SetRemainSpritePosX(-108f);
                        this.OrderList[i].AddOrderInfo(GFunction.GetCommStr(15010));
                    }
                }
                return;
            }
            // The free-draw state needs ConsumeType 2 and mHasFreeHire equal to 0, and is never
            // set for GachaID 65535. The same flag is passed to the ten-draw button.
            bool flag = gachaMachine.ConsumeType == 2 && MonoSingleton<UI_Gashapon>.Inst.mHasFreeHire == 0 && gachaMachine.GachaID != 65535;
            this.UpHire[0].SetFreeHire(flag);
            // The _LPL and _LPH suffixes let the one-draw and ten-draw buttons of the same machine
            // carry different names.
            this.UpHire[0].HireObj.name = gachaHome.GachaMachineID.ToString() + "_LPL";
            UIEventListener.Get(this.UpHire[0].HireObj).onClick = MonoSingleton<UI_Gashapon>.Inst.B_OneGacha;
            // Both buttons take the same negative offset, the date and content heights, so they
            // sit on one row.
            this.UpHire[0].SetOneCost(gachaMachine, -DateAdjust(gachaHome.OpenDate, isRookie) - ContentAdjust(gachaHome.ContentID));
            this.UpHire[1].HireObj.name = gachaHome.GachaMachineID.ToString() + "_LPH";
            UIEventListener.Get(this.UpHire[1].HireObj).onClick = MonoSingleton<UI_Gashapon>.Inst.B_TenGacha;
            this.UpHire[1].SetTenCost(gachaMachine, -DateAdjust(gachaHome.OpenDate, isRookie) - ContentAdjust(gachaHome.ContentID), flag);
        }

        /// <summary>
        /// Frame heights are 370 plus the date, content and button terms; FrameSprite is 10 taller
        /// than BackSprite. Example: with DateAdjust 0, a 68-high DescriptLabel (ContentAdjust 120)
        /// and num 0, BackSprite is 490 and FrameSprite is 500.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetFrontFrame(TGachaHome gachaHome, bool isValid, bool isStep, bool isRookie)
        {
            int num = 0;
            // The button term is added only when SetFrontBtn would build buttons, that is, for a
            // valid, non-step entry.
            if (isValid && !isStep)
            {
                num = this.BtnAdjust((uint)gachaHome.GachaMachineID);
            }
            BackSprite.height = 370 + this.DateAdjust(gachaHome.OpenDate, isRookie) + this.ContentAdjust(gachaHome.ContentID) + num;
            this.FrameSprite.height = 370 + this.DateAdjust(gachaHome.OpenDate, isRookie) + this.ContentAdjust(gachaHome.ContentID) + num + 10;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowUpHire(bool isShow)
        {
            this.UpHire[0].HireObj.SetActive(isShow);
            this.UpHire[1].HireObj.SetActive(isShow);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowBottomHire(bool isShow)
        {
            this.BottomHire[0].HireObj.SetActive(isShow);
            this.BottomHire[1].HireObj.SetActive(isShow);
        }

        /// <summary>
        /// Call order matters here. StepAy must be allocated before SetStep fills it, and SetRemain
        /// must run before SetStep, because SetStep reads RemainSprite.spriteName. IsRookie is
        /// cleared, and every DateAdjust on this path passes false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetGacha(TGachaMachine gachaMachine)
        {
            this.IsRookie = false;
            this.GachaObj.transform.localPosition = new Vector3(65f, 445f, 0f);
            this.SetBanner(gachaMachine.BannerName);
            this.SetTitle(gachaMachine.GachaNameID);
            this.SetSchedule(gachaMachine.OpenDate, gachaMachine.CloseDate, false);
            GameObjectUtil.SetGobjActive(this.DescriptLabel.gameObject, false);
            // A new array replaces the old one on each call; its slots stay null until SetStep
            // fills them by index.
            this.StepAy = new UI_Gashapon.TStep[(int)gachaMachine.StepNum];
            this.ShowUpHire(false);
            this.ShowBottomHire(false);
            // Machines with steps get no top or bottom draw buttons here.
            if (gachaMachine.StepNum <= 0)
            {
                this.SetGachaBtn(gachaMachine, -1);
            }
            this.SetRemain(gachaMachine);
            this.GachaObj.SetActive(true);
            this.SetGachaFrame(gachaMachine);
        }

        /// <summary>
        /// Each target is reparented under GachaObj and stacked 200 apart below the steps, button
        /// row and readout. Example: i = 1, StepNum 2 and all adjustments 0 gives Y = -480 - 200 -
        /// 300 = -980.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetTarget(TGachaMachine gachaMachine, UI_Gashapon.TTarget[] targetAy)
        {
            this.TargetAy = targetAy;
            for (int i = 0; i < this.TargetAy.Length; i++)
            {
                this.TargetAy[i].TargetObj.transform.parent = this.GachaObj.transform;
                this.TargetAy[i].TargetObj.transform.localPosition = new Vector3(0f, -480f - (float)(i * 200) - (float)this.DateAdjust(gachaMachine.OpenDate, false) - (float)((int)gachaMachine.StepNum * 150) - (float)this.BtnAdjust(gachaMachine, false) - (float)this.RemainAdjust(), 0f);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStep(GameObject stepObj, int stepIdx, TGachaMachine gachaMachine)
        {
            // The step key is GachaID * 100 + stepIdx + 1, computed as uint. Example: GachaID 12
            // with stepIdx 0 gives 1201.
            TGachaStep gachaStep = GFunction.GetGachaStep(gachaMachine.GachaID * 100u + (uint)((uint)stepIdx + 1u));
            stepObj.name = gachaMachine.GachaID.ToString();
            stepObj.transform.parent = this.GachaObj.transform;
            UIEventListener.Get(stepObj).onClick = MonoSingleton<UI_Gashapon>.Inst.B_Step;
            // Steps start at -410 and each one is 150 lower, the same per-step 150 that SetRemain
            // and SetGachaFrame use.
            stepObj.transform.localPosition = new Vector3(0f, -410f - (float)(stepIdx * 150) - (float)this.DateAdjust(gachaMachine.OpenDate, false), 0f);
            TGachaSave gachaSave = GFunction.GetGachaSave(gachaMachine.GachaID);
            this.StepAy[stepIdx] = new UI_Gashapon.TStep(stepObj);
            // The saved Step is compared with the zero-based stepIdx to mark the current step.
            this.StepAy[stepIdx].SetStep(gachaStep, this.RemainSprite.spriteName, gachaSave.Step == stepIdx);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetGachaBtn(TGachaMachine gachaMachine, int drawTime = -1)
        {
            // With orders, each order stays at the top, and a clone is made at the bottom below
            // all targets in place of the bottom hire pair.
            if (this.OrderList.Count > 0)
            {
                this.TempObj = new GameObject[this.OrderList.Count];
                for (int j = 0; j < this.OrderList.Count; j++)
                {
                    this.OrderList[j].OrderObj.SetActive(true);
                    if (this.OrderList.Count == 2)
                    {
                        TransformUtil.SetLocalPositionX(this.OrderList[j].OrderObj.transform, -120f + j * 240f);
                        this.OrderList[j].SetBackWidth(220);
                        this.OrderList[j].SetRemainSpritePosX(-68f);
                    }
                    else if (this.OrderList.Count == 1)
                    {
                        TransformUtil.SetLocalPositionX(this.OrderList[j].OrderObj.transform, 0f);
                        this.OrderList[j].SetBackWidth(300);
                        this.OrderList[j].SetRemainSpritePosX(-108f);
                        this.OrderList[j].AddOrderInfo(GFunction.GetCommStr(15010));
                    }
                    TransformUtil.SetLocalPositionY(this.OrderList[j].OrderObj.transform, -410f - (float)this.DateAdjust(gachaMachine.OpenDate, false));
                    // The clone gets the original's name, parent and position, and its onClick is
                    // copied from the original's listener.
                    this.TempObj[j] = UnityEngine.Object.Instantiate<GameObject>(this.OrderList[j].OrderObj);
                    this.TempObj[j].name = this.OrderList[j].OrderObj.name;
                    this.TempObj[j].transform.parent = this.OrderList[j].OrderObj.transform.parent;
                    this.TempObj[j].transform.localScale = Vector3.one;
                    this.TempObj[j].transform.localPosition = this.OrderList[j].OrderObj.transform.localPosition;
                    this.TempObj[j].transform.localRotation = Quaternion.identity;
                    UIEventListener.Get(this.TempObj[j]).onClick = UIEventListener.Get(this.OrderList[j].OrderObj).onClick;
                    // The clone sits at -410 minus the date, button and readout heights, 200 per
                    // target, and 10 more. The bottom hire pair below uses the same offset.
                    TransformUtil.SetLocalPositionY(this.TempObj[j].transform, -410f - (float)DateAdjust(gachaMachine.OpenDate, false) - (float)BtnAdjust(gachaMachine, false) - (float)RemainAdjust() - (float)((int)gachaMachine.TargetNum * 200) - 10f);
                }
                return;
            }
            // Unlike SetFrontBtn, this free-draw check has no GachaID 65535 exclusion.
            bool hasFreeHire = gachaMachine.ConsumeType == 2 && MonoSingleton<UI_Gashapon>.Inst.mHasFreeHire == 0;
            this.UpHire[0].SetFreeHire(hasFreeHire);
            this.UpHire[0].HireObj.name = gachaMachine.GachaID.ToString();
            UIEventListener.Get(this.UpHire[0].HireObj).onClick = MonoSingleton<UI_Gashapon>.Inst.B_OneGacha;
            this.UpHire[0].SetOneCost(gachaMachine, -DateAdjust(gachaMachine.OpenDate, false));
            this.UpHire[1].HireObj.name = gachaMachine.GachaID.ToString();
            UIEventListener.Get(this.UpHire[1].HireObj).onClick = MonoSingleton<UI_Gashapon>.Inst.B_TenGacha;
            this.UpHire[1].SetTenCost(gachaMachine, -DateAdjust(gachaMachine.OpenDate, false), hasFreeHire);
            // The bottom pair repeats the top pair's handlers and appears only when targets exist,
            // so a draw is also possible below the target list.
            if (gachaMachine.TargetNum > 0)
            {
                this.BottomHire[0].HireObj.name = gachaMachine.GachaID.ToString();
                UIEventListener.Get(this.BottomHire[0].HireObj).onClick = MonoSingleton<UI_Gashapon>.Inst.B_OneGacha;
                this.BottomHire[0].SetOneCost(gachaMachine, -DateAdjust(gachaMachine.OpenDate, false) - BtnAdjust(gachaMachine, false) - RemainAdjust() - (int)gachaMachine.TargetNum * 200 - 10);
                this.BottomHire[1].HireObj.name = gachaMachine.GachaID.ToString();
                UIEventListener.Get(this.BottomHire[1].HireObj).onClick = MonoSingleton<UI_Gashapon>.Inst.B_TenGacha;
                this.BottomHire[1].SetTenCost(gachaMachine, -DateAdjust(gachaMachine.OpenDate, false) - BtnAdjust(gachaMachine, false) - RemainAdjust() - (int)gachaMachine.TargetNum * 200 - 10, false);
                this.ShowBottomHire(true);
            }
            // On a machine page the banner is not clickable.
            UIEventListener.Get(this.BannerTexture.gameObject).onClick = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetRemain(TGachaMachine gachaMachine)
        {
            // When orders exist, the remaining readout is hidden and skipped, so RemainSprite
            // keeps its earlier sprite name.
            if (this.OrderList.Count > 0)
            {
                this.RemainObj.SetActive(false);
                return;
            }
            string text = string.Empty;
            uint num = 0u;
            TGachaSave gachaSave = GFunction.GetGachaSave(gachaMachine.GachaID);
            // ConsumeType above 10000 with tickets left shows the ticket icon and count. Type 1
            // shows realMoney and type 2 shows FriendPoint. Any other case, including a ticket
            // type with 0 tickets, leaves an empty sprite name and 0.
            if (gachaMachine.ConsumeType > 10000 && gachaSave.Ticket > 0)
            {
                text = gachaMachine.TicketIcon;
                num = gachaSave.Ticket;
            }
            else if (gachaMachine.ConsumeType == 1)
            {
                text = GFunction.GetCommStr(10649);
                num = GData.mRoleData.realMoney;
            }
            else if (gachaMachine.ConsumeType == 2)
            {
                text = GFunction.GetCommStr(10258);
                num = GData.mRoleData.FriendPoint;
            }
            this.RemainSprite.spriteName = text;
            this.RemainLabel.text = num.ToString();
            // The readout is placed below the steps and button row, then moved by REMAIN_GAP.
            TransformUtil.SetLocalPositionY(this.RemainObj.transform, COMP_INIT_Y - (float)DateAdjust(gachaMachine.OpenDate, false) - (float)((int)gachaMachine.StepNum * 150) - (float)BtnAdjust(gachaMachine, false) + REMAIN_GAP);
            this.RemainObj.SetActive(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetGachaFrame(TGachaMachine gachaMachine)
        {
            // This sums the same stack the children use: base 370, date, 150 per step, button row,
            // readout, 200 per target, and a second BtnAdjust whose flag is true when there are no
            // targets. FrameSprite uses the same sum plus 10.
            this.BackSprite.height = 370 + DateAdjust(gachaMachine.OpenDate, false) + gachaMachine.StepNum * 150 + BtnAdjust(gachaMachine, false) + RemainAdjust() + gachaMachine.TargetNum * 200 + BtnAdjust(gachaMachine, gachaMachine.TargetNum <= 0);
            this.FrameSprite.height = 370 + DateAdjust(gachaMachine.OpenDate, false) + gachaMachine.StepNum * 150 + BtnAdjust(gachaMachine, false) + RemainAdjust() + gachaMachine.TargetNum * 200 + BtnAdjust(gachaMachine, gachaMachine.TargetNum <= 0) + 10;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int ContentAdjust(ushort contentID)
        {
            // contentID is not read; only the label height counts, in whole 34-unit lines.
            // Example: height 100 gives 2 lines and 120; height 33 gives 0 lines and 60.
            int num = this.DescriptLabel.height / 34;
            return 60 + 30 * num;
        }
    }
}
