/*
 * Handles the gacha screen's button callbacks and the electric draw animation that surrounds a
 * pull. Most handlers read a numeric ID from the clicked GameObject's name and pass it to
 * ConfirmGacha, DoRecurit, LoadGacha or a web page. After the player touches the screen,
 * ShowResult lights the resume effects and then calls B_SkipElectric. B_SkipElectric stops the
 * electric coroutine and, if there are results, starts a UI_Meet animation whose callback is
 * OnAniFinish, which opens the result panel or goes straight to B_ResultOK. PreWarmElectric and
 * EndPreWarm run as a pair, with mIsPreWarm set between them.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class UI_Gashapon : UISingleton<UI_Gashapon>
{
  /// <summary>
  /// Builds the confirmation text for a recruit. consumeType picks the currency text (1 gives
  /// common string 2, 2 gives 15003, anything else 15004), and this text is appended to the price.
  /// For TenGacha, a rookie path is used when consumeType is 1 and rookie hires remain. Failing
  /// that, a step path is used when the saved Step is 0 to 2 and has a positive price; otherwise
  /// TenGachaPrice applies. Recruit types other than OneGacha and TenGacha leave the price at 0.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private string GetGachaRecuritMsg(TGachaMachine gachaMachine, UI_Gashapon.ERecuritType recuritType, ushort consumeType)
  {
    int price = 0;
    string stepMsg = string.Empty;
    string commStr = string.Empty;
    TGachaSave gachaSave = GFunction.GetGachaSave(gachaMachine.GachaID);
    if (consumeType == (ushort) 1)
      commStr = GFunction.GetCommStr(2);
    else if (consumeType == (ushort) 2)
      commStr = GFunction.GetCommStr(15003);
    else
      commStr = GFunction.GetCommStr(15004);
    if (recuritType == UI_Gashapon.ERecuritType.OneGacha)
    {
      price = (int) gachaMachine.OneGachaPrice;
    }
    else if (recuritType == UI_Gashapon.ERecuritType.TenGacha)
    {
      if (consumeType == (ushort) 1 && mRookieHireTimes > 0)
      {
        int hireOrder = 0;
        // The count maps in reverse to the displayed order. For example, mRookieHireTimes 2 takes
        // mRookiePrice[1] and shows order 2, while 3 takes mRookiePrice[2] and shows order 1.
        price = (int) mRookiePrice[mRookieHireTimes - 1];
        if (mRookieHireTimes == 3)
          hireOrder = 1;
        else if (mRookieHireTimes == 2)
          hireOrder = 2;
        else if (mRookieHireTimes == 1)
          hireOrder = 3;
        stepMsg = "輦炃痢慯獤偄媔賆緀蘱賆縬昨颌锠端璼锠偬濐磰睨甠銌踼赬堞砄稈磰璼稤锴偘賢戬綄著憰呼跤稀睌笜芙銌锴璬露璼睌縬砐副未褸守蠨獤銌煐唀醈砨戬訌笜偈饐銌緐厈値砨笜值呼踼戬硌鉰騌飙锸烀昲厸餜騲汘憤慜颰楶輦醀婰戬圬賆緀墖烀僸珈躰礨陀飨欬鹄餈緸默甮暜銈珸旑諎幙婈麈蚑砬叐疤暔畐犍巜姼暨銈琯幠鄜縨婸晈碈擘噈犰욹쥸纬扜양醤砼甐罜坸禜罼呔긴뫰嬻橺洐飔媸游늴诜晠陳阨阤浸癰攔嚐峨偔迈袰殜苈刔婬陀禜姌紨臒花淘杼怬岴歘涠陉倗茽棢畵伌蠬밑탤瀉劇裑ꠀ맀" + string.Format(GFunction.GetCommStr(15059), (object) hireOrder, (object) price);
      }
      else if (gachaSave.Step >= 0 && gachaSave.Step < 3 && gachaMachine.TenTimesPrice[(int) gachaSave.Step] > 0)
      {
        price = (int) gachaMachine.TenTimesPrice[(int) gachaSave.Step];
        // The displayed step is one-based, so a saved Step of 0 is shown as step 1 with
        // TenTimesPrice[0].
        stepMsg = "輦炃痢慯獤偄媔賆緀蘱賆縬昨颌锠端璼锠偬濐磰睨甠銌踼赬堞砄稈磰璼稤锴偘賢戬綄著憰呼跤稀睌笜芙銌锴璬露璼睌縬砐副未褸守蠨獤銌煐唀醈砨戬訌笜偈饐銌緐厈値砨笜值呼踼戬硌鉰騌飙锸烀昲厸餜騲汘憤慜颰楶輦醀婰戬圬賆緀墖烀僸珈躰礨陀飨欬鹄餈緸默甮暜銈珸旑諎幙婈麈蚑砬叐疤暔畐犍巜姼暨銈琯幠鄜縨婸晈碈擘噈犰욹쥸纬扜양醤砼甐罜坸禜罼呔긴뫰嬻橺洐飔媸游늴诜晠陳阨阤浸癰攔嚐峨偔迈袰殜苈刔婬陀禜姌紨臒花淘杼怬岴歘涠陉倗茽棢畵伌蠬밑탤瀉劇裑ꠀ맀" + string.Format(GFunction.GetCommStr(15050), (object) (gachaSave.Step + 1), (object) gachaMachine.TenTimesPrice[(int) gachaSave.Step]);
      }
      else
      {
        price = (int) gachaMachine.TenGachaPrice;
      }
    }
    // The price text and the recruit type's integer value fill common string 15002. stepMsg stays
    // empty unless the rookie or step branch ran.
    return string.Format(GFunction.GetCommStr(15002), (object) (price.ToString() + commStr), (object) (int) recuritType) + "輦炃痢慯獤偄媔賆緀蘱賆縬昨颌锠端璼锠偬濐磰睨甠銌踼赬堞砄稈磰璼稤锴偘賢戬綄著憰呼跤稀睌笜芙銌锴璬露璼睌縬砐副未褸守蠨獤銌煐唀醈砨戬訌笜偈饐銌緐厈値砨笜值呼踼戬硌鉰騌飙锸烀昲厸餜騲汘憤慜颰楶輦醀婰戬圬賆緀墖烀僸珈躰礨陀飨欬鹄餈緸默甮暜銈珸旑諎幙婈麈蚑砬叐疤暔畐犍巜姼暨銈琯幠鄜縨婸晈碈擘噈犰욹쥸纬扜양醤砼甐罜坸禜罼呔긴뫰嬻橺洐飔媸游늴诜晠陳阨阤浸癰攔嚐峨偔迈袰殜苈刔婬陀禜姌紨臒花淘杼怬岴歘涠陉倗茽棢畵伌蠬밑탤瀉劇裑ꠀ맀" + string.Format("獢礲欌ᐜ漼fଠ駙퀐益妀散ऀᎬ㤰䑐碌蚢䡈輓녀粝䖀੠汢懢଀ᝬ♯漯禢䉐퀐溓쿼偁丠᷼ﷀ劑Ⴌ颓嶯뗮̿跓뺀䄀믨", (object) stepMsg);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void OnAniFinish()
  {
    // Hides the prize display and brings back the background and any existing main top and bottom
    // bars before showing results.
    GameObjectUtil.SetGobjActive(mPrizeObj, false);
    GameObjectUtil.SetGobjActive(mPrizeParent, false);
    mBackground.SetActive(true);
    if (MonoSingleton<UI_MainBottom>.IsExist)
      ((Component) MonoSingleton<UI_MainBottom>.Inst).gameObject.SetActive(true);
    if (MonoSingleton<UI_MainTop>.IsExist)
      ((Component) MonoSingleton<UI_MainTop>.Inst).gameObject.SetActive(true);
    // A single result skips the scrolling list and closes at once through B_ResultOK.
    if (mResultList.Count == 1)
    {
      B_ResultOK();
      return;
    }
    GameObjectUtil.SetGobjActive(mGetObj, true);
    GameObjectUtil.SetGobjActive(mSlideParent, true);
    ((Component) mResultPanel).gameObject.SetActive(true);
    // Resets both panels' clip offsets, clip regions and positions to the stored regions, so each
    // new result list opens at its starting scroll position.
    mResultPanel.clipOffset = Vector2.zero;
    mResultPanel.baseClipRegion = mResultClipRegion;
    ((Component) mResultPanel).transform.localPosition = Vector3.zero;
    mResultContainPanel.clipOffset = Vector2.zero;
    mResultContainPanel.baseClipRegion = mResultContainClipRegion;
    ((Component) mResultContainPanel).transform.localPosition = Vector3.zero;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void PreWarmElectric()
  {
    mIsPreWarm = true;
    // Moves the effect 100000 units up so it can be active without being seen, and widens the
    // camera to 179 degrees during the warm-up.
    TransformUtil.SetLocalPositionY(mGashponEletric.transform, 100000f);
    // The sound child is turned off here so the warm-up plays silently; EndPreWarm turns it back
    // on.
    mEletricSoundObj = GameObjectUtil.FindChildGameObjectByName(mEletricAni, "ele_anim_00_00_Prefab/ele_02_obj");
    mEletricSoundObj.SetActive(false);
    mEletricCam = GameObjectUtil.FindChildGameObjectByName(mEletricAni, "ele_cam0").GetComponent<Camera>();
    mEletricCam.fieldOfView = 179f;
    GameObjectUtil.FindChildGameObjectByName(mEletricAni, "name1").SetActive(false);
    GameObjectUtil.FindChildGameObjectByName(mEletricAni, "ele_anim_00_00_Prefab/ele_02_anim").SetActive(false);
    GameObjectUtil.FindChildGameObjectByName(mEletricAni, "ele_anim_00_00_Prefab").SetActive(false);
    mEletricAni.SetActive(true);
    mGashponEletric.SetActive(true);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void EndPreWarm()
  {
    mEletricAni.SetActive(false);
    mGashponEletric.SetActive(false);
    TransformUtil.SetLocalPositionY(mGashponEletric.transform, 0.0f);
    // After the warm-up the effect is parked at Y 0 and X -5000, not at its original place.
    TransformUtil.SetLocalPositionX(mGashponEletric.transform, -5000f);
    mEletricSoundObj.SetActive(true);
    GameObjectUtil.FindChildGameObjectByName(mEletricAni, "name1").SetActive(true);
    GameObjectUtil.FindChildGameObjectByName(mEletricAni, "ele_anim_00_00_Prefab/ele_02_anim").SetActive(true);
    GameObjectUtil.FindChildGameObjectByName(mEletricAni, "ele_anim_00_00_Prefab").SetActive(true);
    mEletricCam.fieldOfView = 50f;
    // The loop runs over mLeftResume.Length and also indexes mRightResume, so the right array must
    // be at least as long as the left one.
    for (int i = 0; i < mLeftResume.Length; ++i)
    {
      AutoPlaySound(mRightResume[i]);
      AutoPlaySound(mLeftResume[i]);
    }
    mIsPreWarm = false;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void B_ScrollUp()
  {
    // Shifts the button list by 160 units, clamps it within bounds, and then refreshes the scroll
    // arrows through SetScrollBtn.
    mBtnScrollView.MoveRelative(new Vector3(0.0f, -160f, 0.0f));
    mBtnScrollView.RestrictWithinBounds(true);
    mBtnScrollView.UpdatePosition();
    SetScrollBtn();
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void B_ScrollDown()
  {
    mBtnScrollView.MoveRelative(new Vector3(0.0f, 160f, 0.0f));
    mBtnScrollView.RestrictWithinBounds(true);
    mBtnScrollView.UpdatePosition();
    SetScrollBtn();
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void B_GachaBtn(GameObject gObj)
  {
    ushort result = 0;
    // Names that are not ushort numbers are ignored.
    if (!ushort.TryParse(gObj.name, out result))
      return;
    TGachaMachine gachaMachine = GFunction.GetGachaMachine(result);
    int stageFin = (int) gachaMachine.StageFin;
    // A machine with a positive StageFin stays locked until that stage is fully cleared, and a
    // message naming the stage is shown. This check runs before the same-ID check, so even the
    // current machine shows the message if it is locked.
    if (stageFin > 0 && !GFunction.ChkStageAllClear(stageFin))
    {
      MonoSingleton<UI_MsgBox>.Inst.ShowOneBtnMsg(string.Format(GFunction.GetCommStr(15008), (object) GFunction.GetStageName(stageFin)), (UI_MsgBox.MsgBoxEvt) null);
      return;
    }
    // Clicking the machine that is already loaded does not reload it.
    if ((int) mCurGachaID == (int) result)
      return;
    mCurGachaID = result;
    LoadGacha(gachaMachine);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void B_WebPage(GameObject gObj)
  {
    int result = 0;
    // Only a positive integer name is used; it is the key for the gacha string opened as a URL.
    if (!int.TryParse(((Object) gObj).name, out result) || result <= 0)
      return;
    string content = GFunction.GetGachaStr(result);
    Application.OpenURL(content);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void B_FrontPage()
  {
    ReloaHomePage();
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void B_TouchResume(GameObject gObj)
  {
    CoroutineManager.StartCoroutineEx(ShowResult(), false);
  }

  /// <summary>
  /// After the touch, one pair of resume effects is lit per result (each plays the hit sound when
  /// enabled), then the animation closes as the skip button closes it.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private System.Collections.IEnumerator ShowResult()
  {
    mTouchResume.SetActive(false);
    // Lights one pair per result, up to the number of slots, 0.1 s apart. For example, 10 results
    // with 5 slots light 5 pairs over about 0.5 s.
    for (int i = 0; i < mLeftResume.Length && i < mResultList.Count; ++i)
    {
      mLeftResume[i].SetActive(true);
      mRightResume[i].SetActive(true);
      yield return new WaitForSeconds(0.1f);
    }
    B_SkipElectric();
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void B_Step(GameObject gObj)
  {
    ushort result;
    if (ushort.TryParse(gObj.name, out result))
      ConfirmGacha(result, UI_Gashapon.ERecuritType.Step);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void B_OneGacha(GameObject gObj)
  {
    ushort result;
    // Only the part of the name before the first '_' is parsed, so "12_a" gives ID 12.
    if (!ushort.TryParse(((Object) gObj).name.Split('_')[0], out result))
      return;
    // While novice teaching steps 202 to 204 are active, the recruit goes straight to DoRecurit
    // with the ID and 1, skipping the confirmation.
    if (UI_NoviceTeaching.CheckNovice(202, 204))
      DoRecurit(new int[2]{ (int) result, 1 });
    else
      ConfirmGacha(result, UI_Gashapon.ERecuritType.OneGacha);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void B_TenGacha(GameObject gObj)
  {
    ushort result;
    if (ushort.TryParse(((Object) gObj).name.Split('_')[0], out result))
      ConfirmGacha(result, UI_Gashapon.ERecuritType.TenGacha);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void B_PublicNormalOrder(GameObject gObj)
  {
    ushort result;
    if (ushort.TryParse(((Object) gObj).name, out result))
      ConfirmGacha(result, UI_Gashapon.ERecuritType.PublicNormal);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void B_PublicRareOrder(GameObject gObj)
  {
    ushort result;
    if (ushort.TryParse(((Object) gObj).name, out result))
      ConfirmGacha(result, UI_Gashapon.ERecuritType.PublicRare);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void B_PrivateNormalOrder(GameObject gObj)
  {
    ushort result;
    if (ushort.TryParse(((Object) gObj).name, out result))
      ConfirmGacha(result, UI_Gashapon.ERecuritType.PrivateNormal);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void B_PrivateRareOrder(GameObject gObj)
  {
    ushort result;
    if (ushort.TryParse(((Object) gObj).name, out result))
      ConfirmGacha(result, UI_Gashapon.ERecuritType.PrivateRare);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void B_Prepaid()
  {
    UI_Store.OpenStore(EEntryType.Crystal, null);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void B_ResultOK()
  {
    // Clearing mHasBonus means the lucky bag opens only once per bonus.
    if (mHasBonus)
    {
      UI_LuckyBag.SetTitle(true);
      MonoSingleton<UI_LuckyBag>.Inst.Show(true);
      mHasBonus = false;
    }
    GameObjectUtil.SetGobjActive(mHomeBtn, true);
    GameObjectUtil.SetGobjActive(mPrepaidBtn, true);
    GameObjectUtil.SetGobjActive(mDragScrollBar, true);
    SetScrollBtn();
    GameObjectUtil.SetGobjActive(mBtnPanel, true);
    GameObjectUtil.SetGobjActive(((Component) mGachaPanel).gameObject, true);
    ((Component) mResultPanel).gameObject.SetActive(false);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void B_SkipElectric()
  {
    // Stops the coroutine held in mElectricCoroutine first, so the animation cannot go on after
    // the skip.
    CoroutineManager.StopCustomCoroutineEx(mElectricCoroutine);
    mTouchResume.SetActive(false);
    mEletricAni.SetActive(false);
    MonoSingleton<AudioSys>.Inst.StopAllSound();
    // UI_Meet is started only when there are results, and OnAniFinish is reached only through this
    // path.
    if (mResultList.Count > 0)
    {
      MonoSingleton<UI_Meet>.Inst.Meet(EMeetType.Gacha, new System.Action(OnAniFinish), null);
      mPrizeObj.SetActive(false);
      mPrizeParent.SetActive(false);
    }
    mSkipEletricBtn.SetActive(false);
    mGashponEletric.SetActive(false);
  }
}
