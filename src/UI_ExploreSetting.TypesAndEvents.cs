/*
 * Prepares the exploration setup screen when shown, wraps the card, team and item widgets in small
 * value types, and routes the screen's UI callbacks. On show it clears the stage-entry flag and
 * rebuilds the UI and team. For novice players it then runs up to three tutorial checks in order,
 * stopping at the first that returns true. TMember, TTeam and TItem look up their child widgets by
 * name once, at construction, so they depend on the prefab's child names. The remaining handlers
 * loop the scrolling skill texts, forward drag-end, and open or close the battle setting,
 * character info, item setting and bag.
 */
using UnityEngine; 
using System.Collections.Generic;//List<T>

public partial class UI_ExploreSetting : UISingleton<UI_ExploreSetting> {

    //------------------------------------------------------------------------------------------------
    protected override void OnShow(bool isShow)
    {
        // A single-case switch on a constant lets each break act as an early return from the
        // method.
        switch( 1 )
        {
        case 1:
            if( !isShow )
                break;

            // The flag is cleared on every show, before the UI and team are rebuilt.
            mIsEnterStage = false;
            SetUI();
            SetTeam();

            if( !GData.mIsNovice )
                break;

            // Step 509 is checked first, then 516; step 605 is checked only when both of those
            // return false.
            if( UI_NoviceTeaching.CheckNovice(205, 509) )
                break;
            if( UI_NoviceTeaching.CheckNovice(205, 516) )
                break;

            UI_NoviceTeaching.CheckNovice(206, 605);
            break;
        }        
    }
    
    
    //------------------------------------------------------------------------------
    //[Team]
    public struct TMember{
        public GameObject cardObj;
        public UITexture  cardT;
        public UISprite   classS;
        public UISprite   rareS;

        /// <summary>
        /// Private, so it is changed only through SetMask.
        /// </summary>
        GameObject Lock;
        public GameObject Mask;
        
        public GameObject StateBar;
        public UILabel    StateBarLabel;
      
        /// <summary>
        /// Holds the last value passed to SetRange; the constructor starts it at true.
        /// </summary>
        public bool isEnoughRange;
      
        public TMember( GameObject Obj )
        {
            switch( 1 )
            {
            case 1:
                //Card
                cardObj = Obj;
                cardT     = GameObjectUtil.FindChildGameObjectByName( cardObj, "Tx_card" ).GetComponent<UITexture>();                
                classS    = GameObjectUtil.FindChildGameObjectByName( cardObj, "S_class" ).GetComponent<UISprite>();
                rareS     = GameObjectUtil.FindChildGameObjectByName( cardObj, "S_rare" ).GetComponent<UISprite>();
                
                Mask      = GameObjectUtil.FindChildGameObjectByName( cardObj, "mask" );
                // The lock is searched for under the mask, not under the card, so the mask must be
                // found first.
                Lock      = GameObjectUtil.FindChildGameObjectByName( Mask, "lock" );
                StateBar  = GameObjectUtil.FindChildGameObjectByName( cardObj, "StateBar" );
                StateBarLabel = ComponentUtil.GetChildComponentByName<UILabel>( StateBar, "label_01" );
                
                //Etc..
                isEnoughRange = true;
                
                // A struct constructor must assign every field before it calls instance methods,
                // which is why isEnoughRange is set first. These two calls hide the mask, the lock
                // and the state bar.
                SetMask( false, true );                
                SetRange( true );
                break;
            }
        }
        
        public void SetMask( bool isOpen, bool isLock = true )
        {
            switch( 1 )
            {
            case 1:
                if( Mask ) GameObjectUtil.SetGobjActive( Mask, isOpen );

                if( Lock )
                {
                    // The lock shows only when the mask is open and isLock is true. For example,
                    // SetMask(true, false) shows the mask without the lock, and closing the mask
                    // always hides the lock.
                    if( isOpen ) GameObjectUtil.SetGobjActive( Lock, isLock );
                    else GameObjectUtil.SetGobjActive( Lock, isOpen );
                }
                break;
            }
        }
        
        public void SetRange( bool isEnough )
        {
            switch( 1 )
            {
            case 1:
                // With no state bar, isEnoughRange is left unchanged.
                if( StateBar )
                {
                    GameObjectUtil.SetGobjActive( StateBar, !isEnough );
                    isEnoughRange = isEnough;

                    // The message is written only when the bar is active, which is after an
                    // out-of-range call.
                    if( StateBar.activeSelf ) SetStateStr( 50066 );//범위 밖입니다.
                }
                break;
            }
        }
        
        public void SetStateStr( int commStrId )
        {
            // The label text comes from the common string table by id.
            StateBarLabel.text = GFunction.GetCommStr( commStrId );
        }
    }//tMember
    
    public struct TTeam{
        public GameObject teamObj;
        public TMember[]  teamMember;

        public GameObject teamLeader;
        public GameObject teamFriend;
        public UILabel    leaderL;
        public UILabel    friendL;
        
