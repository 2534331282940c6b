/*
 * Text banner record with a picture id, an item list and two dates, all set up by the flag
 * constructor.
 */
using System;
public struct TSystemSay_TextBanner {
  public Byte           Id;						  // ID
  public String         PicId;              // ピクチャID（ピクチャがない場合は保留）
  public TCommItemData[] GetItemS;          // アイテムS（報酬画像のないもの補填用）
  public TDate          Bf_Date;            // 遅延時間
  public TDate          Af_Date;            // 終了時間
	public TSystemSay_TextBanner(bool flag) {
    Id             = 0;
    PicId          = "";
    // Eight slots are allocated, but each stays at its default value, unlike the dates below.
    GetItemS       = new TCommItemData[8];
    Bf_Date        = new TDate(true);
    Af_Date        = new TDate(true);
	}	
}
