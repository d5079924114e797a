/*
 * Runs the add-goods panel. PassValue receives a "type|alias" string and a pattern name. It builds
 * one category toggle for each matching third-level sort, then adds a final "个人" toggle. Turning a
 * toggle on requests the first page of goods for that category. Results are stored by index in the
 * shared JoinGoodsModel dictionary. The scroll view reads that dictionary through FillItemHandler,
 * and BeginChangePage appends later pages to it. Clicking a goods item, either in the list or in
 * its info panel, raises ReplaceOneBrick with the floor or wall type. PassValue relies on
 * joinGoodsView, which SetView assigns.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 添加货品控制器
/// </summary>
public class JoinGoodsController : UIController {
    private JoinGoodsView joinGoodsView;

    private int id;

    /// <summary>
    /// Parsed from the first part of PassValue's first argument and forwarded unchanged in every
    /// ReplaceOneBrick event.
    /// </summary>
    private int type;//0代表地面;1代表墙面

    /// <summary>
    /// Second-level alias from PassValue, used to look up the first and second sorts and their
    /// third levels.
    /// </summary>
    private string brickType;

    /// <summary>
    /// Toggles in creation order. Index 0 is the first matched category, or the personal toggle
    /// when nothing matched.
    /// </summary>
    private List<Toggle> toggleList;

    /// <summary>
    /// Current query parsed from the active toggle's name. BeginChangePage reuses it so that later
    /// pages come from the same category.
    /// </summary>
    private int curFirstSort;
    private int curSecondSort;
    private int curThirdLevel;
    private int curType;
    /// <summary>
    /// Label colours: selectColor marks the active toggle and normalColor marks the rest.
    /// </summary>
    private Color selectColor = new Color (80.0f / 255, 80.0f / 255, 90.0f / 255);
    private Color normalColor = new Color (1, 1, 1, 150.0f / 255.0f);

    /// <summary>
    /// Pattern name from PassValue's second argument. It decides which third-level aliases become
    /// toggles.
    /// </summary>
    string wasStr;

    /// <summary>
    /// 人字拼波打线传入的参数
    /// </summary>
    /// <param name="args"></param>
    /// wasStr
    public override void PassValue(params object[] args) {
        // The first argument must split into at least two parts, and a second argument must exist.
        // For example, "1|X" gives type 1 and brickType "X".
        if (args.Length > 0) {
            var ss = args[0].ToString().Split('|');
            brickType = ss[1].ToString();           
            type = int.Parse(ss[0]);
            wasStr = args[1].ToString();
            SetStyleScrollView(brickType);
        }
    }
    public JoinGoodsController () : base(UIType.JoinGoodsView, UILayer.Back, UIDepth.Forward) {
    }

    /// <summary>
    /// The scroll view calls FillItemHandler for each slot it shows and BeginChangePage when it
    /// needs another page.
    /// </summary>
    protected override void SetView () {
        joinGoodsView = view as JoinGoodsView;
        joinGoodsView.supScrollView.FillItem = FillItemHandler;
        joinGoodsView.supScrollView.BeginChangePage = BeginChangePage;
        joinGoodsView.back.onClick.AddListener (CloseViewClick);
    }

    /// <summary>
    /// 根据货品类型设置scrollView
    /// </summary>
    /// <param name="brickType"></param>
    private void SetStyleScrollView(string brickType) {
        toggleList = new List<Toggle> ();       
        int firstSort;
        int secondSort;
        List<ThirdLevel> thirdLevels;
        // Fills firstSort, secondSort and the list of third levels for the given alias.
        ConfigHelper.GetSortsBySecondAlias (brickType, out firstSort, out secondSort, out thirdLevels);
        int count = 0;//用来计算添加了多少个toggole
        ThirdLevel own = new ThirdLevel();
        // Wave patterns keep only alias "BDX", "WaterKnifePattern1" keeps only "SDPH", and every
        // other pattern keeps levels with a null alias. own.Id ends as the last matched id in the
        // first two cases and -1 in the third.
        for (int i = 0; i < thirdLevels.Count; i++) {
            //将“波打线”专属的添加到下拉表里
            if (PavingGenerator.IfWave(wasStr))
            {
                if (thirdLevels[i].Alias != null && thirdLevels[i].Alias == "BDX")
                {
                    count++;
                    CreateToggle(firstSort, secondSort, thirdLevels [i],"0");
                    own.Id = thirdLevels[i].Id;
                }
            }
            else if (wasStr.Equals("WaterKnifePattern1"))
            {
                if (thirdLevels[i].Alias == "SDPH")
                {
                    count++;
                    CreateToggle(firstSort, secondSort, thirdLevels[i], "0");
                    own.Id = thirdLevels[i].Id;
                }
            }else if (thirdLevels [i].Alias == null)
            {
                count++;
                CreateToggle(firstSort, secondSort, thirdLevels [i], "0");
                own.Id = -1;
            }

        }
        // The personal toggle reuses the same sorts but carries cs "1", so its requests send type
        // 1, while category toggles send 0.
        own.Name = "个人";
        count++;
        CreateToggle (firstSort, secondSort, own,"1");
        // count includes the personal toggle, so it is at least 1.
        SetScrollViewPosition (count);
        //设置toggle状态
        toggleList[0].isOn = true;

    }
    
    /// <summary>
    /// 设置scrollView位置相关
    /// </summary>
    /// <param name="count"></param>
    private void SetScrollViewPosition(int count) {
        // Three layout bands by toggle count: 1–3, 4–6 and 7 or more. More toggles move the list
        // lower and make it shorter; for example, a count of 5 gives y -768 and height 1209.
        var rect = joinGoodsView.supScrollView.transform as RectTransform;       
        if (count < 4) {
            rect.anchoredPosition = new Vector2 (rect.anchoredPosition.x, -742);
            rect.sizeDelta = new Vector2 (rect.sizeDelta.x, 1261);
        }else if (count < 7) {
            rect.anchoredPosition = new Vector2 (rect.anchoredPosition.x, -768);
            rect.sizeDelta = new Vector2 (rect.sizeDelta.x, 1209);
        } else {           
            rect.anchoredPosition = new Vector2 (rect.anchoredPosition.x, -797);
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, 1142);
        }
    }
    /// Toggle上面设置 firstSort|secondSort|thirdLevelId|cs
    /// <summary>
    /// Toggle上面设置 firstSort|secondSort|thirdLevelId|cs
    /// </summary>
    /// <param name="firstSort"></param>
    /// <param name="secondSort"></param>
    /// <param name="thirdLevels"></param>
    private void CreateToggle(int firstSort,int secondSort,ThirdLevel thirdLevels, string cs) {
        // Clones the hidden template toggle under the style content and activates it.
        var toggle = GameObject.Instantiate(joinGoodsView.toggle, joinGoodsView.content.transform);
        toggle.transform.Find ("Label").GetComponent<Text>().text = thirdLevels.Name;
        toggle.gameObject.SetActive (true);
        // The name encodes the query that ToggleClick parses back in the same order. For example,
        // sorts 3 and 12, level 45 and cs "0" give "3|12|45|0".
        toggle.gameObject.name = firstSort + "|" + secondSort + "|" + thirdLevels.Id.ToString() + "|" + cs;
        toggle.onValueChanged.AddListener (ToggleClick);
        toggleList.Add (toggle);
    }
    /// <summary>
    /// Resets every toggle label to normalColor, then highlights the label under obj.
    /// </summary>
    public void ChangeTwoTextColor(GameObject obj) {
        for(int index = 0; index < toggleList.Count; index++) {
            toggleList [index].transform.Find ("Label").GetComponent<Text> ().color = normalColor;
        }
        obj.transform.Find ("Label").GetComponent<Text> ().color = selectColor;
    }
    /// <summary>
    /// 当toggle按钮状态改变时的回掉
    /// </summary>
    /// <param name="isTrue"></param>
    private void ToggleClick(bool isTrue) {
        // Only the event where a toggle turns on sends a request.
        if (isTrue) {           
            // Uses the first toggle that is on, with toggleList[0] as the fallback.
            var toggle = toggleList [0];
            for (int index = 0; index < toggleList.Count; index++) {
                if (toggleList [index].isOn) {
                    toggle = toggleList [index];
                    ChangeTwoTextColor (toggle.gameObject);
                    break;
                }
            }
            var ss = toggle.name.ToString ().Split ('|');           
            curFirstSort = int.Parse (ss [0].ToString ());
            curSecondSort = int.Parse (ss [1].ToString ());
            curThirdLevel = int.Parse (ss [2].ToString ());
            curType = int.Parse(ss [3].ToString ());
            // Requests page 1 with 16 items per page for the current sorts and type.
            APIHelper.GetGoodsItems(curFirstSort,curSecondSort,curThirdLevel,1,16,string.Empty,-1,-1,-1,curType,-1,(list,status)=> {
                if(status == HTTPStatus.OK) {
                    // On success, the old items are cleared and the dictionary is replaced with
                    // keys 0..n-1. The list then fills with list.Count as the total and
                    // list.Items.Count as the loaded count. On failure, the current list stays.
                    joinGoodsView.supScrollView.DestoryItem();
                    Singleton<JoinGoodsModel>.Instance.goodsItemDict = new Dictionary<int,GoodsItem> ();
                    for(int index = 0; index < list.Items.Count; index++) {
                        Singleton<JoinGoodsModel>.Instance.goodsItemDict.Add (index, list.Items [index]);
                    }
                    joinGoodsView.supScrollView.FillCurScrollView (list.Count, list.Items.Count);
                }
            });
        }
    }

    /// <summary>
    /// Detaches ToggleClick from each toggle before the base teardown.
    /// </summary>
    public override void DestroyView (Action callback = null) {
        for(int index = 0; index < toggleList.Count; index++) {
            toggleList [index].onValueChanged.RemoveListener (ToggleClick);
        }      
        base.DestroyView (callback);
    }

    /// <summary>
    /// 关闭当前界面
    /// </summary>
    private void CloseViewClick() {
        Singleton<UIManager>.Instance.DestroyUI (UIType.JoinGoodsView);
    }

    /// <summary>
    /// 创建回掉
    /// </summary>
    /// <param name="index"></param>
    /// <param name="tra"></param>
    private void FillItemHandler(int index,Transform tra) {
        // A slot is filled only when the dictionary holds an entry for its index.
        var joinGoodsItemView = tra.GetComponent<JoinGoodsItemView> ();
        if(Singleton<JoinGoodsModel>.Instance.goodsItemDict.ContainsKey(index))
            joinGoodsItemView.FillItem (index, Singleton<JoinGoodsModel>.Instance.goodsItemDict [index], InfoTipActionHandler,ItemClickHandler);
    }
    /// 单个货品单击回掉
    /// <summary>
    /// 单个货品单击回掉
    /// </summary>
    /// <param name="rawImage"></param>
    private void ItemClickHandler(RawImage rawImage,GoodsItem goodsItem) {
        // Clicking a goods item raises the same ReplaceOneBrick event as clicking its image in the
        // info panel.
        EventDispatcher.TriggerEvent<int, RawImage,GoodsItem> (MyEventType.ReplaceOneBrick, type, rawImage, goodsItem);
    }
    /// <summary>
    /// info的回掉
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="goodsItem"></param>
    private void InfoTipActionHandler(GameObject obj,GoodsItem goodsItem) {
        // Shows the info panel and fills it for the clicked item; obj sets the panel's height.
        joinGoodsView.infoView.gameObject.SetActive (true);
        var joinGoodsInfoView = joinGoodsView.infoView.GetComponent<JoinGoodsInfoView> ();
        joinGoodsInfoView.FillInfo (obj, goodsItem, InfoItemClickHandler);
    }
    /// <summary>
    /// info界面单击回掉
    /// </summary>
    /// <param name="rawImage"></param>
    /// <param name="goodsItem"></param>
    private void InfoItemClickHandler(RawImage rawImage,GoodsItem goodsItem) {
        EventDispatcher.TriggerEvent<int, RawImage,GoodsItem> (MyEventType.ReplaceOneBrick, type, rawImage, goodsItem);
    }
    /// <summary>
    /// 获取相似货品
    /// </summary>
    /// <param name="id"></param>
    private void FillScrollView(int id) {
        // Loads page 1 of goods similar to id and replaces the list the same way ToggleClick does.
        APIHelper.GetSimilarGoodsItems (id, 1, 16, (list, status) => {
            if (status == HTTPStatus.OK) {
                joinGoodsView.supScrollView.DestoryItem ();
                Singleton<JoinGoodsModel>.Instance.goodsItemDict = new Dictionary<int, GoodsItem> ();
                for (int index = 0; index < list.Items.Count; index++) {
                    Singleton<JoinGoodsModel>.Instance.goodsItemDict.Add (index, list.Items [index]);
                }
                joinGoodsView.supScrollView.FillCurScrollView (list.Count, list.Items.Count);
            }
        });
    }
    /// <summary>
    /// 改变当前界面
    /// </summary>
    private void BeginChangePage() {
        // Requests the scroll view's current page with the same query. On success with a non-empty
        // result, it appends keys after the existing ones; for example, 16 stored items plus a
        // page of 16 give keys 16..31. It then updates CurCount and adds the new slots.
        APIHelper.GetGoodsItems(curFirstSort,curSecondSort,curThirdLevel,joinGoodsView.supScrollView.CurPage,16,string.Empty,-1,-1,-1,curType,-1,(list,status)=> {
            if(status == HTTPStatus.OK && list.Count != 0) {
                int count = Singleton<JoinGoodsModel>.Instance.goodsItemDict.Count;
                for(int i = 0; i < list.Items.Count; i++) {
                    Singleton<JoinGoodsModel>.Instance.goodsItemDict.Add (count + i, list.Items [i]);
                }
                joinGoodsView.supScrollView.CurCount = Singleton<JoinGoodsModel>.Instance.goodsItemDict.Count;
                joinGoodsView.supScrollView.AddNewInfo ();
            }
        });
    }
}
