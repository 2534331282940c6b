/*
 * Holds a character's id, its model id and its list of fatal skills. A value can be filled from
 * another value or built from the edit form, TCharSkillDataEdit. Copy reuses the destination's
 * skill array, resizes it to the source length and copies each element through
 * TFatalSkillData.Copy. ConvertFromEdit allocates a fresh array and converts each element through
 * TFatalSkillData.ConvertFromEdit. Both read from.skillAy.Length, so the source array must not be
 * null.
 */
using System;
using System.Linq;


[Serializable]
public struct TCharSkillData {

    public int charId;							// キャラクター固有のID

    public int modelId;                          // モデルのID


    // 必殺技一覧
    public TFatalSkillData[] skillAy;



    //■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
    //--------------- コピー
    //■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
    [System.Runtime.
	 CompilerServices.
	 MethodImpl(System.Runtime.CompilerServices.
	 MethodImplOptions.NoInlining)]

	public static void Copy(ref TCharSkillData from, ref	TCharSkillData to) {

        to.charId   = from.charId;

        to.modelId  = from.modelId;

        int i = 0;

        if (to.skillAy == null) {
            to.skillAy   = new TFatalSkillData[0];
        }

        // 配列を合わせる
        System.Array.Resize(ref to.skillAy, from.skillAy.Length);
     
        // すべてまんべんなくコピー
        while( from.skillAy.Length > i ) {
            // Resize keeps the elements that survive, and each is then overwritten in place; e.g.
            // a destination of length 5 and a source of 3 truncates to 3, and all 3 are refilled.
            TFatalSkillData.Copy(ref from.skillAy[i], ref  to.skillAy[i]);
            i++;
        }
    }

    //■■■■■■■■■■□■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
    //--------------- 編集形式のデータから変換して作る
    //■■■■■■■■■■□■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■
    [System.Runtime.
    CompilerServices.
    MethodImpl(System.Runtime.CompilerServices.
    MethodImplOptions.NoInlining)]

    public static TCharSkillData ConvertFromEdit(TCharSkillDataEdit from)
    {
        // 変換後の変数
        TCharSkillData to  = new TCharSkillData();

        // 全部コピー

        to.charId       = from.charId;

        // モデルのID
        to.modelId = from.modelId;

        int i = 0;

        // The new array has the same length as the edit array, so each edit skill yields exactly
        // one runtime skill at the same index.
        to.skillAy  = new TFatalSkillData[from.skillAy.Length];

        // -------------- 必殺技一覧

        while( to.skillAy.Length > i ) 
        {
            to.skillAy[i] = TFatalSkillData.ConvertFromEdit(from.skillAy[i]);
            i++;
        }

        // おしまい
        return to;
    }
}