        public TTeam( GameObject aObj )
        {
            switch( 1 )
            {
            case 1:
                teamObj         = aObj;
                teamLeader      = GameObjectUtil.FindChildGameObjectByName( teamObj, "Leader");
                teamFriend      = GameObjectUtil.FindChildGameObjectByName( teamObj, "Friend");
                
                leaderL         = GameObjectUtil.FindChildGameObjectByName( teamLeader, "label_01").GetComponent<UILabel>();
                friendL      = GameObjectUtil.FindChildGameObjectByName( teamFriend, "label_01").GetComponent<UILabel>();

                // Ten default entries whose widget fields stay null until they are assigned
                // elsewhere.
                teamMember      = new TMember[10];
                break;
            }
        }
    }//nested struct::tTeam

    /// <summary>
    /// The dragged GameObject is ignored; only the end of the drag matters.
    /// </summary>
    void OnDragTeamEnd( GameObject go )
    {
        switch( 1 )
        {
        case 1:
            DragTeamEnd();
            break;
        }
    }

    //------------------------------------------------------------------------
    //[Skill]    
    void OnSkillTextRestart()
    {
        switch( 1 )
        {
        case 1:
            // This handler and the one below both reset the text to RESTART_POS and start the move
            // again, so the skill text keeps scrolling in a loop.
            mSkillText.transform.localPosition = RESTART_POS;
            MoveSkillText(0);
            break;
        }
    }

    void OnSkillTextFinished()
    {
        switch( 1 )
        {
        case 1:
            mSkillText.transform.localPosition = RESTART_POS;
            MoveSkillText(0);
            break;
        }
    }

    // The friend's skill text loops the same way.
    void OnFriendSkillTextMoveComplete()
    {
        mFriendSkillText.transform.localPosition = RESTART_POS;
        MoveFriendSkillText(0);
    }
    
    //------------------------------------------------------------------------
    //[Setting]
    private static void OnOpenBattleSetting()
    {
        // These static handlers only forward to the singleton instances.
        UI_BattleSetting.Inst.OpenBattleSetting();
    }
    
    private static void OnCloseBattleSetting()
    {
        UI_BattleSetting.Inst.CloseBattleSetting();
    }

//------------------------------------------------------------------------
//[Character]
    private static void OnOpenCharacterInfo()
    {
        UI_CharacterInfomation.Inst.Show( true );
    }
    
    private static void OnCloseCharacterInfo()
    {
        // Closing destroys the character info screen, while opening only shows the instance.
        UI_CharacterInfomation.CloseAndDestroy();        
    }

    //[ItemSetting]    
    void OnCloseItemSetting()
    {
        switch( 1 )
        {
        case 1:
            // The backdrop and the panel are hidden before the tutorial check, so the panel closes
            // even when that check stops the send.
            GameObjectUtil.SetGobjActive( mMaskBak, false );
            GameObjectUtil.SetGobjActive( mItemSetting, false );

            if( UI_NoviceTeaching.CheckNovice( 205, 520 ) )
                break;

            SendItemToServer();
            break;
        }
    }
    
    
    //tBag    
    void OnOpenItemBag()
    {
        switch( 1 )
        {
        case 1:
            // The static item index is narrowed to a byte, so values above 255 wrap.
            UI_Bag2.Inst.Value_BattleItemSetting( mItemData, (byte)mStaticItemIdx );        
            break;
        }
    }
    
    private static void OnCloseItemBag()
    {
        UI_Bag2.CloseAndDestroy();
    }

    //------------------------------------------------------------------------
    //[Item]
    public struct TItem
    {
        public GameObject cardObj;
        public UITexture  cardT;
        public UISprite   rareS;

        public GameObject bak;

        public UILabel    itemName;
        public UILabel    itemCount;

        public TItem( GameObject Obj )
        {
            switch( 1 )
            {
            case 1:
                cardObj         = Obj;
                cardT           = ComponentUtil.GetChildComponentByName<UITexture>( cardObj, "Tx_card" );
                rareS           = ComponentUtil.GetChildComponentByName<UISprite> ( cardObj, "S_rare");
                bak             = GameObjectUtil.FindChildGameObjectByName( cardObj, "Btn_Back");

                itemName        = ComponentUtil.GetChildComponentByName<UILabel>( cardObj, "label_01");
                itemCount       = ComponentUtil.GetChildComponentByName<UILabel>( cardObj, "label_02");
                break;
            }
        }
        
        public void SetDragObj( TItem dragItem )
        {
            switch( 1 )
            {
            case 1:
                GameObjectUtil.SetGobjActive( cardObj, true );

                // The drag copy is placed at its parent's origin and scaled 1.2 in x and y.
                cardObj.transform.localPosition = Vector3.zero;
                cardObj.transform.localScale    = new Vector3( 1.2f, 1.2f, 1 );

                //size
                cardT.width                 = dragItem.cardT.width  + 7;
                // Together with the width line above, this makes the copy 7 pixels larger in each
                // dimension, so a 100x140 texture becomes 107x147 before the 1.2 scale.
                cardT.height                = dragItem.cardT.height + 7;

                rareS.enabled               =  true;
                rareS.width                 = dragItem.rareS.width  + 7;
                rareS.height                = dragItem.rareS.height + 7;
                // The copy takes the rarity sprite and the card texture from the dragged item, so
                // it shows the same card.
                rareS.spriteName            = dragItem.rareS.spriteName;

                cardT.mainTexture           = dragItem.cardT.mainTexture;
                break;
            }
        }
    }//Item
}
