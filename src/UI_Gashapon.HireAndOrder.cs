/*
 * Configures the widgets of a gacha (gashapon) hire screen. Each wrapper is built from one
 * GameObject and caches child widgets found by fixed names, so the prefab must provide those
 * children. Later calls only retarget sprites, labels, sizes and positions on the cached widgets.
 * TGacha's helpers return fixed layout offsets chosen from machine and date state. THire places
 * its buttons at a base Y plus a caller-supplied offset. THire, TOrder, TTarget and TStep are
 * structs that hold only references, so a copy of one still drives the same scene objects.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

public partial class UI_Gashapon : UISingleton<UI_Gashapon>
{
    public partial class TGacha
    {
        /// <summary>
        /// The offset is 40 when the date has a positive Year, or when the rookie flag is set, and
        /// 0 otherwise. For example, Year 0 with isRookie false gives 0, while Year 0 with isRookie
        /// true gives 40.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int DateAdjust(TDate gachaDate, bool isRookie)
        {
            if (gachaDate.Year > 0 || isRookie)
            {
                return 40;
            }
            return 0;
        }
        
        /// <summary>
        /// The 85 offset applies only when OrderList holds no entries, so the space is reserved
        /// only when there is nothing to show there.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int RemainAdjust() { return (OrderList.Count > 0) ? 0 : 85; }
        
        /// <summary>
        /// The result is 115 only when all three hold: ConsumeType is positive, StepNum is 0 or
        /// below, and this is not the friend frame. For example, ConsumeType 1 with StepNum 0 gives
        /// 115, but the same machine with StepNum 2 gives 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int BtnAdjust(TGachaMachine gachaMachine, bool isFriendFrame = false)
        {
            if (gachaMachine.ConsumeType <= 0 || gachaMachine.StepNum > 0 || isFriendFrame)
            {
                return 0;
            }
            return 115;
        }
        
        /// <summary>
        /// This overload looks only at the consume type, giving 115 for any positive value. It
        /// ignores steps and the friend frame.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int BtnAdjust(uint consumeType) { return ((consumeType > 0U) ? 115 : 0); }
    }
    
    /// <summary>
    /// Drives one hire button, which can be single, ten-draw or free. It caches the button's label,
    /// icons, back sprite and collider.
    /// </summary>
    public struct THire
    {
        /// <summary>
        /// The base Y that both cost setters offset from. For example, an adjustY of 115 places the
        /// button at -295.
        /// </summary>
        private const float INIT_Y = -410f;
        
        private UILabel CostLabel;
        
        private UISprite HireSprite;
        
        private UISprite CostSprite;
        
        private UISprite BtnSprite;
        
        private UIButton HireBtn;
        
        private BoxCollider Collider;
        
        private GameObject BackObj;
        
        private GameObject SpecialObj;
        
        public GameObject HireObj;
        
        /// <summary>
        /// The code uses the lookup results directly, so every named child except the null-checked
        /// SpecialObj must exist and carry the expected component.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public THire(GameObject hireObj)
        {
            HireObj = hireObj;
            CostLabel = GameObjectUtil.FindChildGameObjectByName(hireObj, "Label-Stone").GetComponent<UILabel>();
            HireSprite = GameObjectUtil.FindChildGameObjectByName(hireObj, "Sprite-2inSeed").GetComponent<UISprite>();
            CostSprite = GameObjectUtil.FindChildGameObjectByName(hireObj, "Sprite-Stone").GetComponent<UISprite>();
            BtnSprite = GameObjectUtil.FindChildGameObjectByName(hireObj, "Sprite-atk").GetComponent<UISprite>();
            HireBtn = hireObj.GetComponent<UIButton>();
            Collider = hireObj.GetComponent<BoxCollider>();
            BackObj = GameObjectUtil.FindChildGameObjectByName(hireObj, "Sprite(Back)");
            SpecialObj = GameObjectUtil.FindChildGameObjectByName(hireObj, "Sprite-H");
        }
        
        /// <summary>
        /// The free layout centres the button at X 0, widens it to 400 and hides the cost widgets.
        /// The paid layout moves it to X -128, narrows it to 215 and shows the cost. The icon is
        /// swapped and repositioned to match each width.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetFreeHire(bool hasFree)
        {
            if (hasFree)
            {
                TransformUtil.SetLocalPositionX(HireObj.transform, 0f);
                SetBackSprite("HireFree_Btn_00", 400);
                ShowCostInfo(false);
                SetHireSprite("HireFree_Icon_H00", 270, 0f, 0f);
            }
            else
            {
                TransformUtil.SetLocalPositionX(HireObj.transform, -128f);
                SetBackSprite("HireDet_Btn_00", 215);
                ShowCostInfo(true);
                SetHireSprite("HireFree_Icon_2inSeed00", 128, 20f, 16f);
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetBackSprite(string spriteName, int widgetWidth)
        {
            // The collider is resized with the sprite so the clickable area matches the visible
            // button. The height is fixed at 80.
            Collider.size = new UnityEngine.Vector3(widgetWidth, 80f, 0f);
            BtnSprite.width = widgetWidth;
            // In NGUI, UIButton sets its sprite back to normalSprite after hover or press, so both
            // names must change together or the old image would return.
            HireBtn.normalSprite = spriteName;
            BtnSprite.spriteName = spriteName;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowCostInfo(bool isShow = true)
        {
            // The back object is toggled together with the cost label and currency icon, so the
            // cost frame never shows empty.
            GameObjectUtil.SetGobjActive(CostLabel.gameObject, isShow);
            GameObjectUtil.SetGobjActive(CostSprite.gameObject, isShow);
            GameObjectUtil.SetGobjActive(BackObj, isShow);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetHireSprite(string spriteName, int widgetWidth, float posX, float posY)
        {
            // The icon's size and position are set on every call, so switching between the free
            // and paid layouts fully overwrites the previous one.
            HireSprite.width = widgetWidth;
            HireSprite.spriteName = spriteName;
            TransformUtil.SetLocalPositionX(HireSprite.transform, posX);
            TransformUtil.SetLocalPositionY(HireSprite.transform, posY);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetOneCost(TGachaMachine gachaMachine, int adjustY)
        {
            // A GachaID of 0 or below means there is no machine. The button is hidden and nothing
            // else is updated.
            if (gachaMachine.GachaID <= 0)
            {
                HireObj.SetActive(false);
                return;
            }
            // Only SpecialObj is null-checked, so a button without that child still works.
            if (SpecialObj != null)
            {
                SpecialObj.SetActive(false);
            }
            // The single draw always shows OneGachaPrice; no step or rookie pricing applies here.
            CostLabel.text = gachaMachine.OneGachaPrice.ToString();
            CostSprite.spriteName = GetConsumeSpriteName(gachaMachine.ConsumeType, gachaMachine.TicketIcon);
            // Y is recomputed from INIT_Y on every call, so repeated calls do not accumulate
            // offsets.
            TransformUtil.SetLocalPositionY(HireObj.transform, INIT_Y + adjustY);
            HireObj.SetActive(true);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetTenCost(TGachaMachine gachaMachine, int adjustY, bool hasfree = false)
        {
            // The ten-draw button is also hidden while a free draw is offered.
            if (gachaMachine.GachaID <= 0 || hasfree)
            {
                HireObj.SetActive(false);
                return;
            }
            // The saved step selects which TenTimesPrice entry, if any, applies.
            TGachaSave gachaSave = GFunction.GetGachaSave(gachaMachine.GachaID);
            ushort price = gachaMachine.TenGachaPrice;
            bool isSpecial;
            // A step counts as special when it is within 0 to 2 and its TenTimesPrice entry is
            // positive. For example, Step 1 with TenTimesPrice {0, 2500, 0} is special, but Step 0
            // with the same prices is not.
            if (gachaSave.Step >= 0 && gachaSave.Step < 3 && gachaMachine.TenTimesPrice[gachaSave.Step] > 0)
            {
                isSpecial = true;
            }
            else
            {
                // When there is no special step price, the button is still special if the
                // machine's consume type is 1 and rookie hires remain.
                isSpecial = gachaMachine.ConsumeType == 1 && MonoSingleton<UI_Gashapon>.Inst.mRookieHireTimes > 0;
            }
            if (isSpecial)
            {
                if (SpecialObj != null)
                {
                    SpecialObj.SetActive(true);
                }
                BtnSprite.spriteName = "HireDet_Btn_M00";
                HireSprite.spriteName = "HireDet_Icon_T2";
                // Remaining rookie hires take precedence over the step price, even when the
                // special look came from the step. The price is read from mRookiePrice at index
                // times minus 1, so 2 remaining hires use mRookiePrice[1].
                if (MonoSingleton<UI_Gashapon>.Inst.mRookieHireTimes > 0)
                {
                    price = MonoSingleton<UI_Gashapon>.Inst.mRookiePrice[MonoSingleton<UI_Gashapon>.Inst.mRookieHireTimes - 1];
                }
                else if (GFunction.ChkIdxInAyRange<ushort>(gachaSave.Step, gachaMachine.TenTimesPrice))
                {
                    // The step price is used only after ChkIdxInAyRange confirms Step is a valid
                    // index. Otherwise the price stays TenGachaPrice.
                    price = gachaMachine.TenTimesPrice[gachaSave.Step];
                }
            }
            else
            {
                if (SpecialObj != null)
                {
                    SpecialObj.SetActive(false);
                }
                // A non-special button keeps TenGachaPrice and the plain button and icon sprites.
                BtnSprite.spriteName = "HireDet_Btn_00";
                HireSprite.spriteName = "HireDet_Icon_Stone";
            }
            CostLabel.text = price.ToString();
            // The currency icon follows the same rule as the single draw, so both buttons show the
            // same currency.
            CostSprite.spriteName = GetConsumeSpriteName(gachaMachine.ConsumeType, gachaMachine.TicketIcon);
            TransformUtil.SetLocalPositionY(HireObj.transform, INIT_Y + adjustY);
            HireObj.SetActive(true);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string GetConsumeSpriteName(ushort consumeType, string spriteName)
        {
            // Consume types 1 and 2 map to fixed sprites. Any other type shows the machine's own
            // TicketIcon name.
            switch (consumeType)
            {
                case 1:
                    return "ChestUI_01";
                case 2:
                    return "ChestUI_03";
                default:
                    return spriteName;
            }
        }
    }
    
    /// <summary>
    /// Drives the order row: a usage text, a remaining count with its icon, and a resizable back
    /// sprite with its collider.
    /// </summary>
    public struct TOrder
    {
        private const float INIT_Y = -410f;
        
        private UILabel UseLabel;
        
        private UILabel RemainLabel;
        
        private UISprite RemainSprite;
        
        private UISprite BackSprite;
        
        private BoxCollider Collider;
        
        public GameObject OrderObj;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TOrder(GameObject orderObj)
        {
            OrderObj = orderObj;
            UseLabel = GameObjectUtil.FindChildGameObjectByName(orderObj, "Label-Use Info").GetComponent<UILabel>();
            RemainLabel = GameObjectUtil.FindChildGameObjectByName(orderObj, "Label-Remain").GetComponent<UILabel>();
            // The same child name as the machine's remain row (TGacha).
            RemainSprite = GameObjectUtil.FindChildGameObjectByName(orderObj, "Sprite-Remain").GetComponent<UISprite>();
            BackSprite = GameObjectUtil.FindChildGameObjectByName(orderObj, "Sprite-Remain_Back").GetComponent<UISprite>();
            // OrderObj was assigned from orderObj just above, so this reads the same object's
            // collider.
            Collider = OrderObj.GetComponent<BoxCollider>();
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetOrder(string orderInfo, string spriteName, string remainNum)
        {
            UseLabel.text = orderInfo;
            RemainLabel.text = remainNum;
            RemainSprite.spriteName = spriteName;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetRemainSpritePosX(float posX){ TransformUtil.SetLocalPositionX(RemainSprite.gameObject.transform, posX); }
        
        /// <summary>
        /// The collider and back sprite get the same width so the clickable area tracks the visible
        /// back.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetBackWidth(int widgetWidth){ Collider.size = new UnityEngine.Vector3(widgetWidth, 80f, 0f); BackSprite.width = widgetWidth; }
        
        /// <summary>
        /// Each call prepends to the current text, so prefixes stack. For example, "A" then "B" on
        /// "x" gives "BAx".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddOrderInfo(string extraInfo){ UseLabel.text = extraInfo + UseLabel.text; }
    }
    
    /// <summary>
    /// Shows one character card's portrait, profession, rarity, name, base stats and skill name.
    /// </summary>
    public struct TTarget
    {
        private UILabel NameLabel;
        
        private UILabel HpLabel;
        
        private UILabel AtkLabel;
        
        private UILabel HealLabel;
        
        private UILabel DefLabel;
        
        private UILabel SkillLabel;
        
        private UISprite RaritySprite;
        
        private UISprite ProfessionSprite;
        
        private UITexture HeadTexture;
        
        public GameObject TargetObj;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TTarget(GameObject targetObj)
        {
            TargetObj = targetObj;
            NameLabel = GameObjectUtil.FindChildGameObjectByName(targetObj, "Label-Name_Chaname").GetComponent<UILabel>();
            HpLabel = GameObjectUtil.FindChildGameObjectByName(targetObj, "Label-HP").GetComponent<UILabel>();
            AtkLabel = GameObjectUtil.FindChildGameObjectByName(targetObj, "Label-atk").GetComponent<UILabel>();
            HealLabel = GameObjectUtil.FindChildGameObjectByName(targetObj, "Label-Heal").GetComponent<UILabel>();
            DefLabel = GameObjectUtil.FindChildGameObjectByName(targetObj, "Label-HPname").GetComponent<UILabel>();
            SkillLabel = GameObjectUtil.FindChildGameObjectByName(targetObj, "Label-Skill").GetComponent<UILabel>();
            RaritySprite = GameObjectUtil.FindChildGameObjectByName(targetObj, "Sprite-Rarity").GetComponent<UISprite>();
            ProfessionSprite = GameObjectUtil.FindChildGameObjectByName(targetObj, "Sprite-type_2").GetComponent<UISprite>();
            HeadTexture = GameObjectUtil.FindChildGameObjectByName(targetObj, "Texture-Head").GetComponent<UITexture>();
        }
        
        /// <summary>
        /// Everything shown is derived from cardID alone through GFunction and GTextureSys lookups.
        /// The stats are the base numbers from the battle data.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetTarget(ushort cardID)
        {
            GTextureSys.SetCharHeadTexEX(HeadTexture, cardID);
            ProfessionSprite.spriteName = GFunction.GetCharacterProfessionPic(cardID);
            RaritySprite.spriteName = GFunction.GetCharacterRarityPic(cardID);
            NameLabel.text = GFunction.GetCharName(cardID, true);
            TBattleCharData charData = GFunction.GetBattleCharData(cardID);
            HpLabel.text = charData.hp.baseNum.ToString();
            AtkLabel.text = charData.atk.baseNum.ToString();
            DefLabel.text = charData.def.baseNum.ToString();
            HealLabel.text = charData.heal.baseNum.ToString();
            SkillLabel.text = GFunction.GetSkillIntroNameStr((ushort)charData.spSkillID.skillID);
            // The panel is activated only after every field is filled, so it never shows stale
            // values from an earlier card.
            TargetObj.SetActive(true);
        }
    }
    
    public partial struct TStep
    {
        private UISprite TextSprite;
        
        private UISprite CurrencySprite;
        
        private UISprite TitleSprite;
        
        private UILabel CurrencyLabel;
        
        private UILabel HireTimesLabel;
        
        private UILabel ContentLabel;
        
        private UIButton StepBtn;
        
        public GameObject StepObj;
        
        /// <summary>
        /// Caches the row's child widgets and its button. SetStep updates only the currency icon,
        /// price, draw count and button state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TStep(GameObject stepObj)
        {
            StepObj = stepObj;
            TextSprite = GameObjectUtil.FindChildGameObjectByName(stepObj, "Sprite-Text").GetComponent<UISprite>();
            CurrencySprite = GameObjectUtil.FindChildGameObjectByName(stepObj, "Sprite-Stone").GetComponent<UISprite>();
            TitleSprite = GameObjectUtil.FindChildGameObjectByName(stepObj, "Sprite-Title").GetComponent<UISprite>();
            CurrencyLabel = GameObjectUtil.FindChildGameObjectByName(stepObj, "Label-Stone").GetComponent<UILabel>();
            HireTimesLabel = GameObjectUtil.FindChildGameObjectByName(stepObj, "Label-Times").GetComponent<UILabel>();
            ContentLabel = GameObjectUtil.FindChildGameObjectByName(stepObj, "Label-Content").GetComponent<UILabel>();
            StepBtn = stepObj.GetComponent<UIButton>();
        }
        
        /// <summary>
        /// Shows one step row: its draw count and price in the machine's currency. Only the current
        /// step can be pressed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetStep(TGachaStep gachaStep, string currencySpriteName, bool isCurrent)
        {
            CurrencySprite.spriteName = currencySpriteName;
            CurrencyLabel.text = gachaStep.Price.ToString();
            HireTimesLabel.text = gachaStep.GachaNum.ToString();
            StepBtn.isEnabled = isCurrent;
            StepObj.SetActive(true);
        }
    }
    
    /// <summary>
    /// One machine button of the left list.
    /// </summary>
    public class TBtn
    {
        private UILabel BtnLabel;
        
        private UISprite BtnSprite;
        
        private UIButton Btn;
        
        public GameObject BtnObj;
        
        /// <summary>
        /// Expects children named "Label" and "Sprite" plus a UIButton on the root object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TBtn(GameObject btnObj)
        {
            BtnObj = btnObj;
            BtnLabel = GameObjectUtil.FindChildGameObjectByName(btnObj, "Label").GetComponent<UILabel>();
            BtnSprite = GameObjectUtil.FindChildGameObjectByName(btnObj, "Sprite").GetComponent<UISprite>();
            Btn = btnObj.GetComponent<UIButton>();
        }
        
        public void SetLabel(string labelStr) { BtnLabel.text = labelStr; }
        
        /// <summary>
        /// Sets normalSprite together with the sprite, so the button does not revert to its old
        /// image after hover or press.
        /// </summary>
        public void SetSprite(string spriteName) { BtnSprite.spriteName = spriteName; Btn.normalSprite = spriteName; }
        
        /// <summary>
        /// In Unity, assigning transform.parent keeps the world transform. Local scale and rotation
        /// are reset afterwards so the button is not distorted by the new parent.
        /// </summary>
        public void SetParent(Transform parent)
        {
            BtnObj.transform.parent = parent;
            BtnObj.transform.localScale = Vector3.one;
            BtnObj.transform.localRotation = Quaternion.identity;
        }
        
        /// <summary>
        /// Placing a button also shows it, since clones of the hidden template start hidden.
        /// </summary>
        public void SetPosition(Vector3 localPos)
        {
            BtnObj.transform.localPosition = localPos;
            BtnObj.SetActive(true);
        }
        
        /// <summary>
        /// A disabled UIButton ignores presses.
        /// </summary>
        public void EnableBtn(bool isEnable) { Btn.isEnabled = isEnable; }
    }
    
    /// <summary>
    /// One tile of the draw result: a recruited character or a bonus item.
    /// </summary>
    public class TResult
    {
        /// <summary>
        /// With INIT_X -280, a GAP of 140 and five tiles per row, a full row spans X -280 to 280,
        /// centred on 0.
        /// </summary>
        private const float INIT_X = -280f;
        
        /// <summary>
        /// The first row sits at Y 120, and each later row is 140 lower.
        /// </summary>
        private const float INIT_Y = 120f;
        
        private const float GAP = 140f;
        
        private const int ROW_COUNT = 5;
        
        public GameObject ResultObj;
        
        /// <summary>
        /// This field is set only by the character overload of SetResult.
        /// </summary>
        public TCharacterData CharacterData;
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TResult(GameObject resultObj)
        {
            ResultObj = resultObj;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetResult(int resultIdx, TCharacterData characterData)
        {
            CharacterData = characterData;
            // The tile is filled as a character reward for the card's CardID, and the card data is
            // kept in CharacterData.
            GFunction.SetReward(ResultObj, (byte)ECommItmKind.Character, characterData.CardID, 1, 1, true);
            SetPosition(resultIdx);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetResult(int resultIdx, TCommItemData commItemData)
        {
            // Item tiles are filled straight from the item data and do not touch CharacterData.
            GFunction.SetReward(ResultObj, commItemData, true);
            SetPosition(resultIdx);
        }
        
        /// <summary>
        /// Tiles fill rows of five from the top left, e.g. index 7 is the third tile of the second
        /// row.
        /// </summary>
        private void SetPosition(int resultIdx)
        {
            // Scale is reset before placing the tile, so it shows at its authored size under the
            // result panel.
            ResultObj.transform.localScale = Vector3.one;
            // Index 7 gives X = -280 + (7 % 5) × 140 = 0 and Y = 120 - (7 / 5) × 140 = -20, using
            // integer division.
            ResultObj.transform.localPosition = new Vector3(INIT_X + resultIdx % ROW_COUNT * GAP, INIT_Y - resultIdx / ROW_COUNT * GAP, 0f);
            ResultObj.SetActive(true);
        }
    }
}
