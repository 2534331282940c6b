/*
 * Banner record with a picture id, a touch target type and index, and two dates. The flag
 * constructor builds both dates through TDate(true).
 */
using System;
public struct TSystemSay_OutBanner {
  public Byte    Id;
  public string  PicId;
  public Byte    TouchGoType;
  public UInt16  TouchGoIndex;
  public TDate   Bf_Date;
  public TDate   Af_Date;
	public TSystemSay_OutBanner(bool flag) {
   Id=0;
   PicId="";
   Bf_Date=new TDate(true);
   Af_Date=new TDate(true);
   TouchGoType=0;
   TouchGoIndex=0;
  }
}
