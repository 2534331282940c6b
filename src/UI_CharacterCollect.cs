/*
 * Shows the character collection as a scrolling four-column grid of character cards, drawn by a
 * fixed pool of 24 recycled icon objects. OnLoadComplete finds the UI children by name, clones the
 * icon template into the pool and prepares the class, star and scroll-type filter buttons. Each
 * time the page is shown, the full list is rebuilt from GData, the stored sort and filter settings
 * are read, and ApplyFilter filters and sorts into the filtered list. SetupScrollView then sizes
 * the scroll area and restores the scroll fraction saved in a static field when the page was last
 * hidden. From then on, Update calls UpdateIconPos every frame, which moves pooled icons onto
 * newly visible rows.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class UI_CharacterCollect : UISingleton<UI_CharacterCollect>
{
  private const int ICON_CELL_HEIGHT = 155;
  private const int ICON_CELL_WIDTH = 155;
  private const int ICON_NUM_PER_ROW = 4;
  private const int ICON_ROW_COUNT = 6;
  /// <summary>
  /// Pool size: 4 columns times 6 rows, matching the literal 24 used for the pool array and the
  /// ring arithmetic in UpdateIconPos.
  /// </summary>
  private const int ICON_COUNT = 24;
  private const int STAR_ICON_NUM = 5;
  /// <summary>
  /// Scroll filter types 1 to 3 match the cases in SetupScrollFilter and the scroll-type button
  /// index plus one.
  /// </summary>
  private const int SCROLL_FILTER_TYPE_BIRTH = 1;
  private const int SCROLL_FILTER_TYPE_ILLUSTRATOR = 2;
  private const int SCROLL_FILTER_TYPE_VOCAL = 3;
  /// <summary>
  /// Static, so it outlives a page instance: a scroll fraction written on hide, passed to
  /// SetDragAmount on show, and zeroed by ResetState.
  /// </summary>
  private static float mScrollPosSave;
  /// <summary>
  /// Rows needed for the filtered list, rounded up, so 10 cards give 3 rows.
  /// </summary>
  private int mCurrentRowCount;
  /// <summary>
  /// Y of the top edge of the clip region in panel space (half the clip height plus its centre),
  /// used as the origin for every row position.
  /// </summary>
  private float mTopOffset;
  /// <summary>
  /// First grid row the pool currently shows; -1 guarantees the next comparison in UpdateIconPos
  /// differs.
  /// </summary>
  private int mCurrentStartRow;
  /// <summary>
  /// Keeps Update from touching the scroll view before OnLoadComplete has found it.
  /// </summary>
  private bool mIsInitialized;
  private static bool[] mCurrentClassFilterState;
  private static bool[] mCurrentStarFilterState;
  private TSortFilterDataSave mSortData;
  private BoxCollider mOpenFilterBtn;
  private GameObject mQuantityRoot;
  private UILabel mQuantityLabel1;
  private UILabel mQuantityLabel2;
  private UILabel mFilterTypeLabel;
  private UILabel mFilterNameLabel;
  /// <summary>
  /// Index 0 is the "all classes" toggle and indices 1 to 5 are single classes; SetClassFilter
  /// keeps index 0 equal to the AND of the others.
  /// </summary>
  private bool[] mClassFilterState;
  private bool[] mStarFilterState;
  /// <summary>
  /// Number of stars currently lit, from 0 (none) to 5.
  /// </summary>
  private int mStarFilterIdx;
  private int mScrollFilterType;
  private UI_CharacterCollect.IconObject[] mCardIconAy;
  /// <summary>
  /// The start and end marker objects give the scroll view its content height, since the pooled
  /// icons alone never span the whole list.
  /// </summary>
  private GameObject mScrollStartObject;
  private GameObject mScrollEndObject;
  private UIScrollView mIconScrollView;
  private List<TCardCollectDisplayInfo> mCardCollectFullList;
  /// <summary>
  /// Clones of the full-list entries that passed ApplyFilter, in display order; icon names and
  /// clicks index into this list.
  /// </summary>
  private List<TCardCollectDisplayInfo> mCardCollectFilteredList;
  private GameObject mFilterRoot;
  private BoxCollider[] mClassBtnAy;
  private UISprite[] mClassSpriteAy;
  private BoxCollider[] mStarBtnAy;
  private UIButtonColor[] mStarSpriteAy;
  private Color mStarDisabledColor;
  private Color mStarPressColor;
  private Color mStarNormalColor;
  private Com_GridScrollList mScrollFilter;
  private BoxCollider[] mScrollTypeBtnAy;
  private UIButton[] mScrollTypeSpriteAy;
  private Color mScrollTypeDisabledColor;
  private Color mScrollTypePressColor;
  private Color mScrollTypeNormalColor;
  private UILabel[] mScrollTypeLabelAy;
  private Color mScrollTypeLabelOnColor;
  private Color mScrollTypeLabelOffColor;
  private BoxCollider mOkBtn;
  private BoxCollider mCloseBtn;

  [MethodImpl(MethodImplOptions.NoInlining)]
  static UI_CharacterCollect()
  {
    // Sized to match the 6 class buttons and the 5 star buttons built in OnLoadComplete.
    UI_CharacterCollect.mCurrentClassFilterState = new bool[6];
    UI_CharacterCollect.mCurrentStarFilterState = new bool[5];
  }

  /// <summary>
  /// Finds every child by name, so renaming prefab objects breaks it. mIsInitialized is set last so
  /// Update never runs on half-built state.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  protected override void OnLoadComplete()
  {
    this.mOpenFilterBtn = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "OPEN_FILTER_BTN").GetComponent<BoxCollider>();
    UIEventListener.Get(((Component) this.mOpenFilterBtn).gameObject).onClick = new UIEventListener.VoidDelegate(this.OnOpenFilterBthClick);
    this.mQuantityRoot = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "QUANTITY_ROOT");
    this.mQuantityLabel1 = GameObjectUtil.FindChildGameObjectByName(this.mQuantityRoot, "Quantity_label1").GetComponent<UILabel>();
    this.mQuantityLabel2 = GameObjectUtil.FindChildGameObjectByName(this.mQuantityRoot, "Quantity_label2").GetComponent<UILabel>();
    this.mFilterTypeLabel = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "FilterType_label").GetComponent<UILabel>();
    this.mFilterNameLabel = GameObjectUtil.FindChildGameObjectByName(((Component) this.mFilterTypeLabel).gameObject, "FilterName_label").GetComponent<UILabel>();
    this.mIconScrollView = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(this.gameObject, "icons"), "scroll_panel").GetComponent<UIScrollView>();
    this.mCardIconAy = new UI_CharacterCollect.IconObject[24];
    // Slot 0 wraps the template itself; slots 1 to 23 are clones of it.
    this.mCardIconAy[0] = new UI_CharacterCollect.IconObject(GameObjectUtil.FindChildGameObjectByName(((Component) this.mIconScrollView).gameObject, "ICON_TEMPLATE"));
    UIEventListener.Get(this.mCardIconAy[0].rootObj).onClick = new UIEventListener.VoidDelegate(this.OnCardIconClick);
    for (int index = 1; index < this.mCardIconAy.Length; ++index)
    {
      this.mCardIconAy[index] = new UI_CharacterCollect.IconObject(UnityEngine.Object.Instantiate<GameObject>(this.mCardIconAy[0].rootObj));
      // Assigning transform.parent keeps the world transform, so the template's local scale is
      // copied back to keep clones the same size.
      this.mCardIconAy[index].rootObj.transform.parent = this.mCardIconAy[0].rootObj.transform.parent;
      this.mCardIconAy[index].rootObj.transform.localScale = this.mCardIconAy[0].rootObj.transform.localScale;
      UIEventListener.Get(this.mCardIconAy[index].rootObj).onClick = new UIEventListener.VoidDelegate(this.OnCardIconClick);
    }
    this.mScrollStartObject = GameObjectUtil.FindChildGameObjectByName(((Component) this.mIconScrollView).gameObject, "StartObject");
    this.mScrollEndObject = GameObjectUtil.FindChildGameObjectByName(((Component) this.mIconScrollView).gameObject, "EndObject");
    // Example: a clip region 900 high centred at y -50 gives a top offset of 400.
    this.mTopOffset = (float) ((double) this.mIconScrollView.panel.finalClipRegion.w / 2.0 + (double) this.mIconScrollView.panel.finalClipRegion.y);
    this.mCardCollectFullList = new List<TCardCollectDisplayInfo>();
    this.mCardCollectFilteredList = new List<TCardCollectDisplayInfo>();
    this.mFilterRoot = GameObjectUtil.FindChildGameObjectByName(this.gameObject, "FILTER_ROOT");
    GameObjectUtil.SetGobjActive(this.mFilterRoot, false);
    this.mClassBtnAy = new BoxCollider[6];
    this.mClassSpriteAy = new UISprite[6];
    this.mClassFilterState = new bool[6];
    for (int index = 0; index < 6; ++index)
    {
      // Each class button is named by its index "0" to "5"; OnClassIconClick parses that name back
      // into the index.
      this.mClassBtnAy[index] = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(this.mFilterRoot, "Panel_Character"), "SceneObj"), "Bg_ClassSort"), index.ToString()).GetComponent<BoxCollider>();
      UIEventListener.Get(((Component) this.mClassBtnAy[index]).gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClassIconClick);
      this.mClassSpriteAy[index] = GameObjectUtil.FindChildGameObjectByName(((Component) this.mClassBtnAy[index]).gameObject, "Bg_ClassSort_2").GetComponent<UISprite>();
    }
    this.mStarBtnAy = new BoxCollider[5];
    this.mStarFilterState = new bool[5];
    this.mStarFilterIdx = 0;
    this.mStarSpriteAy = new UIButtonColor[5];
    for (int index = 0; index < 5; ++index)
    {
      this.mStarBtnAy[index] = GameObjectUtil.FindChildGameObjectByName(this.mFilterRoot, "Star_" + (index + 1).ToString()).GetComponent<BoxCollider>();
      UIEventListener.Get(((Component) this.mStarBtnAy[index]).gameObject).onClick = new UIEventListener.VoidDelegate(this.OnStarIconClick);
      this.mStarSpriteAy[index] = ((Component) this.mStarBtnAy[index]).GetComponent<UIButtonColor>();
    }
    // These defaults are read from star 1 before ResetStarFilter recolours it, so the reset calls
    // must stay after this capture.
    this.mStarNormalColor = this.mStarSpriteAy[0].defaultColor;
    this.mStarDisabledColor = this.mStarSpriteAy[0].disabledColor;
    this.mStarPressColor = this.mStarSpriteAy[0].pressed;
    // The grid list component is added at runtime to the "Data" object and must be initialised
    // before SetupScrollFilter calls SetData.
    this.mScrollFilter = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(this.mFilterRoot, "Panel_Character"), "SceneObj"), "Data").AddComponent<Com_GridScrollList>();
    this.mScrollFilter.Initialize();
    this.mScrollTypeBtnAy = new BoxCollider[3];
    this.mScrollTypeLabelAy = new UILabel[3];
    this.mScrollTypeSpriteAy = new UIButton[3];
    for (int index = 0; index < 3; ++index)
    {
      this.mScrollTypeBtnAy[index] = GameObjectUtil.FindChildGameObjectByName(this.mFilterRoot, "SCROLL_TYPE_BTN_" + (index + 1).ToString()).GetComponent<BoxCollider>();
      UIEventListener.Get(((Component) this.mScrollTypeBtnAy[index]).gameObject).onClick = new UIEventListener.VoidDelegate(this.OnScrollTypeBthClick);
      this.mScrollTypeSpriteAy[index] = ((Component) this.mScrollTypeBtnAy[index]).GetComponent<UIButton>();
      this.mScrollTypeLabelAy[index] = GameObjectUtil.FindChildGameObjectByName(((Component) this.mScrollTypeBtnAy[index]).gameObject, "Sprite_label").GetComponent<UILabel>();
    }
    // The selected look is taken from button 1 and the unselected look from button 2, as they
    // appear in the prefab, before SetupScrollFilter recolours all three.
    this.mScrollTypeNormalColor = this.mScrollTypeSpriteAy[0].defaultColor;
    this.mScrollTypePressColor = this.mScrollTypeSpriteAy[0].pressed;
    this.mScrollTypeDisabledColor = this.mScrollTypeSpriteAy[1].defaultColor;
    this.mScrollTypeLabelOnColor = this.mScrollTypeLabelAy[0].color;
    this.mScrollTypeLabelOffColor = this.mScrollTypeLabelAy[1].color;
    this.mOkBtn = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(this.mFilterRoot, "Panel_Character"), "OkBtn").GetComponent<BoxCollider>();
    this.mCloseBtn = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(this.mFilterRoot, "Panel_Character"), "CloseBtn").GetComponent<BoxCollider>();
    UIEventListener.Get(((Component) this.mCloseBtn).gameObject).onClick = new UIEventListener.VoidDelegate(this.OnCloseFilterBthClick);
    // Initial filter panel state: all classes on, no stars lit, birthplace list with its first
    // entry selected.
    this.ResetClassFilter();
    this.ResetStarFilter();
    this.SetupScrollFilter(1, 0);
    this.mIsInitialized = true;
  }

  /// <summary>
  /// On show, it rebuilds the data, reads the stored settings, filters and lays out the grid. On
  /// hide, it saves the scroll position as a fraction of the scrollable range.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  protected override void OnShow(bool isShow)
  {
    if (isShow)
    {
      this.UpdateInfoData();
      this.mSortData = UI_FilterSortCommon.GetSortData(ESortPage.Character_Collect, new TSortFilterDataSave());
      this.ApplyFilter();
      this.SetupScrollView();
    }
    else
    {
      // Scrollable range is the content height minus one clip height. Example: bounds -2000 to 0
      // and clip height 800 give a range of 1200, so a panel y of 600 saves 0.5.
      Vector4 finalClipRegion = this.mIconScrollView.panel.finalClipRegion;
      Bounds bounds = this.mIconScrollView.bounds;
      float halfHeight = finalClipRegion.w * 0.5f;
      float minY = bounds.min.y + halfHeight;
      float maxY = bounds.max.y - halfHeight;
      UI_CharacterCollect.mScrollPosSave = ((Component) this.mIconScrollView).transform.localPosition.y / (maxY - minY);
    }
  }

  /// <summary>
  /// Runs every frame. UpdateIconPos returns early unless the top visible row has changed.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void Update()
  {
    if (!this.mIsInitialized)
      return;
    this.UpdateIconPos(false);
  }

  /// <summary>
  /// Recomputes the row count, places the start and end markers, forces a full icon refresh and
  /// then restores the saved scroll fraction.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void SetupScrollView()
  {
    this.mCurrentRowCount = this.mCardCollectFilteredList.Count / 4 + (this.mCardCollectFilteredList.Count % 4 <= 0 ? 0 : 1);
    this.mScrollStartObject.transform.localPosition = new Vector3(0.0f, this.mTopOffset);
    this.mCurrentStartRow = -1;
    // The end marker is at least 5 rows below the top, so short lists still get a full-height
    // scroll area. With 3 rows it sits at -775 plus the top offset.
    this.mScrollEndObject.transform.localPosition = new Vector3(0.0f, (float) (Mathf.Max(this.mCurrentRowCount, 5) * -155) + this.mTopOffset);
    this.UpdateIconPos(true);
    // Bounds are recalculated after the markers move; otherwise SetDragAmount would use the old
    // content height.
    this.mIconScrollView.InvalidateBounds();
    this.mIconScrollView.SetDragAmount(0.0f, UI_CharacterCollect.mScrollPosSave, false);
    this.mIconScrollView.SetDragAmount(0.0f, UI_CharacterCollect.mScrollPosSave, true);
  }

  /// <summary>
  /// Treats the 24 icons as a ring buffer covering six rows from startRow. Each slot keeps a fixed
  /// position in the ring, so scrolling by one row only rebinds the four slots whose cards left the
  /// view.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void UpdateIconPos(bool forceUpdate)
  {
    Vector3 localPosition = ((Component) this.mIconScrollView).transform.localPosition;
    // The panel moves up as the list scrolls down, so y divided by the cell height is the top
    // visible row. Example: y 400 gives row 2.
    int startRow = Mathf.FloorToInt(localPosition.y / 155f);
    startRow = Mathf.Max(0, startRow);
    if (this.mCurrentStartRow == startRow && !forceUpdate)
      return;
    if (this.mCurrentRowCount > 6)
    {
      // With more than six rows, the start is clamped so six rows fit. Example: with 10 rows,
      // start row 5 becomes 4 when forced, and without force the current layout is kept.
      if (startRow + 6 > this.mCurrentRowCount)
      {
        if (!forceUpdate)
          return;
        startRow = this.mCurrentRowCount - 6;
      }
    }
    else if (this.mCurrentStartRow == 0 && !forceUpdate)
      return;
    this.mCurrentStartRow = startRow;
    // startIndex is the first visible card and startSlot is its place in the ring. Example: row 7
    // gives card 28 in slot 4.
    int startIndex = startRow * 4;
    int startSlot = startIndex % 24;
    // Slots from startSlot to 23 take cards startIndex onward, so slot 4 shows 28 and slot 23
    // shows 47.
    for (int slot = startSlot; slot < this.mCardIconAy.Length; ++slot)
    {
      int currentIndex = slot + startIndex - startSlot;
      // A slot already showing the right card is left alone unless the layout is forced.
      if (currentIndex != this.mCardIconAy[slot].currentIndex || forceUpdate)
      {
        if (currentIndex < this.mCardCollectFilteredList.Count)
        {
          GameObjectUtil.SetGobjActive(this.mCardIconAy[slot].rootObj, true);
          this.UpdateIcon(ref this.mCardIconAy[slot], currentIndex);
          // Columns centre on x 0 at -232.5, -77.5, 77.5 and 232.5; y is the row's cell centre
          // below the top. Example: card 5 is at (-77.5, -232.5 + top offset).
          this.mCardIconAy[slot].rootObj.transform.localPosition = new Vector3((float) (currentIndex % 4 * 155) - 232.5f, (float) (currentIndex / 4 * -155) - 77.5f + this.mTopOffset);
        }
        else
        {
          // Slots past the list end are hidden and marked -1 so they rebind once a real card maps
          // to them.
          this.mCardIconAy[slot].currentIndex = -1;
          GameObjectUtil.SetGobjActive(this.mCardIconAy[slot].rootObj, false);
        }
      }
    }
    // Wrapped slots 0 to startSlot-1 take the cards after slot 23's. Example: startIndex 28 and
    // startSlot 4 put card 48 in slot 0.
    for (int slot = 0; slot < startSlot; ++slot)
    {
      int currentIndex = slot + startIndex + 24 - startSlot;
      if (currentIndex != this.mCardIconAy[slot].currentIndex || forceUpdate)
      {
        if (currentIndex < this.mCardCollectFilteredList.Count)
        {
          GameObjectUtil.SetGobjActive(this.mCardIconAy[slot].rootObj, true);
          this.UpdateIcon(ref this.mCardIconAy[slot], currentIndex);
          this.mCardIconAy[slot].rootObj.transform.localPosition = new Vector3((float) (currentIndex % 4 * 155) - 232.5f, (float) (currentIndex / 4 * -155) - 77.5f + this.mTopOffset);
        }
        else
        {
          this.mCardIconAy[slot].currentIndex = -1;
          GameObjectUtil.SetGobjActive(this.mCardIconAy[slot].rootObj, false);
        }
      }
    }
  }

  /// <summary>
  /// Binds a pooled icon to filtered-list entry idx. obj is passed by ref so the currentIndex
  /// written here stays in the pool array. Invisible entries show a masked, unclickable placeholder
  /// using head picture 0 and rarity frame 0, with no class icon.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void UpdateIcon(ref UI_CharacterCollect.IconObject obj, int idx)
  {
    if (this.mCardCollectFilteredList[idx].IsInvisible())
    {
      GameObjectUtil.SetGobjActive(obj.mask, true);
      obj.rootBtn.enabled = false;
      GameObjectUtil.SetGobjActive(((Component) obj.raritySprite).gameObject, true);
      GameObjectUtil.SetGobjActive(((Component) obj.professionSprite).gameObject, false);
      GameObjectUtil.SetGobjActive(((Component) obj.mainTexture).gameObject, true);
      obj.currentIndex = idx;
      obj.sortTextLabel.text = string.Empty;
      GameObjectUtil.SetGobjActive(((Component) obj.sortTextLabel).gameObject, false);
      string headPicName = GFunction.GetCharHeadPicName(0);
      // The head texture loads in a coroutine, so it may appear a few frames after the icon is
      // shown.
      CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(obj.mainTexture, headPicName), false);
      obj.raritySprite.spriteName = GFunction.GetRarityFrame(0, false);
      // The object name carries the list index that OnCardIconClick reads back.
      obj.rootObj.name = idx.ToString();
    }
    else
    {
      TCardCollectDisplayInfo displayInfo = this.mCardCollectFilteredList[idx];
      // Uncollected cards are masked and their collider is disabled, so only collected cards can
      // be clicked.
      if (GFunction.IsCardCollected(displayInfo.flagIdx))
      {
        GameObjectUtil.SetGobjActive(obj.mask, false);
        obj.rootBtn.enabled = true;
      }
      else
      {
        GameObjectUtil.SetGobjActive(obj.mask, true);
        obj.rootBtn.enabled = false;
      }
      GameObjectUtil.SetGobjActive(((Component) obj.raritySprite).gameObject, true);
      GameObjectUtil.SetGobjActive(((Component) obj.professionSprite).gameObject, true);
      GameObjectUtil.SetGobjActive(((Component) obj.mainTexture).gameObject, true);
      obj.currentIndex = idx;
      obj.sortTextLabel.text = string.Empty;
      GameObjectUtil.SetGobjActive(((Component) obj.sortTextLabel).gameObject, false);
      string headPicName = GFunction.GetCharHeadPicName(displayInfo.charId);
      CoroutineManager.StartCoroutineEx(GTextureSys.SetTexture(obj.mainTexture, headPicName), false);
      TBattleCharData battleCharData = GFunction.GetBattleCharData(displayInfo.charId);
      obj.professionSprite.spriteName = GFunction.GetProfessionPic((byte) battleCharData.occuType);
      obj.raritySprite.spriteName = GFunction.GetRarityFrame((int) (byte) battleCharData.rareVal, true);
      obj.rootObj.name = idx.ToString();
    }
  }

  /// <summary>
  /// Refills the full list with clones of every GData collection entry. Order is the dictionary's
  /// enumeration order until ApplyFilter sorts.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void UpdateInfoData()
  {
    this.mCardCollectFullList.Clear();
    using (Dictionary<ushort, TCardCollectDisplayInfo>.Enumerator enumerator = GData.mCardCollectDisplayInfoDic.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        KeyValuePair<ushort, TCardCollectDisplayInfo> current = enumerator.Current;
        this.mCardCollectFullList.Add(current.Value.Clone());
      }
    }
  }

  /// <summary>
  /// The button name is its class index. Non-numeric names are ignored, and a click flips that
  /// class's state.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void OnClassIconClick(GameObject obj)
  {
    int idx;
    if (!int.TryParse(((UnityEngine.Object) obj).name, out idx))
      return;
    this.SetClassFilter(idx, !this.mClassFilterState[idx]);
  }

  /// <summary>
  /// Clicking star n lights stars 1 to n and unlights the rest. Clicking the star equal to the lit
  /// count clears all. Example: with 3 lit, star 3 clears and star 5 lights all five.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void OnStarIconClick(GameObject obj)
  {
    int num = -1;
    for (int index = 0; index < this.mStarBtnAy.Length; ++index)
    {
      if ((UnityEngine.Object) ((Component) this.mStarBtnAy[index]).gameObject == (UnityEngine.Object) obj)
      {
        num = index;
        break;
      }
    }
    if (num == -1)
      return;
    if (this.mStarFilterIdx == num + 1)
    {
      this.ResetStarFilter();
    }
    else
    {
      for (int index = 0; index < num + 1; ++index)
        this.SetStarFilter(index, true);
      for (int index = num + 1; index < this.mStarFilterState.Length; ++index)
        this.SetStarFilter(index, false);
      this.mStarFilterIdx = num + 1;
    }
  }

  /// <summary>
  /// Maps the clicked object to its scroll-type button and selects type index plus one, with list
  /// position 0. Objects that match no button are ignored.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void OnScrollTypeBthClick(GameObject obj)
  {
    int idx = -1;
    for (int index = 0; index < this.mStarBtnAy.Length; ++index)
    {
      if ((UnityEngine.Object) ((Component) this.mScrollTypeBtnAy[index]).gameObject == (UnityEngine.Object) obj)
      {
        idx = index;
        break;
      }
    }
    if (idx == -1)
      return;
    this.SetupScrollFilter(idx + 1, 0);
  }

  /// <summary>
  /// Opens the shared filter and sort UI on the current settings. OnOkFilterBthClick runs as the
  /// callback when it confirms.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void OnOpenFilterBthClick(GameObject obj)
  {
    MonoSingleton<UI_FilterSortCommon>.Inst.Value_OpenUI(ESortPage.Character_Collect, this.mSortData, false, new Action(this.OnOkFilterBthClick));
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void OnCloseFilterBthClick(GameObject obj)
  {
    GameObjectUtil.SetGobjActive(this.mFilterRoot, false);
  }

  /// <summary>
  /// Re-reads the stored settings, refilters and relayouts. SetupScrollView then restores
  /// mScrollPosSave rather than the current position.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void OnOkFilterBthClick()
  {
    this.mSortData = UI_FilterSortCommon.GetSortData(ESortPage.Character_Collect, new TSortFilterDataSave());
    this.ApplyFilter();
    this.SetupScrollView();
  }

  /// <summary>
  /// The icon name indexes the filtered list, so this relies on UpdateIcon having named the icon
  /// for the list currently shown. It opens the character page with callbacks that show the info UI
  /// and close and destroy it.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void OnCardIconClick(GameObject obj)
  {
    int idx = StringUtil.ToInt(((UnityEngine.Object) obj).name);
    // Page state is reset before SetDataWithStory loads the new character.
    UI_CharacterInfomation.ResetPageState();
    TCardCollectDisplayInfo info = this.mCardCollectFilteredList[idx];
    UI_CharacterInfomation.SetDataWithStory(info.charId, (byte) 1, (byte) 0);
    MonoSingleton<UI_MainBottom>.Inst.openLvAPage(EPage.CharPage, (Action) (() => MonoSingleton<UI_CharacterInfomation>.Inst.Show(true)), (Action) (() => UISingleton<UI_CharacterInfomation>.CloseAndDestroy()), string.Empty, true, 1);
  }

  /// <summary>
  /// Indices outside 0 to 5 are ignored and index 0 sets all classes. Clearing any class clears
  /// index 0; setting one makes index 0 true only if all of 1 to 5 are now on.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void SetClassFilter(int idx, bool state)
  {
    if (idx > 5 || idx < 0)
      return;
    if (idx == 0)
    {
      this.SetAllClassFilter(state);
      return;
    }
    this.mClassFilterState[idx] = state;
    GameObjectUtil.SetGobjActive(((Component) this.mClassSpriteAy[idx]).gameObject, state);
    if (!state)
    {
      this.mClassFilterState[0] = state;
      GameObjectUtil.SetGobjActive(((Component) this.mClassSpriteAy[0]).gameObject, state);
    }
    else
    {
      this.mClassFilterState[0] = true;
      for (int index = 1; index < this.mClassFilterState.Length; ++index)
        this.mClassFilterState[0] &= this.mClassFilterState[index];
      GameObjectUtil.SetGobjActive(((Component) this.mClassSpriteAy[0]).gameObject, this.mClassFilterState[0]);
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void ResetClassFilter()
  {
    this.SetAllClassFilter(true);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void SetAllClassFilter(bool flag)
  {
    for (int index = 0; index < this.mClassFilterState.Length; ++index)
    {
      this.mClassFilterState[index] = flag;
      GameObjectUtil.SetGobjActive(((Component) this.mClassSpriteAy[index]).gameObject, flag);
    }
  }

  /// <summary>
  /// Indices outside 0 to 4 are ignored. Lit stars use the captured defaults; unlit stars use the
  /// disabled colour, with a pressed colour halfway between.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void SetStarFilter(int idx, bool state)
  {
    if (idx >= 5 || idx < 0)
      return;
    this.mStarFilterState[idx] = state;
    if (state)
    {
      this.mStarSpriteAy[idx].defaultColor = this.mStarNormalColor;
      this.mStarSpriteAy[idx].hover = this.mStarNormalColor;
      this.mStarSpriteAy[idx].pressed = this.mStarPressColor;
      this.mStarSpriteAy[idx].UpdateColor(true);
    }
    else
    {
      this.mStarSpriteAy[idx].defaultColor = this.mStarDisabledColor;
      this.mStarSpriteAy[idx].hover = this.mStarDisabledColor;
      this.mStarSpriteAy[idx].pressed = this.mStarPressColor * 0.5f + this.mStarDisabledColor * 0.5f;
      this.mStarSpriteAy[idx].UpdateColor(true);
    }
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private void ResetStarFilter()
  {
    this.SetAllStarFilter(false);
  }

  /// <summary>
  /// Leaves mStarFilterIdx at 0 when clearing or 5 when lighting all, so OnStarIconClick's toggle
  /// comparison stays consistent.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void SetAllStarFilter(bool flag)
  {
    for (int index = 0; index <= this.mStarSpriteAy.Length; ++index)
      this.SetStarFilter(index, flag);
    this.mStarFilterIdx = !flag ? 0 : this.mStarSpriteAy.Length;
  }

  /// <summary>
  /// Recolours one scroll-type button and its label using the colours captured in OnLoadComplete;
  /// the off state's pressed colour is halfway to the disabled colour.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void SetScrollTypeBtnColor(int idx, bool isOn)
  {
    if (isOn)
    {
      this.mScrollTypeSpriteAy[idx].defaultColor = this.mScrollTypeNormalColor;
      this.mScrollTypeSpriteAy[idx].hover = this.mScrollTypeNormalColor;
      this.mScrollTypeSpriteAy[idx].pressed = this.mScrollTypePressColor;
      this.mScrollTypeLabelAy[idx].color = this.mScrollTypeLabelOnColor;
    }
    else
    {
      this.mScrollTypeSpriteAy[idx].defaultColor = this.mScrollTypeDisabledColor;
      this.mScrollTypeSpriteAy[idx].hover = this.mScrollTypeDisabledColor;
      this.mScrollTypeSpriteAy[idx].pressed = this.mScrollTypePressColor * 0.5f + this.mScrollTypeDisabledColor * 0.5f;
      this.mScrollTypeLabelAy[idx].color = this.mScrollTypeLabelOffColor;
    }
    this.mScrollTypeSpriteAy[idx].UpdateColor(true);
  }

  /// <summary>
  /// Records the type and rebuilds the grid list with a leading entry from common string 60041,
  /// followed by birthplaces, illustrators or vocals. An unknown type changes nothing.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void SetupScrollFilter(int type, int index)
  {
    this.mScrollFilterType = type;
    List<string> stringList;
    switch (type)
    {
      case 1:
        this.SetScrollTypeBtnColor(0, true);
        this.SetScrollTypeBtnColor(1, false);
        this.SetScrollTypeBtnColor(2, false);
        stringList = new List<string>();
        stringList.Add(GFunction.GetCommStr(60041));
        for (int index1 = 0; index1 < GData.mBirthPlaceList.Count; ++index1)
          stringList.Add(GFunction.GetCityNameStr(GData.mBirthPlaceList[index1]));
        this.mScrollFilter.SetData(stringList);
        this.mScrollFilter.SelectedIndex = index;
        break;
      case 2:
        this.SetScrollTypeBtnColor(0, false);
        this.SetScrollTypeBtnColor(1, true);
        this.SetScrollTypeBtnColor(2, false);
        stringList = new List<string>();
        stringList.Add(GFunction.GetCommStr(60041));
        for (int index1 = 0; index1 < GData.mIllustratorList.Count; ++index1)
          stringList.Add(GData.mIllustratorList[index1]);
        this.mScrollFilter.SetData(stringList);
        this.mScrollFilter.SelectedIndex = index;
        break;
      case 3:
        this.SetScrollTypeBtnColor(0, false);
        this.SetScrollTypeBtnColor(1, false);
        this.SetScrollTypeBtnColor(2, true);
        stringList = new List<string>();
        stringList.Add(GFunction.GetCommStr(60041));
        for (int index1 = 0; index1 < GData.mVocalList.Count; ++index1)
          stringList.Add(GData.mVocalList[index1]);
        this.mScrollFilter.SetData(stringList);
        this.mScrollFilter.SelectedIndex = index;
        break;
    }
  }

  /// <summary>
  /// Builds the filtered list from the full list using mSortData, sorts it, then updates the
  /// collected count and the sort label. Both filtering and sorting happen here so the counts
  /// always match what the grid shows.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private void ApplyFilter()
  {
    List<ushort> occupationFilter = new List<ushort>();
    List<ushort> rarityFilter = new List<ushort>();
    List<ushort> weaponFilter = new List<ushort>();
    // With no filter data every entry is copied, hidden ones included, after the filtered list is
    // cleared.
    if (this.mSortData.FilterData.Count == 0)
    {
      this.mCardCollectFilteredList.Clear();
      for (int index = 0; index < this.mCardCollectFullList.Count; ++index)
        this.mCardCollectFilteredList.Add(this.mCardCollectFullList[index].Clone());
    }
    else
    {
      // FilterData[0] packs three categories by range: up to 10 is class, 11 to 20 is rarity minus
      // 10, above 20 is weapon minus 20. Example: 13 means rarity 3 and 25 means weapon 5.
      for (int index = 0; index < this.mSortData.FilterData[0].Count; ++index)
      {
        ushort filterValue = this.mSortData.FilterData[0][index];
        if (filterValue <= (ushort) 10)
          occupationFilter.Add(filterValue);
        else if (filterValue <= (ushort) 20)
          rarityFilter.Add((ushort) ((uint) filterValue - 10U));
        else
          weaponFilter.Add((ushort) ((uint) filterValue - 20U));
      }
      List<ushort> birthFilter = new List<ushort>();
      for (int index = 0; index < this.mSortData.FilterData[1].Count; ++index)
        birthFilter.Add(this.mSortData.FilterData[1][index]);
      List<string> illustratorFilter = new List<string>();
      // FilterData[2] and [3] hold indices into the illustrator and vocal lists. Out-of-range
      // indices are skipped and names are compared instead.
      for (int index = 0; index < this.mSortData.FilterData[2].Count; ++index)
      {
        if (GData.mIllustratorList.Count > (int) this.mSortData.FilterData[2][index])
          illustratorFilter.Add(GData.mIllustratorList[(int) this.mSortData.FilterData[2][index]]);
      }
      List<string> vocalFilter = new List<string>();
      for (int index = 0; index < this.mSortData.FilterData[3].Count; ++index)
      {
        if (GData.mVocalList.Count > (int) this.mSortData.FilterData[3][index])
          vocalFilter.Add(GData.mVocalList[(int) this.mSortData.FilterData[3][index]]);
      }
      this.mCardCollectFilteredList.Clear();
      for (int index1 = 0; index1 < this.mCardCollectFullList.Count; ++index1)
      {
        TCardCollectDisplayInfo displayInfo = this.mCardCollectFullList[index1];
        TBattleCharData battleCharData = GFunction.GetBattleCharData(displayInfo.charId);
        // A character passes if its class is 0 or listed. Whenever this filter is active,
        // invisible entries are dropped as well; the rarity and weapon checks follow the same
        // rule.
        if (occupationFilter.Count != 0)
        {
          if ((byte) battleCharData.occuType != (byte) 0 && !occupationFilter.Contains((ushort) (byte) battleCharData.occuType))
            continue;
          if (displayInfo.IsInvisible())
            continue;
        }
        if (rarityFilter.Count != 0)
        {
          if ((byte) battleCharData.rareVal != (byte) 0 && !rarityFilter.Contains((ushort) (byte) battleCharData.rareVal))
            continue;
          if (displayInfo.IsInvisible())
            continue;
        }
        if (weaponFilter.Count != 0)
        {
          // Weapon type is divided by 10 before lookup, so 53 matches a filter value of 5.
          if ((byte) battleCharData.wpType != (byte) 0 && !weaponFilter.Contains((ushort) ((byte) battleCharData.wpType / 10)))
            continue;
          if (displayInfo.IsInvisible())
            continue;
        }
        TCharStrData charStringData = GFunction.GetCharStringData(displayInfo.charId);
        TCardCollectInfo cardCollectInfo = GFunction.GetCardCollectInfo((ushort) battleCharData.npcID);
        // Birthplace comes from the card collect info keyed by npcID, while illustrator and vocal
        // names come from the character string data.
        if (birthFilter.Count != 0 && (!birthFilter.Contains(cardCollectInfo.birth) || displayInfo.IsInvisible()))
          continue;
        if (illustratorFilter.Count != 0 && (!illustratorFilter.Contains(charStringData.illustName) || displayInfo.IsInvisible()))
          continue;
        if (vocalFilter.Count != 0 && (!vocalFilter.Contains(charStringData.vocalName) || displayInfo.IsInvisible()))
          continue;
        // When filter data exists, invisible entries survive only under sort kind 1.
        if (this.mSortData.SortKind != 1 && displayInfo.IsInvisible())
          continue;
        this.mCardCollectFilteredList.Add(displayInfo.Clone());
      }
    }
    // SortHS true sorts descending. Kind 2 sorts by rarity; kinds 4 to 7 sort by GetCharData kinds
    // 1, 2, 3 and 0 at level 1, break 0. Other kinds keep the current list order.
    switch (this.mSortData.SortKind)
    {
      case 2:
        if (this.mSortData.SortHS)
        {
          this.mCardCollectFilteredList.Sort((Comparison<TCardCollectDisplayInfo>) ((x, y) =>
          {
            TBattleCharData battleCharData1 = GFunction.GetBattleCharData(x.charId);
            TBattleCharData battleCharData2 = GFunction.GetBattleCharData(y.charId);
            byte rareVal = (byte) battleCharData1.rareVal;
            // Equal rarities fall back to charId descending in both directions.
            return rareVal.CompareTo((byte) battleCharData2.rareVal) != 0 ? -rareVal.CompareTo((byte) battleCharData2.rareVal) : -x.charId.CompareTo(y.charId);
          }));
        }
        else
        {
          this.mCardCollectFilteredList.Sort((Comparison<TCardCollectDisplayInfo>) ((x, y) =>
          {
            TBattleCharData battleCharData1 = GFunction.GetBattleCharData(x.charId);
            TBattleCharData battleCharData2 = GFunction.GetBattleCharData(y.charId);
            byte rareVal = (byte) battleCharData1.rareVal;
            return rareVal.CompareTo((byte) battleCharData2.rareVal) != 0 ? rareVal.CompareTo((byte) battleCharData2.rareVal) : -x.charId.CompareTo(y.charId);
          }));
        }
        break;
      case 4:
        if (this.mSortData.SortHS)
          this.mCardCollectFilteredList.Sort((Comparison<TCardCollectDisplayInfo>) ((x, y) => -this.GetCharData((byte) 1, GFunction.GetBattleCharData(x.charId), 1, (byte) 0).CompareTo(this.GetCharData((byte) 1, GFunction.GetBattleCharData(y.charId), 1, (byte) 0))));
        else
          this.mCardCollectFilteredList.Sort((Comparison<TCardCollectDisplayInfo>) ((x, y) => this.GetCharData((byte) 1, GFunction.GetBattleCharData(x.charId), 1, (byte) 0).CompareTo(this.GetCharData((byte) 1, GFunction.GetBattleCharData(y.charId), 1, (byte) 0))));
        break;
      case 5:
        if (this.mSortData.SortHS)
          this.mCardCollectFilteredList.Sort((Comparison<TCardCollectDisplayInfo>) ((x, y) => -this.GetCharData((byte) 2, GFunction.GetBattleCharData(x.charId), 1, (byte) 0).CompareTo(this.GetCharData((byte) 2, GFunction.GetBattleCharData(y.charId), 1, (byte) 0))));
        else
          this.mCardCollectFilteredList.Sort((Comparison<TCardCollectDisplayInfo>) ((x, y) => this.GetCharData((byte) 2, GFunction.GetBattleCharData(x.charId), 1, (byte) 0).CompareTo(this.GetCharData((byte) 2, GFunction.GetBattleCharData(y.charId), 1, (byte) 0))));
        break;
      case 6:
        if (this.mSortData.SortHS)
          this.mCardCollectFilteredList.Sort((Comparison<TCardCollectDisplayInfo>) ((x, y) => -this.GetCharData((byte) 3, GFunction.GetBattleCharData(x.charId), 1, (byte) 0).CompareTo(this.GetCharData((byte) 3, GFunction.GetBattleCharData(y.charId), 1, (byte) 0))));
        else
          this.mCardCollectFilteredList.Sort((Comparison<TCardCollectDisplayInfo>) ((x, y) => this.GetCharData((byte) 3, GFunction.GetBattleCharData(x.charId), 1, (byte) 0).CompareTo(this.GetCharData((byte) 3, GFunction.GetBattleCharData(y.charId), 1, (byte) 0))));
        break;
      case 7:
        if (this.mSortData.SortHS)
          this.mCardCollectFilteredList.Sort((Comparison<TCardCollectDisplayInfo>) ((x, y) => -this.GetCharData((byte) 0, GFunction.GetBattleCharData(x.charId), 1, (byte) 0).CompareTo(this.GetCharData((byte) 0, GFunction.GetBattleCharData(y.charId), 1, (byte) 0))));
        else
          this.mCardCollectFilteredList.Sort((Comparison<TCardCollectDisplayInfo>) ((x, y) => this.GetCharData((byte) 0, GFunction.GetBattleCharData(x.charId), 1, (byte) 0).CompareTo(this.GetCharData((byte) 0, GFunction.GetBattleCharData(y.charId), 1, (byte) 0))));
        break;
    }
    // Counts collected cards among the filtered ones and shows them as "collected" and "/total".
    int collectedCount = 0;
    for (int index = 0; index < this.mCardCollectFilteredList.Count; ++index)
    {
      if (GFunction.IsCardCollected(this.mCardCollectFilteredList[index].flagIdx))
        ++collectedCount;
    }
    this.mQuantityLabel1.text = collectedCount.ToString();
    this.mQuantityLabel2.text = "/" + this.mCardCollectFilteredList.Count.ToString();
    this.mFilterNameLabel.text = this.CardSortIdToString(this.mSortData.SortKind, this.mSortData.SortHS);
  }

  /// <summary>
  /// Thin forwarder used by the sort comparers; they call it twice per comparison, so each lookup
  /// repeats.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private int GetCharData(byte GetKind, TBattleCharData CharData, int Level, byte breakCount)
  {
    return GFunction.GetCharData(GetKind, CharData, Level, breakCount);
  }

  /// <summary>
  /// Kind 1 gives string 120001 alone. Kinds 2 to 12 give 120000 plus Kind, followed by 120101 or
  /// 120102 for direction; other kinds give an empty string. Example: kind 4 descending is 120004
  /// followed by 120101.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private string CardSortIdToString(ushort Kind, bool HS)
  {
    if (Kind >= (ushort) 2)
    {
      if ((int) Kind <= 12)
        return GFunction.GetCommStr(120000 + (int) Kind) + (HS ? GFunction.GetCommStr(120101) : GFunction.GetCommStr(120102));
    }
    else if (Kind == (ushort) 1)
      return GFunction.GetCommStr(120000 + (int) Kind);
    return string.Empty;
  }

  /// <summary>
  /// Static reset: class states on, star states off, and the saved scroll fraction at 0, so the
  /// next show starts at the top.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  public static void ResetState()
  {
    for (int index = 0; index < UI_CharacterCollect.mCurrentClassFilterState.Length; ++index)
      UI_CharacterCollect.mCurrentClassFilterState[index] = true;
    for (int index = 0; index < UI_CharacterCollect.mCurrentStarFilterState.Length; ++index)
      UI_CharacterCollect.mCurrentStarFilterState[index] = false;
    UI_CharacterCollect.mScrollPosSave = 0.0f;
  }

  /// <summary>
  /// Cached child references for one pooled icon. It is a struct, so changes must go through the
  /// array element or a ref, as UpdateIcon does.
  /// </summary>
  private struct IconObject
  {
    public GameObject rootObj;
    public UILabel sortTextLabel;
    public int currentIndex;
    public UISprite professionSprite;
    public UISprite raritySprite;
    public UITexture mainTexture;
    public Collider rootBtn;
    public GameObject mask;

    /// <summary>
    /// Looks up the children by name under the icon root; currentIndex starts at -1 so the first
    /// forced layout always binds it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IconObject(GameObject obj)
    {
      this.rootObj = obj;
      this.sortTextLabel = GameObjectUtil.FindChildGameObjectByName(this.rootObj, "SortText_label").GetComponent<UILabel>();
      this.currentIndex = -1;
      this.professionSprite = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(this.rootObj, "Icon_CharCollect"), "Icon_Profession").GetComponent<UISprite>();
      this.raritySprite = GameObjectUtil.FindChildGameObjectByName(this.rootObj, "Life2_Slot").GetComponent<UISprite>();
      this.mainTexture = GameObjectUtil.FindChildGameObjectByName(GameObjectUtil.FindChildGameObjectByName(this.rootObj, "Icon_CharCollect"), "Tex_Character").GetComponent<UITexture>();
      this.rootBtn = (Collider) this.rootObj.GetComponent<BoxCollider>();
      this.mask = GameObjectUtil.FindChildGameObjectByName(this.rootObj, "Mask");
    }
  }
}
