/*
 * Sets up a scene whose Awake starts a coroutine that initializes Live2D, loads character,
 * town-talk and battle data, then loads and shows the sensor-edit UI, while each frame advances
 * the game clock and passes it to Live2D.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Live2DSensorEditScene : MonoBehaviour
{
    private void Awake()
    {
        CoroutineManager.StartCoroutineEx(this.DoStart(), false);
    }

    private void Start()
    {
    }

    private void Update()
    {
        GFunction.UpdateGameSec(Time.deltaTime);
        // Runs after the game clock update above, so Live2D reads this frame's milliseconds.
        live2d.UtSystem.setUserTimeMSec(GData.mGameMSec);
    }

    public IEnumerator DoStart()
    {
        // Live2D is initialized before any data or UI loading begins.
        live2d.Live2D.init();

        yield return GData.LoadStructData<ushort, TCharStrData>(X4vckRISblwYfhcLu1.yMs8kGHnxK8u8PsnAJ.D75ygOBQH(100242), true, GData.mCharStrDic);

        yield return GData.LoadHomeTownTalkData();

        // The screen names the town's character's model through its battle record (GetCharPicName).
        yield return GData.LoadBattleCharData();

        // The UI is loaded only if no instance exists yet; Show runs in both cases.
        if (!MonoSingleton<UI_Live2DSensorEdit>.IsExist)
        {
            yield return MonoSingleton<UI_Live2DSensorEdit>.Inst.LoadUI();
        }

        MonoSingleton<UI_Live2DSensorEdit>.Inst.Show(true);

        yield break;
    }
}
