/*
 * Editor form of one fatal skill: its id, a loop flag, the characters that appear in it and the
 * events it fires. Copy brings an existing value in line with another: it resizes charAy and
 * eventAy to the source lengths and copies each element through the element type's Copy.
 * ConvertToEdit builds a new value from the runtime TFatalSkillData, converting actors and then
 * events one by one at the same indexes. Both methods need non-null source arrays.
 */
using System;
using System.Linq;

[Serializable]
public struct TFatalSkillDataEdit {

    public int						fatalSkillId;		// スキルID
    public bool						loop;				// ループしてほしいか

    public TFatalSkillActorEdit[]	charAy;	// スキルに登場するキャラ

    public TFatalSkillEventEdit[]	eventAy;							// スキルが出すイベント


    /// <summary>
    /// コピー
    /// </summary>
    [System.Runtime.
    CompilerServices.
    MethodImpl(System.Runtime.CompilerServices.
    MethodImplOptions.NoInlining)]

    public static void Copy(ref TFatalSkillDataEdit from, ref TFatalSkillDataEdit to) 
    {
        to.fatalSkillId = from.fatalSkillId;
        to.loop         = from.loop;

        // カウンタ
        int i = 0;

        // Each array is sized and copied separately, so charAy and eventAy may differ in length;
        // e.g. 2 actors and 7 events give loops of 2 and 7.
        if (to.charAy == null) 
        {
            to.charAy = new TFatalSkillActorEdit[0];
        }

        // 配列を合わせる
        System.Array.Resize(ref to.charAy, from.charAy.Length);

        // 全てコピー
        for (i = 0; i < to.charAy.Length; i++) 
        {
            TFatalSkillActorEdit.Copy(ref from.charAy[i], ref to.charAy[i]);
        }

        if (to.eventAy == null) 
        {
            to.eventAy = new TFatalSkillEventEdit[0];
        }

        // 配列を合わせる
        System.Array.Resize(ref to.eventAy, from.eventAy.Length);

        // 全てコピー
        for (i = 0; i < to.eventAy.Length; i++) 
        {
            TFatalSkillEventEdit.Copy(ref from.eventAy[i], ref to.eventAy[i]);
        }
    }

    [System.Runtime.
    CompilerServices.
    MethodImpl(System.Runtime.CompilerServices.
    MethodImplOptions.NoInlining)]


    public static TFatalSkillDataEdit ConvertToEdit(TFatalSkillData from)
    {
        // 変換先
        TFatalSkillDataEdit to = new TFatalSkillDataEdit();
        
        // 元と同じでオッケーのやつ
        to.fatalSkillId = from.fatalSkillId;
        to.loop         = from.loop;

        // カウンタ
        int i = 0;

        // 次にアクター
        to.charAy = new TFatalSkillActorEdit[from.charAy.Length];

        // 全て変換
        for (i = 0; i < to.charAy.Length; i++)
        {
            to.charAy[i] = TFatalSkillActorEdit.ConvertToEdit(from.charAy[i]);
        }

        // 次にイベント
        to.eventAy = new TFatalSkillEventEdit[from.eventAy.Length];

        for (i = 0; i < to.eventAy.Length; i++)
        {
            // Events are converted after actors and reuse the counter i, which this for loop
            // resets to 0.
            to.eventAy[i] = TFatalSkillEventEdit.ConvertToEdit(from.eventAy[i]);
        }

        return to;
    }



}
