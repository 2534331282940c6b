/*
 * Handles the server replies for ingredient counts, fight reports, item exchange, the feast,
 * packages and mail, and each handler reads its packet with successive Get calls, so the order of
 * those calls is the packet layout. Parsed values go into shared GData collections and counters.
 * Open UI singletons are then notified or refreshed. Some handlers read further fields only for
 * certain result codes, and one passes the partly read packet on to the report UI.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class SODProtocol : MonoBehaviour
{
    #region [008 NetMsg]
    /// <summary>
    /// Reads an ingredient code and its new absolute count, not a delta. A count of 0 deletes the
    /// entry, and any other count is stored. Only increases reach the mission system: old 3 and new
    /// 5 reports 2 collected, while old 5 and new 2 just stores 2.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void NetMsg_008_024( PacketData aMsg )
    {
        UInt16 _ingredientCD;
        Byte _ingredientCount;

        {
            _ingredientCD = aMsg.Get<UInt16>();
            _ingredientCount = aMsg.Get<Byte>();

            if( _ingredientCount > 0 )
            {
                int oldCount;

                // Captures the previous count before it is overwritten so the increase can be
                // computed, with an absent code counting as 0.
                if( GData.mPlayerRobMatItem.ContainsKey( _ingredientCD ) )
                    oldCount = GData.mPlayerRobMatItem[_ingredientCD];
                else
                    oldCount = 0;

                if( !GData.mPlayerRobMatItem.ContainsKey( _ingredientCD ) )
                    GData.mPlayerRobMatItem.Add( _ingredientCD, _ingredientCount );
                else
                    GData.mPlayerRobMatItem[_ingredientCD] = _ingredientCount;

                // Equal or lower counts do not advance GetCollectItem, so the uint cast below only
                // ever sees a positive difference.
                if( _ingredientCount > oldCount )
                {
                    GMissionMgr.UpdateMissionCond( EMissionCond.GetCollectItem, ( uint )_ingredientCD, ( uint )( _ingredientCount - oldCount ) );
                }
            }
            else if( GData.mPlayerRobMatItem.ContainsKey( _ingredientCD ) )
            {
                // A zero count removes the entry instead of storing 0, and nothing happens if the
                // code was never stored.
                GData.mPlayerRobMatItem.Remove( _ingredientCD );
            }

            return;
        }
    }
    /// <summary>
    /// A nonzero result byte means report data follows. The packet is handed over with its read
    /// position just past that byte, so the report UI reads the rest itself. Zero shows a
    /// one-button message whose callback is RobOutterChest.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void NetMsg_008_025( PacketData aMsg )
    {
        Byte _reportResult;

        _reportResult = aMsg.Get<Byte>();

        if( _reportResult > 0 )
        {
            MonoSingleton<UI_PvpReport>.Inst.GetServerFightReportList( _reportResult, aMsg );
        }
        else
        {
            MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg( GFunction.GetCommStr( 50043 ), RobOutterChest );
        }

        return;
    }
    /// <summary>
    /// Result 0 carries an item, and 2 shows a message with GetFightRobChest as its callback. Any
    /// other result is ignored, and the rest of the packet stays unread.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void NetMsg_008_026( PacketData aMsg )
    {
        Byte _result;
        TCommItemData itemData;

        {
            _result = aMsg.Get<Byte>();
            switch( _result )
            {
                case 0:
                    itemData = new TCommItemData( true );
                    // Item block layout is kind, rarity, then two Int32 parameters, the same as
                    // reward type 5 in the package list.
                    itemData.itemKind = aMsg.Get<Byte>();
                    itemData.itemRarity = aMsg.Get<Byte>();
                    itemData.itemPraAy[0] = aMsg.Get<Int32>();
                    itemData.itemPraAy[1] = aMsg.Get<Int32>();

                    MonoSingleton<UI_Fight>.Inst.showExchangeItem( itemData );

                    break;
                case 2:
                    MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg( GFunction.GetCommStr( 90018 ), GetFightRobChest );

                    break;
            }
        }
    }
    #endregion [008 NetMsg]

    #region [009 NetMsg]
    /// <summary>
    /// Converts the server's Unix timestamp and stores the server-minus-local gap as a TimeSpan,
    /// along with the daily AP index. If the feast window is visible it gets the result; otherwise
    /// its state is set from result == 0 and it is opened.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void NetMsg_009_001(PacketData aMsg)
    {
        Byte _reportResult;

        {
            _reportResult = aMsg.Get<Byte>();
            GData.mServerClientTimeGap = GFunction.UnixTimeToSystemDateTime(Convert.ToDouble(aMsg.Get<UInt32>())) - DateTime.UtcNow;
            GData.mDailyApCurrentIdx = aMsg.Get<byte>();

            if (UISingleton<UI_Feast>.ExistAndVisible)
            {
                MonoSingleton<UI_Feast>.Inst.OnSendCheckTimeProtocolResult(_reportResult);
            }
            else
            {
                // SetState runs before Show so the window opens already in that state.
                UI_Feast.SetState(_reportResult == 0);
                MonoSingleton<UI_Feast>.Inst.Show(true);
            }

            return ;
        }
    }

    /// <summary>
    /// Result 0 has a step byte ahead of the timestamp, and result 1 has none, so the UI gets step
    /// 0. Both update the time gap and AP index even when the feast window is hidden. Other results
    /// read nothing more.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void NetMsg_009_002(PacketData aMsg)
    {
        Byte _result;
        Byte _step;
        
        {
            _result = aMsg.Get<Byte>();
            switch (_result)
            {
                case 0:
                    _step = aMsg.Get<Byte>();
                    GData.mServerClientTimeGap = GFunction.UnixTimeToSystemDateTime(Convert.ToDouble(aMsg.Get<UInt32>())) - DateTime.UtcNow;
                    GData.mDailyApCurrentIdx = aMsg.Get<byte>();

                    if (UISingleton<UI_Feast>.ExistAndVisible)
                    {
                        MonoSingleton<UI_Feast>.Inst.OnSendEatProtocolResult(_result, _step);
                    }

                    break;
					
                case 1:
                    GData.mServerClientTimeGap = GFunction.UnixTimeToSystemDateTime(Convert.ToDouble(aMsg.Get<UInt32>())) - DateTime.UtcNow;
                    GData.mDailyApCurrentIdx = aMsg.Get<byte>();

                    if (UISingleton<UI_Feast>.ExistAndVisible)
                    {
                        MonoSingleton<UI_Feast>.Inst.OnSendEatProtocolResult(_result, 0);
                    }
                    break;

                default:
                    break;
            }

            return ;
        }
    }
    #endregion [009 NetMsg]

    #region [012 NetMsg]
    [MethodImpl(MethodImplOptions.NoInlining)]
    void NetMsg_012_000( PacketData aMsg )
    {
        Byte _package;
        Byte _mail;
        Byte _unreadmail;

        {
            _package    = aMsg.Get<Byte>();
            _mail       = aMsg.Get<Byte>();
            _unreadmail = aMsg.Get<Byte>();

            // All three counters are stored before UpdateUnreadMail runs, so the mail display sees
            // one consistent set.
            GData.PlayerPackageCount        = _package;
            GData.PlayerMailCount           = _mail;
            GData.PlayerUnreadMailCount     = _unreadmail;
            GUIUpdate.UpdateUnreadMail();
        }
    }
    /// <summary>
    /// A remove flag of 1 clears the package box first, making this a full refresh; otherwise
    /// entries are appended. Each entry holds an index, a flags byte, send time, expiry hours, a
    /// string id with two parameters, a serial, a reward type with its fields, and optional custom
    /// text.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void NetMsg_012_001( PacketData aMsg )
    {
        Byte _remove;
        TPackageMail tmail;
        Byte _dataValue;
        UInt32 _mailSendTime;
        UInt16 _expireHour;
        UInt16 _mailSendString;
        UInt16 _mailSendMinute;
        UInt16 _mailSendSecond;
        Byte _cnt;
        Byte _commonValue;

        {
            _remove = aMsg.Get<Byte>();
            _cnt    = aMsg.Get<Byte>();

            if( _remove == 1 )
            {
                GData.PlayerPackageBox.Clear();
            }

            for( Byte i = 0; i < _cnt; i++ )
            {
                tmail = new TPackageMail( true );

                tmail.idx = aMsg.Get<Byte>();
                _dataValue = aMsg.Get<Byte>();
                _mailSendTime = aMsg.Get<UInt32>();
                tmail.time = GFunction.UnixTimeToSystemDateTime( Convert.ToDouble( _mailSendTime ) );
                _expireHour = aMsg.Get<UInt16>();
                // Expiry arrives in whole hours, so 48 becomes a two-day TimeSpan.
                tmail.expireTime = new TimeSpan( _expireHour, 0, 0 );
                // These three values are read even when custom text will replace them, keeping the
                // read position aligned with the layout.
                _mailSendString         = aMsg.Get<UInt16>();
                _mailSendMinute         = aMsg.Get<UInt16>();
                _mailSendSecond         = aMsg.Get<UInt16>();

                // With flag bit 0 clear, the text comes from the package string table, with {1}
                // and {2} filled by the two values. For example, parameters 10 and 30 replace
                // those markers with "10" and "30".
                if( ( _dataValue & 1 ) == 0 )
                {
                    tmail.descText = GFunction.GetPackageStr( _mailSendString ).Replace( "{1}", _mailSendMinute.ToString() ).Replace( "{2}", _mailSendSecond.ToString() );
                }

                tmail.serialNum = aMsg.Get<UInt32>();
                _commonValue = aMsg.Get<Byte>();

                // Reward types 1, 2 and 3 map to item kinds 5, 14 and 15 with one UInt16
                // parameter. Type 4 maps to kind 6 with two, and type 5 reads a full item block.
                // Other types read no reward fields.
                switch( _commonValue )
                {
                    case 1:
                    {
                        tmail.commonData.itemKind = 5;
                        tmail.commonData.itemPraAy[0] = aMsg.Get<UInt16>();

                        break;
                    }
                    case 2:
                    {
                        tmail.commonData.itemKind = 14;
                        tmail.commonData.itemPraAy[0] = aMsg.Get<UInt16>();

                        break;
                    }
                    case 3:
                    {
                        tmail.commonData.itemKind = 15;
                        tmail.commonData.itemPraAy[0] = aMsg.Get<UInt16>();

                        break;
                    }
                    case 4:
                    {
                        tmail.commonData.itemKind = 6;
                        tmail.commonData.itemPraAy[0] = aMsg.Get<UInt16>();
                        tmail.commonData.itemPraAy[1] = aMsg.Get<UInt16>();

                        break;
                    }
                    case 5:
                    {
                        tmail.commonData.itemKind = aMsg.Get<Byte>();
                        tmail.commonData.itemRarity = aMsg.Get<Byte>();
                        tmail.commonData.itemPraAy[0] = aMsg.Get<Int32>();
                        tmail.commonData.itemPraAy[1] = aMsg.Get<Int32>();

                        break;
                    }
                }

                // Custom text comes after the reward block, so it can only be read once the reward
                // fields are consumed.
                if( ( _dataValue & 1 ) != 0 )
                {
                    tmail.descText = aMsg.Get<string>();
                }

                GData.PlayerPackageBox.Add( tmail );
            }

            // Sorting runs once, after every entry of the batch is added.
            GData.SortPackageByTime();
        }
    }
    /// <summary>
    /// Results 1 and 2 make an open mail window reload its data, and 0 is passed to its claim
    /// handler. If the window is missing or hidden, or for any other result, nothing happens.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void NetMsg_012_003( PacketData aMsg )
    {
        Byte _result;

        _result = aMsg.Get<Byte>();

        switch (_result)
        {
            case 1:
            case 2:
                if (MonoSingleton<UI_Mail>.IsExist && MonoSingleton<UI_Mail>.Inst.Visible)
                {
                    MonoSingleton<UI_Mail>.Inst.RefreshData();
                }

                break;
			
            case 0:
                if (MonoSingleton<UI_Mail>.IsExist && MonoSingleton<UI_Mail>.Inst.Visible)
                {
                    MonoSingleton<UI_Mail>.Inst.OnSendGetSelectedPackageProtocolResult(_result);
                }

                break;
        }
    }
    /// <summary>
    /// First collects every index and serial pair, then for each pair removes the first box entry
    /// matching both values. A pair with no match is skipped.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void NetMsg_012_004( PacketData aMsg )
    {
        Byte i, j, _cnt, _mailIndex;
        UInt32 _mailSerial;
        List<Byte> _removeIndex;
        List<UInt32> _removeSerial;
        TPackageMail tItem;

        {
            _cnt = aMsg.Get<Byte>();
            _removeIndex    = new List<Byte>();
            _removeSerial   = new List<UInt32>();

            for( i = 0; i < _cnt; i++ )
            {
                _mailIndex  = aMsg.Get<Byte>();
                _mailSerial = aMsg.Get<UInt32>();
                // The third byte of each entry is read only to move past it.
                aMsg.Get<Byte>();
                _removeIndex.Add( _mailIndex );
                _removeSerial.Add( _mailSerial );
            }

            for( i = 0; i < _removeIndex.Count; i++ )
            {
                for( j = 0; j < GData.PlayerPackageBox.Count; j++ )
                {
                    tItem = GData.PlayerPackageBox[j];

                    if( tItem.idx == _removeIndex[i] && tItem.serialNum == _removeSerial[i] )
                    {
                        GData.PlayerPackageBox.RemoveAt( j );

                        // The loop stops right after RemoveAt because later entries have shifted
                        // down by one. Each pair therefore removes at most one entry.
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Always clears the mail box and rebuilds it from the packet. In the flags byte, bit 0 set
    /// means read and bit 1 set means player mail with an inline title, sender id, name, character
    /// id and level. Mails without bit 1 are system mails described by a string id.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void NetMsg_012_011( PacketData aMsg )
    {
        TTextMail tmail;
        Byte _getWhether;
        UInt32 _mailSendTime;
        UInt16 _mailSendString;
        Byte i, _cnt;

        {
            GData.PlayerMailBox.Clear();

            _cnt = aMsg.Get<Byte>();
            for( i = 0; i < _cnt; i++ )
            {
                tmail = new TTextMail( true );
                tmail.idx           = aMsg.Get<Byte>();
                _getWhether         = aMsg.Get<Byte>();
                _mailSendTime       = aMsg.Get<UInt32>();
                // The timestamp is added as seconds to whatever time the freshly constructed mail
                // holds.
                tmail.time          = tmail.time.AddSeconds( Convert.ToDouble( _mailSendTime ) );
                tmail.serialNum     = aMsg.Get<UInt32>();

                // Flags 0 gives unread, while 1 or 3 give read.
                tmail.isUnread = ( _getWhether & 1 ) == 0;

                if( ( _getWhether & 2 ) != 0 )
                {
                    tmail.titleText     = aMsg.Get<string>();
                    tmail.sourceId      = System.Convert.ToInt32( aMsg.Get<UInt32>() );
                    tmail.sourceName    = aMsg.Get<string>();
                    tmail.sourceCharId  = aMsg.Get<UInt16>();
                    tmail.sourceCharLv  = aMsg.Get<UInt16>();
                }
                else
                {
                    _mailSendString = aMsg.Get<UInt16>();

                    // Ids above 40000 carry an explicit character id and title. Lower ids look up
                    // both the title and the source character from tables. Either way the sender
                    // name comes from the character id, and sourceId 0 marks a non-player sender.
                    if( _mailSendString > 40000 )
                    {
                        tmail.sourceCharId = System.Convert.ToInt32( aMsg.Get<UInt16>() );
                        tmail.titleText = aMsg.Get<string>();
                        tmail.sourceId = 0;
                        tmail.sourceName = GFunction.GetCharName( System.Convert.ToUInt16( tmail.sourceCharId ), false );
                    }
                    else
                    {
                        tmail.titleText = GFunction.GetMailTitleStr( _mailSendString );
                        tmail.sourceId = 0;
                        tmail.sourceCharId = GFunction.GetMailSourceCharId( _mailSendString );
                        tmail.sourceName = GFunction.GetCharName( System.Convert.ToUInt16( tmail.sourceCharId ), false );
                    }
                }
                
                GData.PlayerMailBox.Add( tmail );
            }

            // Sorted once, after the whole list is rebuilt.
            GData.SortMailByTime();
        }
    }
    #endregion [012 NetMsg]
}
