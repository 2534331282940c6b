/*
 * Plays music track mBgmId through the AudioSys singleton whenever enabled or when RePlay is
 * called.
 */
using UnityEngine;

public class Com_PlayMusic : MonoBehaviour
{
    public int mBgmId;

    private void OnEnable()
    {
        RePlay();
    }

    public void RePlay()
    {
        MonoSingleton<AudioSys>.Inst.PlayMusic(mBgmId);
    }
}
