using UnityEngine;
using System.Collections.Generic;

public partial class UI_BattleSetting : UISingleton<UI_BattleSetting>
{
    /// <summary>
    /// One slot in a team layout. It holds the slot's root object and the child widgets found under
    /// it by name, so the display can be changed without searching the hierarchy again.
    /// </summary>
    public struct TMember
    {
        public GameObject MemberObj;
        public GameObject Mask;
        GameObject Lock;
        public GameObject StateBar;
        
        public UITexture CardTexture;
        public UISprite ProfSprite;
        public UISprite RareSprite;
        public UILabel StateBarLabel;

        /// <summary>
        /// Each child is found by a fixed name, and Lock is searched under Mask rather than under
        /// the root. The last two calls leave a new slot with its mask, lock and state bar all
        /// hidden.
        /// </summary>
        public TMember( GameObject memberObj )
        {
            MemberObj       = memberObj;

            Mask            = GameObjectUtil.FindChildGameObjectByName( MemberObj, "Mask" );
            Lock            = GameObjectUtil.FindChildGameObjectByName( Mask, "Lock" );
            StateBar        = GameObjectUtil.FindChildGameObjectByName( MemberObj, "State_Bar" );
            CardTexture     = GameObjectUtil.FindChildGameObjectByName( MemberObj, "cardSprite" ).GetComponent<UITexture>();
            ProfSprite      = GameObjectUtil.FindChildGameObjectByName( MemberObj, "typefieldSprite" ).GetComponent<UISprite>();
            RareSprite      = GameObjectUtil.FindChildGameObjectByName( MemberObj, "class_frameSprite" ).GetComponent<UISprite>();
            StateBarLabel   = ComponentUtil.GetChildComponentByName<UILabel>( StateBar, "label_sp" );

            SetMask( false );
            SetRange( true );
        }

        // Index of the slot in its team; the object's name ends in the one-based slot number.
        public int MemberIdx
        {
            get
            {
                // For a name such as "Member_3", the last part is "3", so slot is 3 and the result
                // is 2. If the last part is not a number, slot stays 0 and the result is -1.
                string[] nameParts = MemberObj.name.Split( '_' );
                int slot = 0;
                int.TryParse( nameParts[ nameParts.Length - 1 ], out slot );
                return slot - 1;
            }
        }

        /// <summary>
        /// Copies only the frame, type icon and card texture from another slot and makes this one
        /// visible. Sizes and the enabled flags of the sprites are left unchanged.
        /// </summary>
        public void SetMemberObj( TMember teamMember )
        {
            GameObjectUtil.SetGobjActive( MemberObj, true );
            RareSprite.spriteName   = teamMember.RareSprite.spriteName;
            ProfSprite.spriteName   = teamMember.ProfSprite.spriteName;
            CardTexture.mainTexture = teamMember.CardTexture.mainTexture;
        }

        /// <summary>
        /// Turns this slot into the dragged copy of another slot. It is scaled to 1.2 and placed at
        /// its parent's origin, and each widget is made 7 units larger than the source: a 100x100
        /// card becomes 107x107. Both sprites are enabled so the copy shows even if they were off.
        /// </summary>
        public void SetDragObj( TMember dragMember )
        {
            MemberObj.transform.localScale  = new Vector3( 1.2f, 1.2f, 1f );
            MemberObj.transform.localPosition = Vector3.zero;
            
            GameObjectUtil.SetGobjActive( MemberObj, true );
            CardTexture.mainTexture = dragMember.CardTexture.mainTexture;
            
            CardTexture.width   = dragMember.CardTexture.width  + 7;
            CardTexture.height  = dragMember.CardTexture.height + 7;
            
            ProfSprite.spriteName   = dragMember.ProfSprite.spriteName;

            ProfSprite.enabled      = true;
            
            ProfSprite.width        = dragMember.ProfSprite.width   + 7;
            ProfSprite.height       = dragMember.ProfSprite.height  + 7;  

            RareSprite.spriteName   = dragMember.RareSprite.spriteName;

            RareSprite.width        = dragMember.RareSprite.width   + 7;
            RareSprite.height       = dragMember.RareSprite.height  + 7;
            
            RareSprite.enabled      = true;
        }

