/*
 * Holds one chat message with its read flag, sticker, channel, sender, receiver and text. IsEmpty
 * returns true only when every field matches the constructor defaults, except isRead, which must
 * be true.
 */
using System.Runtime.CompilerServices;

//==========================================================
//!< チャットデータ
//----------------------------------------------------------
public struct TChatData
{
  public bool         isRead;           //!< 未読既読
  public byte         StickerID;        //!< ステッカー番号 無しは255
  public byte         ChannelKind;   //!< チャンネル 0:発言者から受取人 1:チャンネル 2:ギルド
  public ushort       ChannelID;        //!< チャンネルID
  public uint         SpekerID;         //!< 発言者ID（既読フラッグ無し）
  public uint         ReceiverID;       //!< 受信者ID（既読フラッグ無し）
  public string       SpekerName;       //!< 発言者名
  public string       ContentStr;       //!< 発言内容


  //-----------------------------------
  //!< 新規データ作成
  //-----------------------------------
  [MethodImpl(MethodImplOptions.NoInlining)]
  public TChatData( bool aFlag )
  {
    isRead = false;
    // 255 marks no sticker, so real sticker numbers run from 0 to 254.
    StickerID = 255;
    ChannelKind = 0;
    ChannelID = 0;
    SpekerID = 0;
    ReceiverID = 0;
    SpekerName = string.Empty;
    ContentStr = string.Empty;
    }


  //-----------------------------------
  //!< 空データ判定
  //-----------------------------------
  [MethodImpl( MethodImplOptions.NoInlining )]
  public bool IsEmpty()
  {
    // An unread message counts as non-empty even when every other field is at its default.
    if(isRead == false )
    {
      return false;
    }
      
    if(StickerID != 255 )
    {
      return false;
    }
      
    if(ChannelKind != 0 )
    {
      return false;
    }
      
    if(ChannelID != 0 )
    {
      return false;
    }
      
    if(SpekerID != 0 )
    {
      return false;
    }
      
    if(ReceiverID != 0 )
    {
      return false;
    }
      
    // The string != operator compares by value, so a null name differs from string.Empty and
    // counts as non-empty.
    if(SpekerName != string.Empty )
    {
      return false;
    }
      
    if(ContentStr != string.Empty )
    {
      return false;
    }
      
    return true;
  }
}
