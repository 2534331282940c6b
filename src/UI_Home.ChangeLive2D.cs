/*
 * Coroutine that swaps the home screen's Live2D character when the room changes. After one
 * transition delay it hides every model, then takes the cached model for the requested scene, or
 * loads it if the slot is empty, and shows it. After a second delay it calls OnTouchEvent if that
 * scene is still active. Several scenes share one model slot. The Morale scene only shows the
 * model and touch object it already has, without loading or touching.
 */
using System.Collections;
using UnityEngine;

public partial class UI_Home : UISingleton<UI_Home> {
    private IEnumerator ChangeLive2D(EHomeScene scene) {
        // Waiting first lets the menu transition finish before any model is hidden; the active
        // scene can change during this wait.
        yield return new WaitForSeconds(MENU_DISPLAY_TRANSITION_TIME);
        this.HideAllL2DModel();
        switch (scene) {
            case EHomeScene.None:
            case EHomeScene.Main:
                if (this.mLive2DModelMain == null) {
                    // CheckDuplicateL2DModel may fill the slot from a model that already exists,
                    // which is why the null test is repeated before loading.
                    this.CheckDuplicateL2DModel(scene);
                    if (this.mLive2DModelMain == null) {
                        // Loading uses GetActiveScene() rather than scene, so if the room changed
                        // during the wait this slot can stay null and the check after the switch
                        // ends the coroutine.
                        yield return this.LoadLive2D(this.GetActiveScene(), false);
                    }
                }
                this.mLive2DCurrent = this.mLive2DModelMain;
                break;

            case EHomeScene.Lounge:
                if (this.mLive2DModelLounge == null) {
                    this.CheckDuplicateL2DModel(scene);
                    if (this.mLive2DModelLounge == null) {
                        yield return this.LoadLive2D(this.GetActiveScene(), false);
                    }
                }
                this.mLive2DCurrent = this.mLive2DModelLounge;
                break;

            // All five of these scenes share the InfoCenter model slot.
            case EHomeScene.InfoCenter:
            case EHomeScene.ConquerWar:
            case EHomeScene.RankWar:
            case EHomeScene.ExploreTeam:
            case EHomeScene.BountyMission:
                if (this.mLive2DModelInfoCenter == null) {
                    this.CheckDuplicateL2DModel(scene);
                    if (this.mLive2DModelInfoCenter == null) {
                        yield return this.LoadLive2D(this.GetActiveScene(), false);
                    }
                }
                this.mLive2DCurrent = this.mLive2DModelInfoCenter;
                break;

            case EHomeScene.Laboratory:
                if (this.mLive2DModelLaboratory == null) {
                    this.CheckDuplicateL2DModel(scene);
                    if (this.mLive2DModelLaboratory == null) {
                        yield return this.LoadLive2D(this.GetActiveScene(), false);
                    }
                }
                this.mLive2DCurrent = this.mLive2DModelLaboratory;
                break;

            case EHomeScene.Infirmary:
                if (this.mLive2DModelInfirmary == null) {
                    this.CheckDuplicateL2DModel(scene);
                    if (this.mLive2DModelInfirmary == null) {
                        yield return this.LoadLive2D(this.GetActiveScene(), false);
                    }
                }
                this.mLive2DCurrent = this.mLive2DModelInfirmary;
                break;

            // Morale never loads; if its model is null nothing is shown, and in every case the
            // coroutine ends without a touch event.
            case EHomeScene.Morale:
                this.mLive2DCurrent = this.mLive2DModelMorale;
                if (this.mLive2DCurrent != null) {
                    this.mLive2DCurrent.Visible = true;
                }
                if (this.mTouch2DModelMorale != null) {
                    GameObjectUtil.SetGobjActive(this.mTouch2DModelMorale.gameObject, true);
                }
                yield break;

            // Scenes not listed leave every model hidden.
            default:
                yield break;
        }

        if (this.mLive2DCurrent == null) {
            yield break;
        }
        // Hiding again before showing keeps only the chosen model visible, even if another model
        // was shown while this coroutine was waiting.
        this.HideAllL2DModel();
        this.mLive2DCurrent.Visible = true;
        // The scene may have changed during the waits and loads above. GetActiveScene() is compared again so
        // that a stale coroutine shows the model for GetActiveScene() rather than firing a touch on the wrong
        // room.
        if (this.GetActiveScene() == scene) {
            yield return new WaitForSeconds(MENU_DISPLAY_TRANSITION_TIME);
            this.OnTouchEvent(256);
        }
        else {
            this.HideAllL2DModel();
            // Visibility is restored for the scene that is active now, not for the scene this
            // coroutine was started with.
            this.SetLive2DCharVisibility(this.GetActiveScene());
        }
    }
}