        /// <summary>
        /// The lock can only be visible while the mask is open, and then only when isLock is true.
        /// Closing the mask always hides the lock too. The Unity null checks also skip children
        /// that were not found.
        /// </summary>
        public void SetMask( bool isOpen, bool isLock = true )
        {
            if( Mask )
            {
                GameObjectUtil.SetGobjActive( Mask, isOpen );
            }

            if( Lock )
            {
                if( isOpen )
                {
                    GameObjectUtil.SetGobjActive( Lock, isLock );
                }
                else
                {
                    GameObjectUtil.SetGobjActive( Lock, isOpen );
                }
            }
        }

        /// <summary>
        /// The state bar is shown when isEnough is false. Its label is filled only when the bar is
        /// active after the toggle, so a hidden bar keeps its old text.
        /// </summary>
        public void SetRange( bool isEnough )
        {
            if( StateBar )
            {
                GameObjectUtil.SetGobjActive( StateBar, !isEnough );
                
                if( StateBar.activeSelf )
                {
                    SetStateStr( 50066 );
                }
            }
        }

        /// <summary>
        /// The text is looked up through GFunction.GetCommStr by its id, not set as a literal.
        /// </summary>
        public void SetStateStr( int commStrId )
        {
            StateBarLabel.text = GFunction.GetCommStr( commStrId );
        }
    }
    
    /// <summary>
    /// One team panel with up to ten member slots and its leader and friend markers, each marker
    /// carrying its own explain label.
    /// </summary>
    public struct TTeam
    {
        public GameObject teamObj;
        public TMember[] teamMember;
        public GameObject teamLeader;
        public GameObject teamFriend;
        public UILabel friendL;
        public UILabel leaderL;
        public TTeam( GameObject aObj )
        {
            teamObj         = aObj;
            // The array starts with default TMember values whose object fields are null. They must
            // be assigned before any slot method is called.
            teamMember      = new TMember[10];
            teamLeader      = GameObjectUtil.FindChildGameObjectByName( teamObj, "Leader" );
            teamFriend      = GameObjectUtil.FindChildGameObjectByName( teamObj, "Friend" );
            
            leaderL         = GameObjectUtil.FindChildGameObjectByName( teamLeader, "label_explain" ).GetComponent<UILabel>();
            friendL         = GameObjectUtil.FindChildGameObjectByName( teamFriend, "label_explain" ).GetComponent<UILabel>();
        }

        /// <summary>
        /// The leader sprite and its label get separate NGUI depths, so the caller can draw the
        /// label above the sprite.
        /// </summary>
        public void SetLeaderObjLayer( int setLayer, int setLabelLayer )
        {
            UISprite aSprite = teamLeader.GetComponent<UISprite>();

            aSprite.depth = setLayer;

            leaderL.depth = setLabelLayer;
        }
    }

    /// <summary>
    /// Wraps a child UIButton and its label so that the enabled state and the label colour change
    /// together.
    /// </summary>
    private struct TButton
    {
        public UIButton mBtn;
        public GameObject mBtnObj;
        private UISprite mBtnBak;
        private UILabel mBtnLabel;

        readonly Color OPEN_COLOR;
        readonly Color CLOSE_COLOR;

        public TButton( GameObject aParent, string objName )
        {
            mBtn            = ComponentUtil.GetChildComponentByName<UIButton>( aParent, objName );
            mBtnObj         = mBtn.gameObject;
            
            mBtnLabel       = ComponentUtil.GetChildComponentByName<UILabel>( mBtn.gameObject, "Label" );
            mBtnBak         = ComponentUtil.GetChildComponentByName<UISprite>( mBtn.gameObject, "bg_participant" );

            OPEN_COLOR      = new Color( 1f, 1f,  1f, 1f );
            // The three-argument Color constructor sets alpha to 1, so the closed colour is an
            // opaque grey.
            CLOSE_COLOR     = new Color( 0.49f, 0.49f, 0.49f );
        }

        /// <summary>
        /// The colour is chosen from mBtn.isEnabled after it has been assigned. When isSetColor is
        /// false, the label keeps whatever colour it had.
        /// </summary>
        public void SetBtnState( bool isOpen, bool isSetColor )
        {
            mBtn.isEnabled = isOpen;
            
            if( isSetColor )
            {
                if( mBtn.isEnabled )
                {
                    mBtnLabel.color = OPEN_COLOR;
                }
                else
                {
                    mBtnLabel.color = CLOSE_COLOR;
                }
            }
        }

