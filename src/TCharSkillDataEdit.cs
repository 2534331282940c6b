/*
 * Editor-side mirror of TCharSkillData, holding the same ids and an array of TFatalSkillDataEdit.
 * Copy resizes the destination's existing array to the source length and copies each skill through
 * TFatalSkillDataEdit.Copy. ConvertToEdit builds a new value from the runtime struct, converting
 * each skill through TFatalSkillDataEdit.ConvertToEdit at the same index.
 */
using System;
using System.Linq;

[Serializable]
public struct TCharSkillDataEdit 
{

    public int	charId;													// キャラ固有のID

    public int	modelId;												// モデルのID

    // 必殺技一覧
    public TFatalSkillDataEdit[] skillAy;

    /// <summary>
    /// コピー
    /// </summary>
    [System.Runtime.
    CompilerServices.
    MethodImpl(System.Runtime.CompilerServices.
    MethodImplOptions.NoInlining)]

    public static void	Copy(ref TCharSkillDataEdit from, ref TCharSkillDataEdit to) 
    {

        to.charId		= from.charId;
        to.modelId		= from.modelId;

        // カウンタ
        int i = 0;

        // 配列を合わせる
        if (to.skillAy == null)
        {
            to.skillAy = new TFatalSkillDataEdit[0];
        }
        
        // After this the two arrays have equal length, so a loop bounded by to.skillAy also stays
        // inside from.skillAy.
        System.Array.Resize(ref to.skillAy, from.skillAy.Length);

        // 全てコピー
        for (i = 0; i < to.skillAy.Length; i++) 
        {
            TFatalSkillDataEdit.Copy(ref from.skillAy[i], ref to.skillAy[i]);
        }

    }


    [System.Runtime.
    CompilerServices.
    MethodImpl(System.Runtime.CompilerServices.
    MethodImplOptions.NoInlining)]


    public static TCharSkillDataEdit ConvertToEdit(TCharSkillData from)
    {
        // 変換先
        TCharSkillDataEdit to = new TCharSkillDataEdit();

        to.charId = from.charId;
        to.modelId = from.modelId;

        // カウンタ
        int i = 0;
        to.skillAy = new TFatalSkillDataEdit[from.skillAy.Length];

        // 全てコピー
        for (i = 0; i < to.skillAy.Length; i++)
        {
            to.skillAy[i] = TFatalSkillDataEdit.ConvertToEdit(from.skillAy[i]);
        }

        return to;
    }



}
