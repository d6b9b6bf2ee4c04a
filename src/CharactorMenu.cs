/*
 * Runs a character customization menu where the player cycles through owned characters and equips
 * costumes, balls or consumable items from the global gear list. Reset sets up a session: it
 * restores the stored character index, loads the model if needed, counts selectable characters and
 * refreshes the arrows and the item button. OnButtonClicked takes UI button names and "Gear Item
 * N" tile names, changes the selected CharactorInfo2 and rebuilds the list through
 * ChangeGearsList, which fills currentGearsInfo and ConfirmDatasList so that a tile's number
 * indexes both. Update redraws the stat sliders every frame, turns swipes into arrow presses and
 * steps the selectCondition slide animation, which swaps the character halfway through. Items need
 * two taps: the first previews the change through the delta fields and the second applies it and
 * uses one up.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Menu component whose references are assigned in the Inspector; most UI references are
/// null-checked before use, while charactorSelect and the delta sliders are used directly in
/// Update.
/// </summary>
public class CharactorMenu : MonoBehaviour {
    public HomeMenu homeMenu;                    // 外観HomeMenuの参照
    public UIRoot charactorUIRoot;              // 外観CharactorUIの参照
    public GameObject gearsItemPrefab;          // ハットやシューズなど一覧の要素のプレハブの参照
    public GameObject draggableObject;           // Draggable Panelの参照
    public GameObject statusPanelObject;         // キャラクター画像やパラメータ表示に終わるオブジェクトの参照
    public GameObject listPanelObject;           // ハットやシューズ一覧オブジェクトの参照
    public GameObject charactorSelectPanelObject;// キャラクター選択画像やパラメータ表示に終わるオブジェクトの参照
    public GameObject gearsGrid;                 // アイテムやハットやシューズの一覧の参照
    public GameObject itemButton;                // アイテムボタンの参照
    public GameObject leftButtonObject;          // キャラクター選択のための左向き矢印の参照
    public GameObject rightButtonObject;         // キャラクター選択のための右向き矢印の参照
    public CharactorSelect charactorSelect;      // キャラクター選択ベースの参照
    public SplitCamera splitCameraScript;        // 画面分割カメラのスクリプト参照

    public UISlider powerSlider;                 // UIのパワースライダの参照
    public UISlider spinSlider;                  // UIのスピンスライスの参照
    public UISlider controlSlider;               // UIのテクニックスライスの参照
    public UISlider loveSlider;                  // UIの人気スライスの参照
    public UISlider powerDeltaSlider;            // パワースムーズ補間スライダ
    public UISlider spinDeltaSlider;             // スピンスムーズ補間スライダ
    public UISlider controlDeltaSlider;          // テクニックスムーズ補間スライダ
    public UISlider loveDeltaSlider;             // 人気スムーズ補間スライダ

    /// <summary>
    /// Holds the gears shown in the current list, in display order; a tile's numeric suffix is its
    /// position here and in ConfirmDatasList.
    /// </summary>
    private ArrayList currentGearsInfo = new ArrayList();   // 現在表示している一覧をこれに保存
    /// <summary>
    /// Holds one ConfirmData per instantiated tile, added in the same pass as currentGearsInfo so
    /// that entry i belongs to tile i.
    /// </summary>
    private ArrayList ConfirmDatasList = new ArrayList();	// 現在表示している一覧の各要素の確認用データのリスト

    private int selectCharactorIndex;   // 現在キャラクターインデックス
    /// <summary>
    /// Pending item previews set by the first tap on an item tile; Update draws them and
    /// ChangeGearsList, ItemConfirmReset and Reset set them back to zero.
    /// </summary>
    private int deltaPower;             // 「キレのよいパワー」などで更新されたパワー値を入れておく
    private int deltaSpin;              // 「キレのよいスピン」などで更新されたスピン値を入れておく
    private int deltaTechnique;         // 「キレのよいテクニック」などで更新されたテクニック値を入れておく
    private int deltaLove;              // 「キレのよい人気」などで更新された人気値を入れておく
    /// <summary>
    /// Only Left Button (which sets 1) and Right Button (which sets 11) start a slide, and only
    /// from 0; Update then moves 1→2→3→0 or 11→12→13→0.
    /// </summary>
    private int selectCondition = 0;    // 0=通常　1=右回転中　2=右回転終了直前  3=右回転終了　11=左回転中　12=左回転終了直前　13=左回転終了
    /// <summary>
    /// Counted in Reset and ArrawChange; Update handles swipes only when it is at least 2.
    /// </summary>
    private int selectableNumber;       // 選択出来るキャラクターの数

    // Use this for initialization
    void Start () {
        // Only refreshes the item button; the character itself is loaded by Reset.
        ChangeTopMenu();
	}
    
    /// <summary>
    /// アイテムを持っているかどうかでアイテムボタンの有効・無効を切り替える
    /// </summary>
    private void ChangeTopMenu () {
        // アイテムを一つでも持っていれば
        var itemflag = false;
        // Null entries are skipped, and the scan stops at the first gear of type Item, so owning
        // one item is enough to enable the button.
        foreach(GearsInfo gearsInfo in GlobalScript.Instance.personalInfo.gearsList) {
            if(gearsInfo == null)
                continue;
            if(gearsInfo.itemInfo.goodsType == GoodsInfo.GoodsType.Item) {
                itemflag = true;
                break;
            }
        }
        // Disabling the collider stops the button from receiving clicks, and each child UIWidget
        // is tinted white or gray to match; nothing happens if the button or its collider is
        // missing.
        if(itemButton && itemButton.collider) {
            if(itemflag) {
                itemButton.collider.enabled = true;
            } else {
                itemButton.collider.enabled = false;
            }
            foreach(Transform item in itemButton.transform) {
                UIWidget widget = item.gameObject.GetComponent<UIWidget>();
                if(widget == null)
                    continue;
                if(itemflag) {
                    widget.color = Color.white;
                } else {
                    widget.color = Color.gray;
                }
            }
        }
    }
    
    /// <summary>
    /// 選択出来るキャラクター数に応じて左右矢印の表示を切り替える
    /// </summary>
    public void ArrawChange()
    {
        // 選択出来るキャラクター数を数える
        selectableNumber = 0;
        // Each Charactor gear counts once, so duplicate entries would each add to the count.
        foreach (GearsInfo gearsInfo in GlobalScript.Instance.personalInfo.gearsList)
        {
            if (gearsInfo == null) continue;
            if (gearsInfo.itemInfo.goodsType != GoodsInfo.GoodsType.Charactor) continue;
            selectableNumber++;
        }

        // 左右矢印表示
        if (selectableNumber > 1)
        {
            // Arrows appear only when there are at least two characters to cycle through.
            leftButtonObject.SetActive(true);
            rightButtonObject.SetActive(true);
        }
        else
        {
            // 一人だけしか選択出来ない場合は表示しない
            leftButtonObject.SetActive(false);
            // With zero or one character the arrows are hidden; Update also ignores swipes in this
            // case.
            rightButtonObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the list panel for one goods type in three phases: it clears the old tiles and
    /// lists, recomputes inUse for every gear against the selected character, then creates a tile
    /// for each gear of the requested type.
    /// </summary>
    private void ChangeGearsList (GoodsInfo.GoodsType goodsType) {
        if(gearsGrid == null)
            return;

        // 子オブジェクトを全削除
        //-------------------------
        for(int i = gearsGrid.transform.childCount - 1; i >= 0; i--) {
            // Destroy is deferred to the end of the frame, so old tiles stay as children until
            // then; new tiles are placed from j, not from childCount, so the leftovers do not
            // shift them.
            Destroy(gearsGrid.transform.GetChild(i).gameObject);
        }
        currentGearsInfo.Clear();
        ConfirmDatasList.Clear();
        //----------------------

        // 表示する一覧を決める
        //-------------------------
        CharactorInfo2 charactorInfo = GlobalScript.Instance.personalInfo.charactorsInfo[selectCharactorIndex];
        // costumesName is comma-separated, and only the part after the last colon of each entry is
        // compared with a costume's resource name, ignoring case; an entry without a colon is
        // compared whole.
        string[] costumeEntries = charactorInfo.costumesName.Split(',');
        foreach(GearsInfo gearsInfo in GlobalScript.Instance.personalInfo.gearsList) {
            if(gearsInfo == null)
                continue;
            // inUse is cleared on every gear, items and characters included, so only the selected
            // character's costumes and ball end up marked.
            gearsInfo.inUse = false;
            // A gear with no resource name is never marked in use, but it can still be listed
            // below.
            if(gearsInfo.itemInfo.resourceName == null || gearsInfo.itemInfo.resourceName == string.Empty)
                continue;
            string gearsResourceName = gearsInfo.itemInfo.resourceName.ToLower();
            if(gearsInfo.itemInfo.goodsType == GoodsInfo.GoodsType.Costume) {
                foreach(string costumeEntry in costumeEntries) {
                    string[] datas = costumeEntry.Split(':');
                    if(gearsResourceName == datas[datas.Length- 1].ToLower()) {
                        gearsInfo.inUse = true;
                        break;
                    }
                }
            } else if(gearsInfo.itemInfo.goodsType == GoodsInfo.GoodsType.Ball) {
                // Only the ball whose resource name matches ballName (ignoring case) is marked;
                // several ball entries with the same name would all be marked.
                if(gearsResourceName == charactorInfo.ballName.ToLower()) {
                    gearsInfo.inUse = true;
                }
            }
        }
        //----------------------

        // 一覧を作る
        //-------------------------
        int j = 0;
        // j counts only the gears that pass the filters, so tile numbers are consecutive even when
        // the gear list has other types in between.
        for(int i = 0; i < GlobalScript.Instance.personalInfo.gearsList.Count; i++) {
            GearsInfo gearsInfo = GlobalScript.Instance.personalInfo.gearsList[i] as GearsInfo;
            if(gearsInfo == null)
                continue;
            // After the type filter, a dedicated value of 0 or more limits the gear to the
            // character with that index; a negative value shows it for every character.
            if(gearsInfo.itemInfo.goodsType != goodsType)
                continue;

            // 特定のキャラクター専用のみは表示しない
            if(gearsInfo.itemInfo.dedicated >= 0 &&
               gearsInfo.itemInfo.dedicated != selectCharactorIndex)
                continue;

            // The gear is recorded before instantiation succeeds; ConfirmDatasList gets an entry
            // only inside the success branch below.
            currentGearsInfo.Add(gearsInfo);

            // Tiles are stacked 120 units apart downward, so the third listed gear (j = 2) sits at
            // y = -240.
            GameObject gearsItemObject = Instantiate(gearsItemPrefab) as GameObject;
            if(gearsItemObject != null && gearsItemObject.transform.childCount > 0) {
                // The " j" suffix is the number OnButtonClicked later parses from "Gear Item N" to
                // find this gear.
                gearsItemObject.name = gearsItemPrefab.name + " " + j.ToString();
                gearsItemObject.transform.parent = gearsGrid.transform;
                gearsItemObject.transform.localPosition = new Vector3(0, j * -120);
                gearsItemObject.transform.localRotation = Quaternion.identity;
                gearsItemObject.transform.localScale = Vector3.one;

                // Keeps the labels and Apply button of this tile so the item confirmation steps
                // can toggle them later.
                ConfirmData confData = new ConfirmData();
                foreach(Transform child in gearsItemObject.transform) {
                    UILabel label = child.GetComponent<UILabel>();
                    UISprite sprite = child.GetComponent<UISprite>();
                    // Children are matched by exact name; children with any other name are left as
                    // the prefab made them.
                    switch(child.name) {
                        case "Item Icon": {
                            if(sprite) {
                                sprite.spriteName = gearsInfo.itemInfo.iconName;
                            }
                        }
                        break;
                        case "Description Label": {
                            if(label) {
                                label.text = gearsInfo.itemInfo.description;
                            }
                        }
                        break;
                        // The count and its multiplier label are shown only for consumable items,
                        // since costumes and balls are not counted in the list.
                        case "Number Label": {
                            if(label) {
                                label.text = gearsInfo.number.ToString();
                                if(gearsInfo.itemInfo.goodsType == GoodsInfo.GoodsType.Item)
                                    label.gameObject.SetActive(true);
                                else
                                    label.gameObject.SetActive(false);
                            }
                            confData.numberLabel = label.gameObject;
                        }
                        break;
                        case "Mul Label": {
                            if(label) {
                                if(gearsInfo.itemInfo.goodsType == GoodsInfo.GoodsType.Item)
                                    label.gameObject.SetActive(true);
                                else
                                    label.gameObject.SetActive(false);
                            }
                            confData.mulLabel = label.gameObject;
                        }
                        break;
                        // The Use Button marker shows which costume or ball the character is
                        // currently using; it is never shown on item tiles.
                        case "Use Button": {
                            if(child.gameObject) {
                                if(gearsInfo.inUse && gearsInfo.itemInfo.goodsType != GoodsInfo.GoodsType.Item) {
                                    child.gameObject.SetActive(true);
                                } else {
                                    child.gameObject.SetActive(false);
                                }
                            }
                        }
                        break;
                        // Apply starts hidden and is shown by the first tap on an item tile, which
                        // asks for confirmation.
                        case "Apply Button": {
                            if(child.gameObject) {
                                child.gameObject.SetActive(false);
                            }
                            confData.applyButton = child.gameObject;
                        }
                        break;
                    }
                }
                ConfirmDatasList.Add(confData);
            }
            j++;
        }
        //----------------------

        // 補間数値リセット
        deltaPower = 0;
        deltaSpin = 0;
        deltaTechnique = 0;
        deltaLove = 0;
    }

    // 現在選択しているキャラクターの値をスライダ値に反映する
    void Update () {
        // スライダーの目標値はデフォルト値
        if(charactorSelect && charactorSelect.GetCurrentPlayerScript()) {
            // The Def values feed the base sliders and the del values feed the overlay sliders;
            // both start at the current stat before the pending delta is added.
            float powerDef = charactorSelect.GetCurrentPlayerScript().charactorInfo.power;
            float delPower = charactorSelect.GetCurrentPlayerScript().charactorInfo.power;
            float spinDef = charactorSelect.GetCurrentPlayerScript().charactorInfo.spin;
            float delSpin = charactorSelect.GetCurrentPlayerScript().charactorInfo.spin;
            float techniqueDef = charactorSelect.GetCurrentPlayerScript().charactorInfo.technique;
            float delTechnique = charactorSelect.GetCurrentPlayerScript().charactorInfo.technique;
            float loveDef = charactorSelect.GetCurrentPlayerScript().charactorInfo.love;
            float delLove = charactorSelect.GetCurrentPlayerScript().charactorInfo.love;
            // A gain raises the overlay above the base, and a loss lowers the base so the overlay
            // still shows the old value behind it; with power 300, a delta of +50 gives base 300
            // and overlay 350, and a delta of -50 gives base 250 and overlay 300.
            if(0 <= deltaPower) {
                delPower += deltaPower;
            } else {
                powerDef += deltaPower;
            }
            if(0 <= deltaSpin) {
                delSpin += deltaSpin;
            } else {
                spinDef += deltaSpin;
            }
            if(0 <= deltaTechnique) {
                delTechnique += deltaTechnique;
            } else {
                techniqueDef += deltaTechnique;
            }
            if(0 <= deltaLove) {
                delLove += deltaLove;
            } else {
                loveDef += deltaLove;
            }
            // The base is kept at 100 or more and the overlay at most StatusMaxValue, the same
            // range that applying an item clamps stats to.
            powerDef = Mathf.Max(powerDef, 100);
            delPower = Mathf.Min(delPower, ConstantValues.StatusMaxValue);
            spinDef = Mathf.Max(spinDef, 100);
            delSpin = Mathf.Min(delSpin, ConstantValues.StatusMaxValue);
            techniqueDef = Mathf.Max(techniqueDef, 100);
            delTechnique = Mathf.Min(delTechnique, ConstantValues.StatusMaxValue);
            loveDef = Mathf.Max(loveDef, 100);
            delLove = Mathf.Min(delLove, ConstantValues.StatusMaxValue);

            // powerデフォルト値
            if(powerSlider) {
                // Slider values are fractions of StatusMaxValue, so a stat equal to the maximum
                // fills the slider.
                powerSlider.sliderValue = powerDef / ConstantValues.StatusMaxValue;
            }
            // spinデフォルト値
            if(spinSlider) {
                spinSlider.sliderValue = spinDef / ConstantValues.StatusMaxValue;
            }
            // techniqueデフォルト値
            if(controlSlider) {
                controlSlider.sliderValue = techniqueDef / ConstantValues.StatusMaxValue;
            }
            // loveデフォルト値
            if(loveSlider) {
                loveSlider.sliderValue = loveDef / ConstantValues.StatusMaxValue;
            }

            // powerスムーズ補間値
            if(powerDeltaSlider) {
                powerDeltaSlider.sliderValue = delPower / ConstantValues.StatusMaxValue;
            }
            // spinスムーズ補間値
            if(spinDeltaSlider) {
                spinDeltaSlider.sliderValue = delSpin / ConstantValues.StatusMaxValue;
            }
            // technqueスムーズ補間値
            if(controlDeltaSlider) {
                controlDeltaSlider.sliderValue = delTechnique / ConstantValues.StatusMaxValue;
            }
            // loveスムーズ補間値
            if(loveDeltaSlider) {
                loveDeltaSlider.sliderValue = delLove / ConstantValues.StatusMaxValue;
            }

            // The overlay tween uses blue shades when the delta is zero or positive and red shades
            // when it is negative, so the preview shows gain or loss by color.
            TweenColor color = powerDeltaSlider.GetComponentInChildren<TweenColor>();
            if(color) {
                if(0 <= deltaPower) {
                    color.from = new Color(0, 169f / 255f, 1f, 1f);
                    color.to = new Color(167f / 255f, 204f / 255f, 1f, 1f);
                } else {
                    color.from = Color.red;
                    color.to = new Color(1, 167f / 255f, 167f / 255f, 1f);
                }
            }
            color = spinDeltaSlider.GetComponentInChildren<TweenColor>();
            if(color) {
                if(0 <= deltaSpin) {
                    color.from = color.from = new Color(0, 169f / 255f, 1f, 1f);
                    color.to = new Color(167f / 255f, 204f / 255f, 1f, 1f);
                } else {
                    color.from = Color.red;
                    color.to = new Color(1, 167f / 255f, 167f / 255f, 1f);
                }
            }
            color = controlDeltaSlider.GetComponentInChildren<TweenColor>();
            if(color) {
                if(0 <= deltaTechnique) {
                    color.from = color.from = new Color(0, 169f / 255f, 1f, 1f);
                    color.to = new Color(167f / 255f, 204f / 255f, 1f, 1f);
                } else {
                    color.from = Color.red;
                    color.to = new Color(1, 167f / 255f, 167f / 255f, 1f);
                }
            }
            color = loveDeltaSlider.GetComponentInChildren<TweenColor>();
            if(color) {
                if(0 <= deltaLove) {
                    color.from = color.from = new Color(0, 169f / 255f, 1f, 1f);
                    color.to = new Color(167f / 255f, 204f / 255f, 1f, 1f);
                } else {
                    color.from = Color.red;
                    color.to = new Color(1, 167f / 255f, 167f / 255f, 1f);
                }
            }

            // キャラクター選択が1人より多い時だけ
            if(selectableNumber >= 2 && !homeMenu.selfMenuBackFlag) {
                // Swipes only act when no list panel is open (selfMenuBackFlag false); a positive
                // swipeFlag acts like Right Button and a negative one like Left Button, and both
                // are ignored unless a slide is idle.
                if(charactorSelect.swipeFlag > 0) {
                    OnButtonClicked("Right Button");
                } else if(charactorSelect.swipeFlag < 0) {
                    OnButtonClicked("Left Button");
                }
            }

            Vector3 position = charactorSelect.transform.localPosition;
            // Each slide moves 1.5 units (half the character width of 3) in about 0.22 seconds,
            // about 6.8 units per second, so a full switch takes two such legs plus one frame for
            // the load.
            switch(selectCondition) {
                case 0:
                    break;
                case 1: {
                        // 左へ移動して画面外へ
                        position.x -= 0.5f * 3f * Time.deltaTime / 0.22f;      //3はキャラクターの幅
                        // Once the model is off the left edge it jumps to the right edge (+1.5),
                        // so the new character slides in from the right after state 2 loads it.
                        if(position.x <= -0.5f * 3f) {
                            position.x = 0.5f * 3f;
                            selectCondition = 2;
                        }
                        charactorSelect.transform.localPosition = position;
                    }
                    break;
                case 11: {
                        // 右へ移動して画面外へ
                        position.x += 0.5f * 3f * Time.deltaTime / 0.22f;      //3はキャラクターの幅
                        // Mirror of state 1: after leaving on the right the model jumps to -1.5
                        // and state 12 loads the previous character.
                        if(position.x >= 0.5f * 3f) {
                            position.x = -0.5f * 3f;
                            selectCondition = 12;
                        }
                        charactorSelect.transform.localPosition = position;
                    }
                    break;
                case 2: {
                        // Runs for exactly one frame between the two slide legs; it moves to the
                        // next owned character and loads it while the model is off-screen.
                        NextCharactorIndex();   //次のインデックス番号
                        charactorSelect.LoadCharactor(selectCharactorIndex, false);    //そのインデックスでロードして切り替え
                        selectCondition = 3;
                    }
                    break;
                case 12: {
                        // Same as state 2 but steps backward through the owned characters.
                        PrevCharactorIndex();   //前のインデックス番号
                        charactorSelect.LoadCharactor(selectCharactorIndex, false);    //そのインデックスでロードして切り替え
                        selectCondition = 13;
                    }
                    break;
                case 3: {
                        // 右から中央へ戻す
                        position.x -= 0.5f * 3f * Time.deltaTime / 0.22f;      //3はキャラクターの幅
                        // Position is snapped to exactly 0 when it crosses the center, so small
                        // frame-time overshoots do not leave the model off-center.
                        if(position.x <= 0) {
                            position.x = 0;
                            selectCondition = 0;
                        }
                        charactorSelect.transform.localPosition = position;
                    }
                    break;
                case 13: {
                        // 左から中央へ戻す
                        position.x += 0.5f * 3f * Time.deltaTime / 0.22f;      //3はキャラクターの幅
                        if(position.x >= 0) {
                            position.x = 0;
                            selectCondition = 0;
                        }
                        charactorSelect.transform.localPosition = position;
                    }
                    break;
                default:
                    break;
            }

            // 着替えアニメーションが終わったら衣装一覧を開く
            if(charactorSelect.GetCurrentPlayerScript().animationState == PlayerScript.AnimationState.CostumeChange
               && !charactorSelect.GetCurrentPlayerScript().animation.IsPlaying("CostumeChange")) {
                // When the costume change animation has finished, the change is ended and the
                // costume list is reopened for the next choice.
                charactorSelect.CostumeChangeEnd();
                OnButtonClicked("Costume Button");
            }
        }
    }

    /// <summary>
    /// Prepares the menu each time it opens: it returns to the character panel, reuses or loads the
    /// character model, restores the saved character index and refreshes the arrow and item button
    /// state; forceLoad makes the character load even if the index did not change.
    /// </summary>
    public void Reset (bool forceLoad) {
        ScrollReset();
        if(listPanelObject != null) {
            listPanelObject.SetActive(false);
        }
        if(charactorSelectPanelObject != null) {
            charactorSelectPanelObject.SetActive(true);
        }
        if(homeMenu != null) {
            homeMenu.selfMenuBackFlag = false;
        }
        if(charactorSelect != null) {
            // キャラクターを読み込む前か再読み込み前に
            // 既に生成されている場合は再利用
            //-------------------------
            if(charactorSelect.transform.childCount <= 1) {
                // With at most one child under charactorSelect, entry 0 is moved to current and
                // put in the character-select animation before the range removal and ModelShow
                // below.
                charactorSelect.TransferToCurrent(0);
                if(charactorSelect.GetCurrentPlayerScript()) {
                    charactorSelect.GetCurrentPlayerScript().ChangeAnimation(PlayerScript.AnimationState.Charaselect);
                }
            }
            charactorSelect.TransferRemoveRange(0, 3);
            charactorSelect.ModelShow();
            //-------------------------
        }

        // スクリーン外にあったキャラクター選択ベースを初期位置に戻す
        deltaPower = 0;
        deltaSpin = 0;
        deltaTechnique = 0;
        deltaLove = 0;
        // Stepping back one and calling NextCharactorIndex lands on the stored index if that
        // character is owned, otherwise on the next owned one; with stored 1 and owned serials {0,
        // 2}, the index goes 0→1 (not owned)→2, and the change to 2 triggers a load.
        selectCharactorIndex = GlobalScript.Instance.SelectionCharactorIndex;

        int prev = selectCharactorIndex;
        selectCharactorIndex--;
        // 先にインデックス変更しておく
        NextCharactorIndex();

        // インデックスが変わったか強制読み込みの場合だけ読み込む
        if(prev != selectCharactorIndex || forceLoad) {
            // The load is skipped when the index is unchanged and not forced, so an already shown
            // model is reused.
            charactorSelect.LoadCharactor(selectCharactorIndex, false);
        }

        // もしも着替えをもちいた場合次回のCharactorMenuの開始時に
        // CharactorSelectで着替えを適用させないようにする
        charactorSelect.CostumeChangeReaction(false, false, true);

        // Cancels any slide that was in progress and puts the model back in the center.
        selectCondition = 0;//回る処理を終えてから
        charactorSelect.transform.localPosition = Vector3.zero;

        // 選択出来るキャラクター数を数える
        selectableNumber = 0;
        foreach(GearsInfo gearsInfo in GlobalScript.Instance.personalInfo.gearsList) {
            if(gearsInfo == null)
                continue;
            if(gearsInfo.itemInfo.goodsType != GoodsInfo.GoodsType.Charactor)
                continue;
            selectableNumber++;
        }

        // Both the arrow visibility and the item button depend on the gear list, which items used
        // during the last session may have changed.
        ArrawChange();
        ChangeTopMenu();
    }

    /// <summary>
    /// Scrolls the list back to the top by restoring the draggable panel's position and clearing
    /// the clip range's y offset while keeping its x, z and w; it does nothing unless the draggable
    /// object has a UIPanel.
    /// </summary>
    void ScrollReset () {
        // スクロールを戻す
        UIPanel uiPanel = null;
        if(draggableObject != null) {
            uiPanel = draggableObject.GetComponent<UIPanel>();
        }
        if(uiPanel != null) {
            draggableObject.transform.localPosition = new Vector3(0, -40, 0);
            uiPanel.clipRange = new Vector4(uiPanel.clipRange.x, 0,
                                      uiPanel.clipRange.z, uiPanel.clipRange.w);
        }
    }

    // UIボタンのイベントのなかで呼ばれる処理
    void OnButtonClicked(string buttonName) {
        // Handles menu buttons by name and then handles "Gear Item N" tiles; a null name or
        // missing homeMenu returns before anything is saved, and every other call ends by saving
        // through GlobalScript.
        if(buttonName == null || homeMenu == null)
            return;
        // While the split camera is not at exactly 1.0, the screen counts as split and character
        // switching is blocked.
        bool splitOnScreen = splitCameraScript.splitValue != 1.0f;
        switch(buttonName) {
            // Backボタンを押した時の時の処理始まり
            case "Back Button": {
                    // With a list panel open, Back only closes it and shows the model again;
                    // otherwise it leaves the menu through HomeMenu.
                    if(homeMenu.selfMenuBackFlag) {
                        if(listPanelObject != null) {
                            listPanelObject.SetActive(false);
                        }
                        if(charactorSelectPanelObject != null) {
                            charactorSelectPanelObject.SetActive(true);
                        }
                        homeMenu.selfMenuBackFlag = false;
                        if(charactorSelect != null) {
                            charactorSelect.ModelShow();
                        }
                    } else {
                        homeMenu.GoBack();
                    }
                }
                break;
            // Backボタンを押した時の時の処理終わり
            case "Costume Button": {
                    // The list is built before the scroll reset so the panel opens at the top of
                    // the new tiles; selfMenuBackFlag then makes Back close the list and makes
                    // Update ignore swipes.
                    ChangeGearsList(GoodsInfo.GoodsType.Costume);
                    ScrollReset();
                    if(charactorSelectPanelObject != null) {
                        charactorSelectPanelObject.SetActive(false);
                    }
                    if(listPanelObject != null) {
                        listPanelObject.SetActive(true);
                    }
                    homeMenu.selfMenuBackFlag = true;
                    if(charactorSelect != null) {
                        charactorSelect.ModelHide();
                    }
                }
                break;
            case "Ball Button": {
                    ChangeGearsList(GoodsInfo.GoodsType.Ball);
                    ScrollReset();
                    if(charactorSelectPanelObject != null) {
                        charactorSelectPanelObject.SetActive(false);
                    }
                    if(listPanelObject != null) {
                        listPanelObject.SetActive(true);
                    }
                    homeMenu.selfMenuBackFlag = true;
                    if(charactorSelect != null) {
                        charactorSelect.ModelHide();
                    }
                }
                break;
            case "Item Button": {
                    // Unlike the costume and ball lists, the item list also clears any leftover
                    // confirmation state and preview deltas.
                    ChangeGearsList(GoodsInfo.GoodsType.Item);
                    ItemConfirmReset();
                    ScrollReset();
                    if(charactorSelectPanelObject != null) {
                        charactorSelectPanelObject.SetActive(false);
                    }
                    if(listPanelObject != null) {
                        listPanelObject.SetActive(true);
                    }
                    homeMenu.selfMenuBackFlag = true;
                    if(charactorSelect != null) {
                        charactorSelect.ModelHide();
                    }
                }
                break;
            case "Left Button": {
                    //フレームも含めて
                    if(selectCondition == 0 && splitOnScreen == false) {
                        selectCondition = 1;
                        if(this.audio) {
                            this.audio.Play();
                        }
                    }
                }
                break;
            case "Right Button": {
                    //フレームも含めて
                    if(selectCondition == 0 && splitOnScreen == false) {
                        selectCondition = 11;
                        if(this.audio) {
                            this.audio.Play();
                        }
                    }
                }
                break;
            default:
                break;
        }

        // Gear Itemから始まるタイル用----------------------------
        if(buttonName.Length > 10 && buttonName.Substring(0, 10) == "Gear Item ") {
            int index = -1;
            // 番数を引き抜いてindexに入れる
            string substring = buttonName.Substring(10);
            if(substring != null) {
                index = int.Parse(substring);
            }
            // Indexes outside the current list are ignored, so a tile left over from an older list
            // cannot act on the wrong gear.
            if(index >= 0 && index < currentGearsInfo.Count) {
                var confData = ConfirmDatasList[index] as ConfirmData;
                GearsInfo gearsInfo = currentGearsInfo[index] as GearsInfo;
                // Edits go to the stored CharactorInfo2 of the selected character and are copied
                // into the live player script once the switch is done.
                CharactorInfo2 charactorInfo = GlobalScript.Instance.personalInfo.charactorsInfo[selectCharactorIndex];
                if(gearsInfo != null) {
                    switch(gearsInfo.itemInfo.goodsType) {
                        // Gear types without their own case only rebuild the list.
                        default: {
                                ChangeGearsList(gearsInfo.itemInfo.goodsType);
                            }
                            break;
                        case GoodsInfo.GoodsType.Costume: {
                                // The costume already in the tapped gear's equipment slot is
                                // always removed first; a non-wear costume is then added only if
                                // it was not in use, so tapping an equipped hat takes it off and
                                // tapping another one swaps it in.
                                string prevName = charactorInfo.GetWearName();//登録されているかどうか比べる用
                                charactorInfo.RemoveCostumeName(gearsInfo.itemInfo.equipment);
                                // Wear is always re-added, so tapping the worn wear changes
                                // nothing; only a different wear name starts the change sequence
                                // below.
                                if(gearsInfo.itemInfo.equipment.ToLower() == "wear") {
                                    charactorInfo.AddCostumeName(gearsInfo.itemInfo.equipment, gearsInfo.itemInfo.resourceName);
                                    if(prevName != charactorInfo.GetWearName()) {
                                        // The old model is moved under "Charactor/Trash" on layer
                                        // 10 and left visible, any previous trash is destroyed,
                                        // and currentCharactor is set to null so that the reload
                                        // builds the new outfit while the split camera plays the
                                        // transition.
                                        GameObject trashBase = GameObject.Find("Charactor/Trash");
                                        if(trashBase) {
                                            //もともとtrashがあれば削除
                                            foreach(Transform trashObject in trashBase.transform) {
                                                DestroyObject(trashObject.gameObject);
                                            }

                                            //trashに今の服を待避
                                            charactorSelect.currentCharactor.transform.parent = trashBase.transform;
                                            //レイヤの再設定
                                            GlobalScript.ChangeLayerWithChildren(charactorSelect.currentCharactor, 10);
                                            //待避したキャラクターは表示したままにする
                                            charactorSelect.currentCharactor.SetActive(true);

                                            //追加着替え
                                            charactorSelect.CostumeChangeReaction(true, false, true);
                                            //currentをnullにしてCharactorSelect.Updateに次の服を着させる
                                            charactorSelect.currentCharactor = null;
                                            if(splitCameraScript) {
                                                splitCameraScript.Play();
                                            }
                                        }
                                        // 新しい服でキャラクターを再読込
                                        charactorSelect.LoadCharactor(selectCharactorIndex, false);
                                        // Since selfMenuBackFlag is true while a list is open,
                                        // this closes the list and shows the model; this nested
                                        // call also saves.
                                        OnButtonClicked("Back Button");
                                        //先行着替え
                                        charactorSelect.CostumeChangeReaction(true, true, false);
                                    }
                                }
                                else if(!gearsInfo.inUse) {
                                    charactorInfo.AddCostumeName(gearsInfo.itemInfo.equipment, gearsInfo.itemInfo.resourceName);
                                }
                                ChangeGearsList(gearsInfo.itemInfo.goodsType);
                            }
                            break;
                        case GoodsInfo.GoodsType.Ball: {
                                // ballMass comes from the gear's value field; the ball is replaced
                                // without any in-use check.
                                charactorInfo.ballName = gearsInfo.itemInfo.resourceName;
                                charactorInfo.ballMass = gearsInfo.itemInfo.value;
                                ChangeGearsList(gearsInfo.itemInfo.goodsType);
                            }
                            break;
                        case GoodsInfo.GoodsType.Item: {
                                // First tap: other tiles are cleared, this tile shows Apply
                                // instead of its count, and the matching delta is set so Update
                                // previews the change; "money" and "ticket" set no delta and are
                                // never treated as having no effect.
                                if(confData.flag == false) {
                                    ItemConfirmReset();
                                    confData.flag = true;
                                    if(confData.numberLabel) {
                                        confData.numberLabel.SetActive(false);
                                    }
                                    if(confData.mulLabel) {
                                        confData.mulLabel.SetActive(false);
                                    }
                                    if(confData.applyButton) {
                                        confData.applyButton.SetActive(true);
                                    }

                                    // あまり効果が変わらなそうだったら行わない処理
                                    var noEffectFlag = false;
                                    switch(gearsInfo.itemInfo.resourceName.ToLower()) {
                                        case "power":
                                            deltaPower = (int)gearsInfo.itemInfo.value;
                                            // No effect means the clamped result equals the
                                            // current stat, as with power already at
                                            // StatusMaxValue and a positive value; "all" counts as
                                            // no effect only when all four stats are unchanged.
                                            if(charactorInfo.power == Mathf.Clamp(charactorInfo.power + deltaPower, 100, ConstantValues.StatusMaxValue)) {
                                                noEffectFlag = true;
                                            }
                                            break;
                                        case "spin":
                                            deltaSpin = (int)gearsInfo.itemInfo.value;
                                            if(charactorInfo.spin == Mathf.Clamp(charactorInfo.spin + deltaSpin, 100, ConstantValues.StatusMaxValue)) {
                                                noEffectFlag = true;
                                            }
                                            break;
                                        case "technique":
                                            deltaTechnique = (int)gearsInfo.itemInfo.value;
                                            if(charactorInfo.technique == Mathf.Clamp(charactorInfo.technique + deltaTechnique, 100, ConstantValues.StatusMaxValue)) {
                                                noEffectFlag = true;
                                            }
                                            break;
                                        case "love":
                                            deltaLove = (int)gearsInfo.itemInfo.value;
                                            if(charactorInfo.love == Mathf.Clamp(charactorInfo.love + deltaLove, 100, ConstantValues.StatusMaxValue)) {
                                                noEffectFlag = true;
                                            }
                                            break;
                                        case "all":
                                            deltaPower = (int)gearsInfo.itemInfo.value;
                                            deltaSpin = (int)gearsInfo.itemInfo.value;
                                            deltaTechnique = (int)gearsInfo.itemInfo.value;
                                            deltaLove = (int)gearsInfo.itemInfo.value;
                                            if(charactorInfo.power == Mathf.Clamp(charactorInfo.power + deltaPower, 100, ConstantValues.StatusMaxValue)
                                               && charactorInfo.spin == Mathf.Clamp(charactorInfo.spin + deltaSpin, 100, ConstantValues.StatusMaxValue)
                                               && charactorInfo.technique == Mathf.Clamp(charactorInfo.technique + deltaTechnique, 100, ConstantValues.StatusMaxValue)
                                               && charactorInfo.love == Mathf.Clamp(charactorInfo.love + deltaLove, 100, ConstantValues.StatusMaxValue)) {
                                                noEffectFlag = true;
                                            }
                                            break;
                                    }
                                    if(noEffectFlag == true) {
                                        GlobalObjects global = SceneFlow.GetGlobalObjects();
                                        // The message box opens only when no other message is
                                        // showing, but the confirmation is reset either way so the
                                        // item is not used.
                                        if(global && global.CurrentMesage == GlobalObjects.MessageType.Nothing) {
                                            global.ShowMessageBox(GlobalObjects.MessageType.ConfirmOKMessage, "效果不再持续\0\0\0\0\0\0", false, null);
                                        }
                                        ItemConfirmReset();
                                        confData.flag = false;
                                    }
                                } else {//もう一度使用ボタンを押したので使用する
                                    // Second tap: the tile goes back to showing its count and the
                                    // effect is applied; stats are clamped to the range from 100
                                    // to StatusMaxValue, so power 150 with a value of -80 becomes
                                    // 70 and is raised to 100, while coin and ticket only have a
                                    // floor of 0.
                                    confData.flag = false;
                                    if(confData.numberLabel) {
                                        confData.numberLabel.SetActive(true);
                                    }
                                    if(confData.mulLabel) {
                                        confData.mulLabel.SetActive(true);
                                    }
                                    if(confData.applyButton) {
                                        confData.applyButton.SetActive(false);
                                    }

                                    switch(gearsInfo.itemInfo.resourceName.ToLower()) {
                                        case "power":
                                            charactorInfo.power += (int)gearsInfo.itemInfo.value;
                                            charactorInfo.power = Mathf.Clamp(charactorInfo.power, 100, ConstantValues.StatusMaxValue);
                                            break;
                                        case "spin":
                                            charactorInfo.spin += (int)gearsInfo.itemInfo.value;
                                            charactorInfo.spin = Mathf.Clamp(charactorInfo.spin, 100, ConstantValues.StatusMaxValue);
                                            break;
                                        case "technique":
                                            charactorInfo.technique += (int)gearsInfo.itemInfo.value;
                                            charactorInfo.technique = Mathf.Clamp(charactorInfo.technique, 100, ConstantValues.StatusMaxValue);
                                            break;
                                        case "love":
                                            charactorInfo.love += (int)gearsInfo.itemInfo.value;
                                            charactorInfo.love = Mathf.Clamp(charactorInfo.love, 100, ConstantValues.StatusMaxValue);
                                            break;
                                        case "all":
                                            charactorInfo.power += (int)gearsInfo.itemInfo.value;
                                            charactorInfo.power = Mathf.Clamp(charactorInfo.power, 100, ConstantValues.StatusMaxValue);
                                            charactorInfo.spin += (int)gearsInfo.itemInfo.value;
                                            charactorInfo.spin = Mathf.Clamp(charactorInfo.spin, 100, ConstantValues.StatusMaxValue);
                                            charactorInfo.technique += (int)gearsInfo.itemInfo.value;
                                            charactorInfo.technique = Mathf.Clamp(charactorInfo.technique, 100, ConstantValues.StatusMaxValue);
                                            charactorInfo.love += (int)gearsInfo.itemInfo.value;
                                            charactorInfo.love = Mathf.Clamp(charactorInfo.love, 100, ConstantValues.StatusMaxValue);
                                            break;
                                        case "money":
                                            GlobalScript.Instance.personalInfo.coin += (int)gearsInfo.itemInfo.value;
                                            GlobalScript.Instance.personalInfo.coin = Mathf.Max(GlobalScript.Instance.personalInfo.coin, 0);
                                            break;
                                        case "ticket":
                                            GlobalScript.Instance.personalInfo.ticket += (int)gearsInfo.itemInfo.value;
                                            GlobalScript.Instance.personalInfo.ticket = Mathf.Max(GlobalScript.Instance.personalInfo.ticket, 0);
                                            break;
                                    }

                                    // One unit is used; when none are left the gear entry is
                                    // removed, so the rebuilt list no longer shows it.
                                    gearsInfo.number--;
                                    // 消費アイテムなので減らしていって0になったら消す必要がある
                                    if(gearsInfo.number <= 0) {
                                        GlobalScript.Instance.personalInfo.gearsList.Remove(gearsInfo);
                                    }

                                    ChangeGearsList(gearsInfo.itemInfo.goodsType);
                                    ChangeTopMenu();
                                    // If that was the last item, ChangeTopMenu has just disabled
                                    // the item button, so the list is closed.
                                    if(itemButton && itemButton.collider && !(itemButton.collider.enabled)) {
                                        OnButtonClicked("Back Button");
                                    }
                                }
                            }
                            break;
                    }
                }

                // Copying into the live player script lets Update's sliders show the new stats
                // from the next frame on.
                charactorSelect.GetCurrentPlayerScript().charactorInfo.Copy(charactorInfo);
            }
        }
        // Gear Itemから始まるタイル用終わり----------------------

        GlobalScript.Instance.Save();
    }

    /// <summary>
    /// Clears inUse on every gear in the displayed list; ChangeGearsList works these flags out
    /// again on each rebuild.
    /// </summary>
    void InUseReset () {
        foreach(GearsInfo gearsInfo in currentGearsInfo) {
            if(gearsInfo == null)
                continue;
            gearsInfo.inUse = false;
        }
    }

    /// <summary>
    /// Same as InUseReset, but only for gears whose equipment slot is "wear", ignoring case.
    /// </summary>
    void InUseWareReset () {
        foreach(GearsInfo gearsInfo in currentGearsInfo) {
            if(gearsInfo == null)
                continue;
            if(gearsInfo.itemInfo.equipment.ToLower() != "wear")
                continue;
            gearsInfo.inUse = false;
        }
    }

    /// <summary>
    /// Returns every tile to showing its count and hides all Apply buttons, then clears the deltas
    /// so Update drops the preview; only one item can be awaiting confirmation at a time.
    /// </summary>
    void ItemConfirmReset () {
        for(int i = 0; i < currentGearsInfo.Count; i++) {
            var confData = ConfirmDatasList[i] as ConfirmData;
            confData.flag = false;
            if(confData.numberLabel) {
                confData.numberLabel.SetActive(true);
            }
            if(confData.mulLabel) {
                confData.mulLabel.SetActive(true);
            }
            if(confData.applyButton) {
                confData.applyButton.SetActive(false);
            }
        }
        deltaPower = 0;
        deltaSpin = 0;
        deltaTechnique = 0;
        deltaLove = 0;
    }

    /// <summary>
    /// Per-tile confirmation state; flag is true between the first tap on an item and the second
    /// tap that uses it.
    /// </summary>
    class ConfirmData {
        public bool flag;
        public GameObject numberLabel;
        public GameObject mulLabel;
        public GameObject applyButton;
    };

    /// <summary>
    /// Moves forward with wrap-around at CharactorNumber until it reaches an index owned as a
    /// Charactor gear serial; with CharactorNumber 3, current index 2 and only serial 1 owned, it
    /// tries 0 and stops there, then the outer loop tries 1 and finds it.
    /// </summary>
    private void NextCharactorIndex () {
        bool found = false;
        do {
            do {
                selectCharactorIndex++;
                // The wrap to 0 also ends the inner loop, so each pass of the outer loop stops at
                // index 0 after going around.
                if(selectCharactorIndex >= ConstantValues.CharactorNumber) {
                    selectCharactorIndex = 0;
                }
                foreach(GearsInfo gearsInfo in GlobalScript.Instance.personalInfo.gearsList) {
                    if(gearsInfo == null)
                        continue;
                    if(gearsInfo.itemInfo.goodsType != GoodsInfo.GoodsType.Charactor)
                        continue;
                    if(gearsInfo.itemInfo.serial == selectCharactorIndex) {
                        found = true;
                        break;
                    }
                }
                if(found) {
                    break;
                }
            } while(selectCharactorIndex != 0);     // インデックスを一周
        } while(found == false);

        // 保存しておく
        GlobalScript.Instance.matchInfo.playersCharactorIndex[0] = selectCharactorIndex;
        GlobalScript.Instance.SelectionCharactorIndex = selectCharactorIndex;
    }

    /// <summary>
    /// Mirror of NextCharactorIndex that moves backward and wraps from below 0 to 2; with index 0
    /// and owned serials {0, 2}, it goes to -1, wraps to 2 and stops.
    /// </summary>
    private void PrevCharactorIndex () {
        bool found = false;
        do {
            do {
                selectCharactorIndex--;
                if(selectCharactorIndex < 0) {
                    selectCharactorIndex = 2;
                }
                foreach(GearsInfo gearsInfo in GlobalScript.Instance.personalInfo.gearsList) {
                    if(gearsInfo == null)
                        continue;
                    if(gearsInfo.itemInfo.goodsType != GoodsInfo.GoodsType.Charactor)
                        continue;
                    if(gearsInfo.itemInfo.serial == selectCharactorIndex) {
                        found = true;
                        break;
                    }
                }
                if(found) {
                    break;
                }
            } while(selectCharactorIndex != 0);     // インデックスを一周
        } while(found == false);

        // 保存しておく
        GlobalScript.Instance.matchInfo.playersCharactorIndex[0] = selectCharactorIndex;
        GlobalScript.Instance.SelectionCharactorIndex = selectCharactorIndex;
    }
}