        public void IsShowBtn( bool isShow )
        {
            GameObjectUtil.SetGobjActive( mBtn.gameObject, isShow );
        }

        public void SetBtnLabel( string btnStr )
        {
            mBtnLabel.text = btnStr;
        }
    }

    public void CloseBattleSetting()
    {
        // For go-to-page values 0 and 1, the panel closes without sending anything or clearing the
        // change records.
        if( mStaticGoToPage == 0 || mStaticGoToPage == 1 )
        {
            CloseAndDestroy();
            return;
        }

        int changeCount = 0;
        List<int> aList = new List<int>();

        // Collects the one-based numbers of the five teams with recorded changes and resets each
        // record. For records {0,2,0,1,0}, aList becomes {2,4} and changeCount becomes 2.
        for( int i=0; i<5; ++i )
        {
            if( mRecordChangeTeamSetting[i] > 0 )
            {
                mRecordChangeTeamSetting[i] = 0;
                aList.Add( i+1 );
                ++changeCount;
            }
        }

        // The team numbers are sent on every close that reaches this point, whether or not any
        // team changed.
        SendAtkDefTeamNum();
        SendMainTeamNum();

        // Team contents are sent only when something changed. The explore mode uses its own
        // request, and the other modes pass the count and the list of team numbers. The bottom
        // bar's screen is then locked while the request runs.
        if( changeCount > 0 )
        {
            UI_NoviceTeaching.CheckNovice( 203, 312, new object[0] );

            if( mSettingType == SettingType.EXPLORE_TEAM )
            {
                SendExploreTeamServer();
            }
            else
            {
                SendServer( changeCount, aList );
            }

            MonoSingleton<UI_MainBottom>.Inst.ScreenLock( true );
        }
        
        CloseAndDestroy();
    }

    public void OpenBattleSetting()
    {
        // The mode is set before Show() so that it is already in place when the panel opens. The
        // other three open methods follow the same order.
        mSettingType    = SettingType.NORMAL_TEAM;

        Show();
    }

    public void OpenExploreBattleSetting()
    {
        mSettingType    = SettingType.EXPLORE_TEAM;
        
        Show();
    }
    
    public void OpenRankBattleSetting()
    {
        mSettingType    = SettingType.RANK_TEAM;

        Show();
    }

    public void OpenFightBattleSetting()
    {
        mSettingType    = SettingType.FIGHT_TEAM;

        Show();
    }

    /// <summary>
    /// Sets every static value back to -1. Because -1 is neither 0 nor 1, a later
    /// CloseBattleSetting takes the path that sends data.
    /// </summary>
    public static void ClearStaticData()
    {
        mStaticMemberLineUp     = -1;
        mStaticNowTeamNumber    = -1;
        
        mstaticChallengeNumber  = -1;
        mstaticDefendNumber     = -1;

        mStaticGoToPage         = -1;
    }

    private void ResetRect()
    {
        // The skill text is first put back at its start position, then MoveSkillText is called
        // with an offset of 0.
        mSkillText.transform.localPosition = RESTART_POS;

        MoveSkillText( 0f );
    }
    
    private static void CloseBag()
    {
        UISingleton<UI_Bag2>.CloseAndDestroy();
    }
    
    private static void CloseBag2()
    {
        UISingleton<UI_Bag2>.CloseAndDestroy();
    }

    private static void ShowInformation()
    {
        MonoSingleton<UI_CharacterInfomation>.Inst.Show();
    }

    private static void CloseInformation()
    {
        UISingleton<UI_CharacterInfomation>.CloseAndDestroy();
    }

    /// <summary>
    /// The GameObject argument is not used. These handlers only pass the drag event on to the
    /// matching drag routine.
    /// </summary>
    private void OnDragMemberHint( GameObject a )
    {
        DragOutHint();
    }

    private void OnDropMemberHint( GameObject a )
    {
        DragOverHint();
    }

    private void OnUnluckyDrog( GameObject a )
    {
        DragTeamEnd();
    }
}
