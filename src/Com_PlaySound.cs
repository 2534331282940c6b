/*
 * Plays sound effect mSoundEffId through the AudioSys singleton once at Start and on each RePlay.
 */
using UnityEngine;

public class Com_PlaySound : MonoBehaviour
{
    public int mSoundEffId;

    private void Start()
    {
        RePlay();
    }

    public void RePlay()
    {
        MonoSingleton<AudioSys>.Inst.PlaySound(mSoundEffId);
    }
}
