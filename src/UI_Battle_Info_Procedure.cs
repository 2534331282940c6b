/*
 * Supports the battle UI with a damage-popup struct and several coroutines. The struct caches its
 * labels and sprites and stops its tweens. The coroutines poll a slider until it is released, swap
 * the battle background, assign a character texture, and time the start, wave and boss
 * presentation. Both asset loaders use an object from RMSPreLoadMgr when it has one and otherwise
 * yield on an RMS load; either way they call DelObj on the ResObj at the end. The texture
 * coroutine fills mDic_CharTexture2D_Save, which is created on first use and keyed by character
 * id.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
public partial class UI_Battle : UISingleton<UI_Battle>
{
    public partial struct DamagePrint
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void killAllTweener()
        {
            // Each tween is null-checked, so the popup can be cleared even when some of its tweens
            // were never started.
            if (printPosTweener != null) printPosTweener.Kill();
            if (disappearTweener_move != null) disappearTweener_move.Kill();
            if (disappearTweener_remove != null) disappearTweener_remove.Kill();
            if (printScaleTweener != null) printScaleTweener.Kill();
            if (printPosTweener2 != null) printPosTweener2.Kill();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetValue()
        {
            // Without a root object, the cached labels and sprites keep their previous values.
            // Children are found by exact name, so renaming Text_Yellow, Text_White, Text_Green,
            // Critical_1 or Critical_2 changes what is found.
            if (rootObject != null)
            {
                yellowLabel = GameObjectUtil.FindChildGameObjectByName(rootObject, "Text_Yellow").GetComponent<UILabel>();
                whiteLabel = GameObjectUtil.FindChildGameObjectByName(rootObject, "Text_White").GetComponent<UILabel>();
                greenLabel = GameObjectUtil.FindChildGameObjectByName(rootObject, "Text_Green").GetComponent<UILabel>();
                Critical1 = GameObjectUtil.FindChildGameObjectByName(rootObject, "Critical_1").GetComponent<UISprite>();
                Critical2 = (GameObjectUtil.FindChildGameObjectByName(rootObject, "Critical_2").GetComponent<UISprite>());                
            }
        }
    }

    #region -Set_BGM_Slider-
    [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator _WaitFrame_SetBGMVol()
        {
            // The pressed object is read once when the coroutine starts, so later touches do not
            // change which slider is polled.
            GameObject AA = UICamera.currentTouch.pressed; 
            while (true)
            {
                // While the object is named Set_ALLSliderDown, its value is applied each frame
                // with true. Once it is named Set_ALLSliderUp, the value is applied with false and
                // the loop ends. Any other name just waits another frame.
                if (AA.name == "Set_ALLSliderDown")
                {
                    SetVol(AA.GetComponent<UISlider>().value,true);
                }
                if (AA.name == "Set_ALLSliderUp")
                {
                    SetVol(AA.GetComponent<UISlider>().value, false);
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        }  
        #endregion

    #region -Set_ChangeBG-
    [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator _WaitFrame_SetBG(ushort backgroundId)
        {
            string key = GFunction.GetBattleBackgroundStr(backgroundId);

            ResObj resObj = new ResObj();
            // A preloaded object skips the load yield, so the swap can happen in the same frame
            // the coroutine starts.
            if (RMSPreLoadMgr.GetResObj(key) != null)
            {
                resObj.loadedObj = RMSPreLoadMgr.GetResObj(key);
            }
            else
            {
                yield return MonoSingleton<RMS>.Inst.LoadEx(key, resObj);
            }
            // Old background children are destroyed only after a new asset is available, so a
            // failed load leaves the current background in place.
            if (resObj.loadedObj != null)
            {
                List<GameObject> _bgscan_delete = TransformUtil.GetAllChild(this.mBackgroundSet_BG, false);
                for (int i = 0; i < _bgscan_delete.Count; i++)
                {
                    UnityEngine.Object.Destroy(_bgscan_delete[i]);
                }

                var instantiateBG = UnityEngine.Object.Instantiate(resObj.loadedObj as GameObject);
                TransformUtil.SetParent(instantiateBG, this.mBackgroundSet_BG);
                instantiateBG.transform.localPosition = Vector3.zero;
            }
            resObj.DelObj();
        }
  
      
        #endregion

    #region -Set_PlayerSprite-

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator _WaitFrame_SetCharTexture(string resName, UITexture uiTex, ushort charId)
        {
            ResObj resObj = new ResObj();
            if (RMSPreLoadMgr.GetResObj(resName) != null)
            {
                resObj.loadedObj = RMSPreLoadMgr.GetResObj(resName);
            }
            else
            {
                yield return MonoSingleton<RMS>.Inst.LoadEx(resName, resObj);
            }
            // The texture is applied only if uiTex.mWhatINeed still equals resName, so a load that
            // finishes after the wanted name has changed is not shown.
            if (uiTex.mWhatINeed.Equals(resName))
            {
                uiTex.mainTexture = (resObj.loadedObj as Texture);
                uiTex.alpha = 1;
                if (mDic_CharTexture2D_Save == null)
                {
                    mDic_CharTexture2D_Save = new Dictionary<ushort, Texture2D>();
                }
                // Only the first texture stored for a character id is kept; later ones for the
                // same id are not added.
                if (!mDic_CharTexture2D_Save.ContainsKey(charId))
                {
                    mDic_CharTexture2D_Save.Add(charId, (Texture2D)resObj.loadedObj);
                }
            }
            resObj.DelObj();
        }
        #endregion

    #region RoundEffect

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator _WaitFrame_FirstBGMPlayAndBattleBegin()
        {
            OpenFireStartEffect(this.gameObject);

            // The victory-conditions panel is hidden two seconds after the start effect opens.
            yield return new WaitForSeconds(2f);
            GameObjectUtil.SetGobjActive(mInfo_Start1_VictoryConditions, false);
        }
      
        #endregion

    #region bossEffect ShowUI
        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator _WaitFrame_BossTimmingAndFire(bool HaveBoss)
        {
            yield return new WaitForSeconds(1.5f);

            GameObjectUtil.SetGobjActive(mInfo_Wave, false);
            // FirstDoFire runs in both cases; the boss effect is opened first only when HaveBoss
            // is true.
            if (HaveBoss)
            {
                OpenBossEffect();

                FirstDoFire();
            }
            else
            {
                FirstDoFire();
            }
        }
  
        #endregion

    #region After Battle OpenUI_ResultScene 
        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator _WaitFrame_CanStartBossFirst()
        {
            yield return new WaitForSeconds(1.5f);
            // The effects object is hidden only if it is still active after 1.5 seconds. Wave
            // control runs only when BattleSys.maxWave is greater than one, and it is passed
            // mOneWaveHaveBoss.
            if (UI_Battle.Inst.mInfo_Start2_FightingBeganEffects.activeSelf)
            {
                GameObjectUtil.SetGobjActive(mInfo_Start2_FightingBeganEffects, false);
            }
            if (BattleSys.maxWave > 1)
            {
                UIport_WaveControl(mOneWaveHaveBoss);
            }
        }
        #endregion

    #region DisplayResultScene-WaitFive-
        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator _WaitFrame_WaitFiveSceonds()
        {
            // The coroutine only waits two seconds, so a caller that yields on it gets a
            // two-second pause.
            yield return new WaitForSeconds(2f);
        }
        #endregion
}
