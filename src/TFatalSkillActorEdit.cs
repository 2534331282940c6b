/*
 * Editor form of one character taking part in a fatal skill: a character id and the list of effect
 * ids it uses. Copy and ConvertToEdit both allocate a new subIdAy and copy the ints across, so the
 * result never shares its array with the source.
 */
using System;
using System.Linq;

[Serializable]
public struct TFatalSkillActorEdit {

    public int					charId;					// キャラID
    public int[]				subIdAy;				// キャラが使うエフェクトID

    // コンストラクタ
    [System.Runtime.
    CompilerServices.
    MethodImpl(System.Runtime.CompilerServices.
    MethodImplOptions.NoInlining)]

    public TFatalSkillActorEdit(bool iFlag) 
    {

        // 0で初期化
        charId = 0;
        // Starts with an empty array rather than null, since Copy and ConvertToEdit read
        // subIdAy.Length on their source.
        subIdAy = new int[0];

    }

    /// <summary>
    /// コピー
    /// </summary>
    [System.Runtime.
    CompilerServices.
    MethodImpl(System.Runtime.CompilerServices.
    MethodImplOptions.NoInlining)]

    public static void	Copy(ref TFatalSkillActorEdit from, ref TFatalSkillActorEdit to) 
    {
        to.charId = from.charId;

        // カウンタ
        int i = 0;

        // 配列を合わせる
        to.subIdAy = new int[from.subIdAy.Length];

        // 全てコピー
        for (i = 0; i < to.subIdAy.Length; i++) {
            to.subIdAy[i] = from.subIdAy[i];
        }
    }



    [System.Runtime.
    CompilerServices.
    MethodImpl(System.Runtime.CompilerServices.
    MethodImplOptions.NoInlining)]

    public static TFatalSkillActorEdit ConvertToEdit(TFatalSkillActor iData) 
    {
        // 変換先
        TFatalSkillActorEdit to = new TFatalSkillActorEdit();

        to.charId = iData.charId;

        // カウンタ
        int i = 0;

        // 配列を合わせる
        to.subIdAy = new int[iData.subIdAy.Length];

        // 全てコピー
        for (i = 0; i < to.subIdAy.Length; i++)
        {
            to.subIdAy[i] = iData.subIdAy[i];
        }

        return to;

    }


    [System.Runtime.
    CompilerServices.
    MethodImpl(System.Runtime.CompilerServices.
    MethodImplOptions.NoInlining)]

    public string DisplayStr()
    {
        string str = string.Empty;

        // Only charId is shown; e.g. charId 12 gives "12", and subIdAy does not appear.
        str += charId + "";

        return str;
    }
}
