/*
 * Builds the character information screen once its prefab has loaded. It finds child objects by
 * name, stores their components in fields and attaches click and long-click handlers. The work
 * runs in blocks: the Live2D camera and tabs, then the left-side life, info, resistance, skill and
 * preview widgets, then the equipment slots, the intro and story list, the item hint, and last the
 * equip-page caches. Some fields record colours, sprite names and positions from the prefab's
 * starting layout so other code can switch between looks or restore places. The initialised flag
 * is set only as the final step, after every lookup and handler above.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UI_CharacterInfomation : UISingleton<UI_CharacterInfomation>
{
    protected override void OnLoadComplete()
    {
        {
            // AddComponent attaches a new L2DRender on every call, so this method is expected to
            // run once per screen instance; a second run would stack a second renderer on the
            // camera.
            mLive2DCamera = GameObjectUtil.FindChildGameObjectByName(gameObject, "Live2DCamera").GetComponent<Camera>();
            mLive2DRender = mLive2DCamera.gameObject.AddComponent<L2DRender>();
            // Viewport rects are normalised 0 to 1. The Live2D camera copies x, width and height
            // from the 2D UI camera but pins its bottom edge at 0.25. With a UI rect of (0, 0, 1,
            // 1) it gets (0, 0.25, 1, 1).
            mLive2DCamera.rect = new Rect(NGUIUtil.CameraFor2DUI.rect.x, 0.25f, NGUIUtil.CameraFor2DUI.rect.width, NGUIUtil.CameraFor2DUI.rect.height);
            // For an orthographic camera this is half the visible height in world units, so 15
            // units are shown from bottom to top.
            mLive2DCamera.orthographicSize = 7.5f;
            // The touch handler goes on the screen's own object, not on the Live2D camera that got
            // the renderer.
            mTouch = gameObject.AddComponent<L2DTouch>();
            mBackground = GameObjectUtil.FindChildGameObjectByName(gameObject, "BG").GetComponent<UITexture>();
            mLive2DRoot = GameObjectUtil.FindChildGameObjectByName(gameObject, "Live2D").transform;

            // The four tabs are named Tab_1 to Tab_4 but stored at indices 0 to 3. Each tab's
            // caption is its child named "Label".
            mTabAy = new UISprite[4];
            mTabTextAy = new UILabel[4];
            for (int iter_tab = 0; iter_tab < 4; ++iter_tab)
            {
                mTabAy[iter_tab] = GameObjectUtil.FindChildGameObjectByName(gameObject, "Tab_" + (iter_tab + 1)).GetComponent<UISprite>();
                mTabTextAy[iter_tab] = GameObjectUtil.FindChildGameObjectByName(mTabAy[iter_tab].gameObject, "Label").GetComponent<UILabel>();
            }

            // The active and inactive looks are taken from the prefab's first two tabs. Tab 0 must
            // be authored in the active style and tab 1 in the inactive style, or the two looks
            // come out swapped.
            mActiveLabelColor = mTabTextAy[0].color;
            mInactiveLabelColor = mTabTextAy[1].color;
            mActiveTabSpriteName = mTabAy[0].spriteName;
            mInactiveTabSpriteName = mTabAy[1].spriteName;

            // Only the third tab's UIPlaySound component is kept in a field.
            mTab2Sound = mTabAy[2].GetComponent<UIPlaySound>();

            // Index to handler: 0 is file, 1 is skill, 2 is equip, 3 is intro. Assigning onClick
            // replaces any delegate already on the listener; it does not add to it.
            UIEventListener.Get(mTabAy[0].gameObject).onClick = OnClickFileBtn;
            UIEventListener.Get(mTabAy[1].gameObject).onClick = OnClickSkillBtn;
            UIEventListener.Get(mTabAy[2].gameObject).onClick = OnClickEquipBtn;
            UIEventListener.Get(mTabAy[3].gameObject).onClick = OnClickIntroBtn;
        }

        {
            // === Left
            // Life Assitance
            mLifeRoot = GameObjectUtil.FindChildGameObjectByName(gameObject, "UI_ETurn").GetComponent<BoxCollider>();

            // Both arrays hold four slots, filled in one loop from the same life root.
            mLifeText = new UILabel[4];
            mLifeEffect = new GameObject[4];
            for (int iter_life = 0; iter_life < 4; ++iter_life)
            {
                // Concatenating the int gives names "UI_Text00" to "UI_Text03", so the text index
                // matches the name suffix.
                mLifeText[iter_life] = GameObjectUtil.FindChildGameObjectByName(mLifeRoot.gameObject, "UI_Text0" + iter_life).GetComponent<UILabel>();
                // Effects are matched in reverse. Index 0 gets "UI_ETurn04" and index 3 gets
                // "UI_ETurn01", so the effect suffixes run from 4 down to 1 while the texts run 0
                // to 3.
                mLifeEffect[iter_life] = GameObjectUtil.FindChildGameObjectByName(mLifeRoot.gameObject, "UI_ETurn0" + (4 - iter_life));
            }

            // The click listener sits on the life root's object, the same one whose BoxCollider is
            // stored above.
            UIEventListener.Get(mLifeRoot.gameObject).onClick = OnClickCardiograph;

            // Info line
            mInfoRoot = GameObjectUtil.FindChildGameObjectByName(gameObject, "InfoRoot");
            // The lock sprite is looked up under the info root and made clickable on its own.
            mLockIcon = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "LockSprite").GetComponent<UISprite>();
            UIEventListener.Get(mLockIcon.gameObject).onClick = OnClickLockIcon;

            // Every stat below except name and class/weapon has a value label and a matching
            // "AddText" label stored in a Plus field. The lookup names are used as they stand in
            // the prefab.
            mName = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "UI_Name").GetComponent<UILabel>();
            mClassValue = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "UI_Star_Count").GetComponent<UILabel>();
            mClassSprite = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "UI_Star").GetComponent<UISprite>();
            mWeaponValue = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "UI_Wep_Text").GetComponent<UILabel>();
            mWeaponSprite = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "Frame").GetComponent<UISprite>();
            mLvValue = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "UI_Lv_Text").GetComponent<UILabel>();
            mHpValue = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "UI_Hp_Text").GetComponent<UILabel>();
            mHpValuePlus = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "UI_Hp_AddText").GetComponent<UILabel>();
            mStrValue = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "UI_Str_Text").GetComponent<UILabel>();
            mStrValuePlus = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "UI_Str_AddText").GetComponent<UILabel>();
            mDefValue = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "UI_Def_Text").GetComponent<UILabel>();
            mDefValuePlus = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "UI_Def_AddText").GetComponent<UILabel>();
            mHealValue = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "UI_Hit_Text").GetComponent<UILabel>();
            mHealValuePlus = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "UI_Hit_AddText").GetComponent<UILabel>();
            mCritValue = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "UI_Crit_Text").GetComponent<UILabel>();
            mCritValuePlus = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "UI_Crit_AddText").GetComponent<UILabel>();

            // The "Star" looked up here is scoped to the info root. It is a different object from
            // the intro root's "Star" that is looked up further down.
            mStarOriginal = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "Star").GetComponent<UISprite>();
            mStarAy = new UISprite[10];
            for (int iter0 = 0; iter0 < 10; ++iter0)
            {
                // Ten copies of the template are made, so at most ten stars can be shown.
                mStarAy[iter0] = UnityEngine.Object.Instantiate(mStarOriginal.gameObject).GetComponent<UISprite>();
                // Setting transform.parent keeps the world transform. The local scale is then
                // copied back from the template so every copy matches it. Position is not set
                // here.
                mStarAy[iter0].transform.parent = mStarOriginal.transform.parent;
                mStarAy[iter0].transform.localScale = mStarOriginal.transform.localScale;
            }

            // The template is hidden only after the loop. Copies made while it is active start out
            // active.
            GameObjectUtil.SetGobjActive(mStarOriginal.gameObject, false);

            mLimitBreakAy = new UISprite[5];
            for (int iter_limit = 0; iter_limit < 5; ++iter_limit)
            {
                // The "LimitBreak" container is searched again on each pass, then LB_1 to LB_5 are
                // stored at indices 0 to 4.
                mLimitBreakAy[iter_limit] = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "LimitBreak"), "LB_" + (iter_limit + 1)).GetComponent<UISprite>();
            }

            // Ability Info Box
            mPage0SubBtn0 = GameObjectUtil.FindChildGameObjectByName(mInfoRoot, "Btn_ability").GetComponent<UIButton>();
            // The info root's button opens the resistance view. The resistance root's own button,
            // below, is wired to the same handler as the first tab, so the two buttons switch
            // between these views.
            UIEventListener.Get(mPage0SubBtn0.gameObject).onClick = OnClickResistanceBtn;
            // "Btn_ability" is the name of a child under the info, resistance, skill and equip
            // roots. Each lookup is scoped to its own root so it finds the intended button.
            mResistRoot = GameObjectUtil.FindChildGameObjectByName(gameObject, "UI_Tolerance");
            mResistFireValue = GameObjectUtil.FindChildGameObjectByName(mResistRoot, "UI_Tolerance_Fire").GetComponent<UILabel>();
            mResistIceValue = GameObjectUtil.FindChildGameObjectByName(mResistRoot, "UI_Tolerance_Cool").GetComponent<UILabel>();
            mResistControlValue = GameObjectUtil.FindChildGameObjectByName(mResistRoot, "UI_Tolerance_Bind").GetComponent<UILabel>();
            mResistFearValue = GameObjectUtil.FindChildGameObjectByName(mResistRoot, "UI_Tolerance_Fear").GetComponent<UILabel>();
            mResistParalysisValue = GameObjectUtil.FindChildGameObjectByName(mResistRoot, "UI_Tolerance_Electric").GetComponent<UILabel>();
            mResistDisabledValue = GameObjectUtil.FindChildGameObjectByName(mResistRoot, "UI_Tolerance_Sacrifice").GetComponent<UILabel>();
            mPage1SubBtn0 = GameObjectUtil.FindChildGameObjectByName(mResistRoot, "Btn_ability").GetComponent<UIButton>();
            UIEventListener.Get(mPage1SubBtn0.gameObject).onClick = OnClickFileBtn;

            // Skill Info line
            mSkillRoot = GameObjectUtil.FindChildGameObjectByName(gameObject, "Skill");
            // mSkillRoot is already a GameObject, and .gameObject returns it unchanged.
            mSkillScrollView = GameObjectUtil.FindChildGameObjectByName(mSkillRoot.gameObject, "ScrollView").GetComponent<UIScrollView>();
            mSkillNameTemplate = GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "UI_Name").GetComponent<UILabel>();
            mSkillTextTemplate = GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "UI_Text").GetComponent<UILabel>();
            mSkillTypeBtnTemplate = GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "Btn_ability").GetComponent<UIButton>();
            mSkillTypeTemplate = GameObjectUtil.FindChildGameObjectByName(mSkillTypeBtnTemplate.gameObject, "UI_Label").GetComponent<UILabel>();
            mSkillConsumeTextTemplate = GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "UI_Consume").GetComponent<UILabel>();
            mSkillBpTextTemplate = GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "UI_Bp_Text").GetComponent<UILabel>();
            mSkillType2Template = GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "UI_Type2").GetComponent<UILabel>();
            mSkillTypeSpriteTemplate = GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "UI_Type").GetComponent<UISprite>();
            // Every skill box starts at the skill name template's local position.
            mSkillInfoStartPos = mSkillNameTemplate.transform.localPosition;

            // The UI_P1 and UI_P2 children and all skill templates are hidden before the boxes are
            // created below.
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "UI_P1"), false);
            GameObjectUtil.SetGobjActive(GameObjectUtil.FindChildGameObjectByName(mSkillRoot, "UI_P2"), false);
            GameObjectUtil.SetGobjActive(mSkillNameTemplate.gameObject, false);
            GameObjectUtil.SetGobjActive(mSkillTextTemplate.gameObject, false);
            GameObjectUtil.SetGobjActive(mSkillTypeBtnTemplate.gameObject, false);
            GameObjectUtil.SetGobjActive(mSkillBpTextTemplate.gameObject, false);
            GameObjectUtil.SetGobjActive(mSkillConsumeTextTemplate.gameObject, false);
            GameObjectUtil.SetGobjActive(mSkillType2Template.gameObject, false);
            GameObjectUtil.SetGobjActive(mSkillTypeSpriteTemplate.gameObject, false);
            // There are exactly nine skill boxes, and all nine are placed at the same start
            // position. Any offsetting between boxes has to come from other code.
            mSkillInfoBoxAy = new SkillInfo[9];
            for (int skill_info_iter = 0; skill_info_iter < mSkillInfoBoxAy.Length; ++skill_info_iter)
            {
                mSkillInfoBoxAy[skill_info_iter] = CreateNewInfoBox();
                mSkillInfoBoxAy[skill_info_iter].SetPos(mSkillInfoStartPos);
            }

            mSkillPreviewRoot = GameObjectUtil.FindChildGameObjectByName(gameObject, "SkillPreview");
            mSkillPreviewCharStand = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mSkillPreviewRoot, "Stand"), "CharStand").GetComponent<UIPanel>();
            mSkillPreviewTargetStand = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(mSkillPreviewRoot, "Stand"), "TargetStand").GetComponent<UIPanel>();
            // Both original positions must be captured before the next two lines zero them.
            // Swapping the order would store zero as the "original".
            mSkillPreviewCharOriginalPos = mSkillPreviewCharStand.transform.localPosition;
            mSkillPreviewTargetOriginalPos = mSkillPreviewTargetStand.transform.localPosition;
            // Both stands are moved to their panel's local origin, while the saved positions stay
            // available in the fields above.
            mSkillPreviewCharStand.transform.localPosition = Vector3.zero;
            mSkillPreviewTargetStand.transform.localPosition = Vector3.zero;
        }

        {
            mEquipRoot = GameObjectUtil.FindChildGameObjectByName(gameObject, "Root_Equip");
            // In the equip root, "Btn_ability" is the one-key equip button, "All_Off" unequips all
            // and "BestEq" is the quick button.
            mEquipOneKeyOnBtn = GameObjectUtil.FindChildGameObjectByName(mEquipRoot, "Btn_ability").GetComponent<UIButton>();
            mEquipOneKeyOffBtn = GameObjectUtil.FindChildGameObjectByName(mEquipRoot, "All_Off").GetComponent<UIButton>();
            mEquipQuickBtn = GameObjectUtil.FindChildGameObjectByName(mEquipRoot, "BestEq").GetComponent<UIButton>();

            // Each of the six slots below has the same layout: a BoxCollider button with children
            // "Frame", "UI_Icon" and "UI_Class". The children are searched under that slot's
            // button, so the same names don't collide.
            mEquipWeaponBtn = GameObjectUtil.FindChildGameObjectByName(mEquipRoot, "Btn_Weapon").GetComponent<BoxCollider>();
            mEquipWeaponBtnFrame = GameObjectUtil.FindChildGameObjectByName(mEquipWeaponBtn.gameObject, "Frame").GetComponent<UISprite>();
            mEquipWeaponIcon = GameObjectUtil.FindChildGameObjectByName(mEquipWeaponBtn.gameObject, "UI_Icon").GetComponent<UITexture>();
            mEquipWeaponClass = GameObjectUtil.FindChildGameObjectByName(mEquipWeaponBtn.gameObject, "UI_Class").GetComponent<UISprite>();

            mEquipHeadBtn = GameObjectUtil.FindChildGameObjectByName(mEquipRoot, "Btn_Head").GetComponent<BoxCollider>();
            mEquipHeadBtnFrame = GameObjectUtil.FindChildGameObjectByName(mEquipHeadBtn.gameObject, "Frame").GetComponent<UISprite>();
            mEquipHeadIcon = GameObjectUtil.FindChildGameObjectByName(mEquipHeadBtn.gameObject, "UI_Icon").GetComponent<UITexture>();
            mEquipHeadClass = GameObjectUtil.FindChildGameObjectByName(mEquipHeadBtn.gameObject, "UI_Class").GetComponent<UISprite>();

            mEquipBodyBtn = GameObjectUtil.FindChildGameObjectByName(mEquipRoot, "Btn_Body").GetComponent<BoxCollider>();
            mEquipBodyBtnFrame = GameObjectUtil.FindChildGameObjectByName(mEquipBodyBtn.gameObject, "Frame").GetComponent<UISprite>();
            mEquipBodyIcon = GameObjectUtil.FindChildGameObjectByName(mEquipBodyBtn.gameObject, "UI_Icon").GetComponent<UITexture>();
            mEquipBodyClass = GameObjectUtil.FindChildGameObjectByName(mEquipBodyBtn.gameObject, "UI_Class").GetComponent<UISprite>();

            mEquipPantsBtn = GameObjectUtil.FindChildGameObjectByName(mEquipRoot, "Btn_Pants").GetComponent<BoxCollider>();
            mEquipPantsBtnFrame = GameObjectUtil.FindChildGameObjectByName(mEquipPantsBtn.gameObject, "Frame").GetComponent<UISprite>();
            mEquipPantsIcon = GameObjectUtil.FindChildGameObjectByName(mEquipPantsBtn.gameObject, "UI_Icon").GetComponent<UITexture>();
            mEquipPantsClass = GameObjectUtil.FindChildGameObjectByName(mEquipPantsBtn.gameObject, "UI_Class").GetComponent<UISprite>();

            mEquipHandBtn = GameObjectUtil.FindChildGameObjectByName(mEquipRoot, "Btn_Hand").GetComponent<BoxCollider>();
            mEquipHandBtnFrame = GameObjectUtil.FindChildGameObjectByName(mEquipHandBtn.gameObject, "Frame").GetComponent<UISprite>();
            mEquipHandIcon = GameObjectUtil.FindChildGameObjectByName(mEquipHandBtn.gameObject, "UI_Icon").GetComponent<UITexture>();
            mEquipHandClass = GameObjectUtil.FindChildGameObjectByName(mEquipHandBtn.gameObject, "UI_Class").GetComponent<UISprite>();

            mEquipAccBtn = GameObjectUtil.FindChildGameObjectByName(mEquipRoot, "Btn_acc").GetComponent<BoxCollider>();
            mEquipAccBtnFrame = GameObjectUtil.FindChildGameObjectByName(mEquipAccBtn.gameObject, "Frame").GetComponent<UISprite>();
            mEquipAccIcon = GameObjectUtil.FindChildGameObjectByName(mEquipAccBtn.gameObject, "UI_Icon").GetComponent<UITexture>();
            mEquipAccClass = GameObjectUtil.FindChildGameObjectByName(mEquipAccBtn.gameObject, "UI_Class").GetComponent<UISprite>();

            // Every slot's button gets both a short-click and a long-click handler on the same
            // GameObject, one pair per slot.
            UIEventListener.Get(mEquipWeaponBtn.gameObject).onClick = OnClickWeaponBtn;
            G_EventLongClick.Get(mEquipWeaponBtn.gameObject).onLongClick = OnLongClickWeaponBtn;
            UIEventListener.Get(mEquipHeadBtn.gameObject).onClick = OnClickHeadBtn;
            G_EventLongClick.Get(mEquipHeadBtn.gameObject).onLongClick = OnLongClickHeadBtn;
            UIEventListener.Get(mEquipBodyBtn.gameObject).onClick = OnClickBodyBtn;
            G_EventLongClick.Get(mEquipBodyBtn.gameObject).onLongClick = OnLongClickBodyBtn;
            UIEventListener.Get(mEquipPantsBtn.gameObject).onClick = OnClickPantsBtn;
            G_EventLongClick.Get(mEquipPantsBtn.gameObject).onLongClick = OnLongClickPantsBtn;
            UIEventListener.Get(mEquipHandBtn.gameObject).onClick = OnClickHandBtn;
            G_EventLongClick.Get(mEquipHandBtn.gameObject).onLongClick = OnLongClickHandBtn;
            UIEventListener.Get(mEquipAccBtn.gameObject).onClick = OnClickAccBtn;
            G_EventLongClick.Get(mEquipAccBtn.gameObject).onLongClick = OnLongClickAccBtn;

            // These three bulk actions only get short-click handlers.
            UIEventListener.Get(mEquipOneKeyOnBtn.gameObject).onClick = OnClickOneKeyEquip;
            UIEventListener.Get(mEquipOneKeyOffBtn.gameObject).onClick = OnClickOneKeyUnEquip;
            UIEventListener.Get(mEquipQuickBtn.gameObject).onClick = OnClickQuickBtn;
        }

        {
            // Character Intro
            mIntroRoot = GameObjectUtil.FindChildGameObjectByName(gameObject, "TextRoot");
            // As with the skill root, mIntroRoot.gameObject is the root itself.
            mIntroScrollView = GameObjectUtil.FindChildGameObjectByName(mIntroRoot.gameObject, "ScrollView").GetComponent<UIScrollView>();
            mIntroText = GameObjectUtil.FindChildGameObjectByName(mIntroRoot, "UI_Text").GetComponent<UILabel>();
            mIntroDesigner = GameObjectUtil.FindChildGameObjectByName(mIntroRoot, "UI_title").GetComponent<UILabel>();
            mIntroCV = GameObjectUtil.FindChildGameObjectByName(mIntroRoot, "UI_sc").GetComponent<UILabel>();
            // The intro's split line is its own "Star" child and is separate from the star
            // template in the info root.
            mIntroSplitLine = GameObjectUtil.FindChildGameObjectByName(mIntroRoot, "Star").GetComponent<UISprite>();

            // === Right
            // Story Selection
            mStoryRoot = GameObjectUtil.FindChildGameObjectByName(gameObject, "StoryRoot");
            mStoryScrollView = GameObjectUtil.FindChildGameObjectByName(mStoryRoot.gameObject, "ScrollView").GetComponent<UIScrollView>();
            // The story list has a fixed capacity of six buttons, named Btn_1 to Btn_6 under the
            // scroll view and stored at indices 0 to 5.
            mStoryBtnAy = new BoxCollider[6];
            mStoryBtnSpriteAy = new UISprite[6];
            mStoryBtnLabelAy = new UILabel[6];
            mStoryBtnArrowAy = new BoxCollider[6];
            for (int iter_story_btn = 0; iter_story_btn < 6; ++iter_story_btn)
            {
                mStoryBtnAy[iter_story_btn] = GameObjectUtil.FindChildGameObjectByName(mStoryScrollView.gameObject, "Btn_" + (iter_story_btn + 1)).GetComponent<BoxCollider>();
                mStoryBtnSpriteAy[iter_story_btn] = GameObjectUtil.FindChildGameObjectByName(mStoryBtnAy[iter_story_btn].gameObject, "ColorSprite").GetComponent<UISprite>();
                mStoryBtnLabelAy[iter_story_btn] = GameObjectUtil.FindChildGameObjectByName(mStoryBtnAy[iter_story_btn].gameObject, "UI_Label").GetComponent<UILabel>();
                mStoryBtnArrowAy[iter_story_btn] = GameObjectUtil.FindChildGameObjectByName(mStoryBtnAy[iter_story_btn].gameObject, "UI_Arrow").GetComponent<BoxCollider>();
                // Only the arrow child of each story button gets a click handler. The button's own
                // collider has none assigned here.
                UIEventListener.Get(mStoryBtnArrowAy[iter_story_btn].gameObject).onClick = OnClickArrowBtn;
            }

            // As with the tabs, button 0 must be authored in the active colours and button 1 in
            // the inactive ones.
            mActiveSpriteColor = mStoryBtnSpriteAy[0].color;
            mInactiveSpriteColor = mStoryBtnSpriteAy[1].color;
            mActiveStoryLabelColor = mStoryBtnLabelAy[0].color;
            mInactiveStoryLabelColor = mStoryBtnLabelAy[1].color;

            // The left page arrow is looked up as "Btn_Left" across the whole screen, not under a
            // named root; this depends on that child name being found before any other object with
            // the same name.
            mLeftBtn = GameObjectUtil.FindChildGameObjectByName(gameObject, "Btn_Left").GetComponent<BoxCollider>();
            // The right arrow is also searched across the whole screen rather than under a named
            // root.
            mRightBtn = GameObjectUtil.FindChildGameObjectByName(gameObject, "Btn_Right").GetComponent<BoxCollider>();
            UIEventListener.Get(mLeftBtn.gameObject).onClick = OnClickLeftBtn;
            UIEventListener.Get(mRightBtn.gameObject).onClick = OnClickRightBtn;
        }

        {
            // Item Hint
            mItemHintRootObject = GameObjectUtil.FindChildGameObjectByName(gameObject, "HintRoot");
            // Clicking either hint background, "BGf" or "BGm", closes the hint through the same
            // handler.
            UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mItemHintRootObject, "BGf")).onClick = OnClickCloseHint;
            UIEventListener.Get(GameObjectUtil.FindChildGameObjectByName(mItemHintRootObject, "BGm")).onClick = OnClickCloseHint;
            // The hint root is hidden after its handlers are attached, so the hint starts closed.
            GameObjectUtil.SetGobjActive(mItemHintRootObject, false);
        }

        {
            // In Equip Page
            mAvgList = new List<ushort>();
            mPlayerWeaponBagCache = new List<TWeaponData>();
            mPlayerEquipmentBagCache = new List<TArmorData>();
        }

        // The flag is set last, after every field above has been assigned.
        mInitailized = true;
    }
}
