/*
 * Lays out tag chips as a wrapping row flow inside content, with an add button that follows the
 * last chip. lastItemPost is the layout cursor: each placement starts just right of it and then
 * becomes the new cursor, so every method that places chips or the add button depends on it
 * pointing at the right chip. gameList keeps chips in display order and is searched to find a
 * chip's index on rename or delete. Adding, renaming and deleting go through TagManager, and the
 * layout is adjusted in their callbacks.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewTagView : ViewPresenter {
    public GameObject tagObj;
    public GameObject content;
    public Button addBtn;
    public ImageView close;
    public InputField addInput;
    public float padding_Top=50f;
    public float padding_Bottom = 30f;
    public float padding_Left = 30f;
    public float padding_Right = 30f;
    public float hSpace = 40;
    public float vSpace = 30;
    public float textandCon_space = 60;
    RectTransform lastItemPost=null;
    RectTransform contentRect;
    RectTransform addRect;
    float TagHeight;
    float gridWidth;
    List<GameObject> gameList;
    public int type;
    /// <summary>
    /// The add button's starting position, restored when no chips remain.
    /// </summary>
    Vector2 oldRect;
    protected override void WhenAwake() {
        gameList = new List<GameObject>();
        // Every chip takes the template's height, and gridWidth is the width the flow wraps
        // against.
        this.TagHeight = this.tagObj.GetComponent<RectTransform>().sizeDelta.y;
        this.gridWidth = this.content.GetComponent<RectTransform>().sizeDelta.x;
        this.contentRect = this.content.GetComponent<RectTransform>();
        this.addRect = this.addBtn.transform.parent.GetComponent<RectTransform>();
        oldRect = addRect.anchoredPosition;
    }
    
    private void Update() {
        // Adding needs a visible, non-empty input; the new chip is placed after the current
        // cursor, so lastItemPost must already be the last chip.
        if (Input.GetMouseButtonDown(0)&&this.addInput.gameObject.activeSelf&&this.addInput.text!=string.Empty) {
            UIUtility.IsHitUI(this.addInput.transform,null,()=> {
                Singleton<TagManager>.Instance.AddTag(type,this.addInput.text, (item)=> {
                    Debug.Log("输入完成");
                    GameObject tag = GameObject.Instantiate(this.tagObj, this.content.transform);
                    TagItemView itemView = tag.GetComponent<TagItemView>();
                    tag.SetActive(true);
                    itemView.FillItem(item, this.CloseHandler, ModifyHandler);
                    this.gameList.Add(tag);
                    this.SetTagRectPostion(tag, itemView.textName());
                    SetAddTagBtnPosition();
                    // Content height comes from the add button's y, one chip height and
                    // padding_Bottom.
                    this.contentRect.sizeDelta = new Vector2(this.contentRect.sizeDelta.x, Mathf.Abs(this.addRect.anchoredPosition.y - lastItemPost.sizeDelta.y) + this.padding_Bottom);
                    this.addInput.text = string.Empty;
                });
            });
        }
    }

    void ModifyHandler(GameObject obj) {
        TagItemView itemView = obj.GetComponent<TagItemView>();
        RectTransform rect = obj.GetComponent<RectTransform>();
        // The renamed chip is resized to its new text; if obj is not in gameList the index stays
        // 0.
        rect.sizeDelta = new Vector2(itemView.textName().preferredWidth + this.textandCon_space, TagHeight);
        int index = 0;
        for (int i = 0; i < gameList.Count; i++) {
            if (gameList[i] == obj) {
                Debug.Log("位置为：" + i);
                index = i;
                break;
            }
        }
        // Starting the cursor at the edited chip reflows every later chip from there.
        lastItemPost = gameList[index].transform as RectTransform;
        for (int i = index+1; i < gameList.Count; i++) {
            TagItemView tempitem = gameList[i].GetComponent<TagItemView>();
            SetTagRectPostion(gameList[i], tempitem.textName());
        }
        SetAddTagBtnPosition();
    }

    public void FillContent(List<TagItem> tags) {
        lastItemPost = null;
        for (int i = 0; i < tags.Count; i++) {
            GameObject tag = GameObject.Instantiate(this.tagObj, this.content.transform);
            tag.SetActive(true);
            TagItemView itemView = tag.GetComponent<TagItemView>();
            itemView.FillItem(tags[i], this.CloseHandler,ModifyHandler);
            
            SetTagRectPostion(tag, itemView.textName());

            gameList.Add(tag);
            // The add button is placed only after the last chip, so an empty list leaves it where
            // it is.
            if (i == tags.Count-1)
            {
                SetAddTagBtnPosition();
            }
            
        }
        if (lastItemPost == null) {
            this.contentRect.sizeDelta = new Vector2(this.contentRect.sizeDelta.x, this.padding_Bottom);
        } else {
            // Height reaches the bottom of the last chip: y −50 and height 40 with padding_Bottom
            // 30 give |−50 − 40| + 30 = 120.
            this.contentRect.sizeDelta = new Vector2(this.contentRect.sizeDelta.x, Mathf.Abs(lastItemPost.anchoredPosition.y - lastItemPost.sizeDelta.y) + padding_Bottom);
        }
        
    }

    void CloseHandler(int id, GameObject obj) {
        // Deletion runs only after the user confirms and TagManager reports OK; later chips are
        // reflowed before the chip is destroyed and dropped from gameList.
        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Delete_A_Tap, MessageInfoStr.Delete,MessageInfoStr.Cancel,string.Empty,()=> {
            Singleton<TagManager>.Instance.DeleteTag(id,state=> {
                Debug.Log("删除的ID"+id);
                if (state == HTTPStatus.OK) {
                    //找出位置
                    int index = 0;
                    for (int i = 0; i < gameList.Count; i++) {
                        if (gameList[i] == obj) {
                            Debug.Log("位置为：" + i);
                            index = i;
                            break;
                        }
                    }
                    //改变其他位置
                    ChangeTagPosition(index);

                    //删除标签
                    Destroy(obj);
                    gameList.Remove(gameList[index]);
                    SetAddTagBtnPosition();
                }
            });
        },null,null);
    }
    void ChangeTagPosition(int index) {
        Debug.Log(index + "索引");
        // Fetches the tag list again and moves every later chip back one slot; an empty list
        // leaves the layout unchanged.
        Singleton<TagManager>.Instance.GetTags(type, tags =>
        {
            if (tags.Count == 0) return;
            // For index 0 the cursor is the deleted chip itself, so its follower takes that exact
            // position; otherwise the follower goes right of the chip before it.
            if (index == 0) {
                lastItemPost = gameList[0].GetComponent<RectTransform>();
            }
            else {
                lastItemPost = gameList[index-1].GetComponent<RectTransform>();
            }
            for (int i = index; i < tags.Count; i++) {
                RectTransform rect = null;
                if (i != 0)
                {
                    Debug.Log("wwwwwwww" + gameList.Count);
                    // gameList[i + 1] is the chip after slot i, which lines up only while the
                    // deleted chip is still in gameList.
                    rect = gameList[i+1].GetComponent<RectTransform>();
                    rect.anchoredPosition = new Vector2(lastItemPost.anchoredPosition.x + lastItemPost.sizeDelta.x+this.hSpace, lastItemPost.anchoredPosition.y);
                }
                else {
                    rect = gameList[i+1].GetComponent<RectTransform>();
                    rect.anchoredPosition = new Vector2(lastItemPost.anchoredPosition.x,lastItemPost.anchoredPosition.y);
                }


                if ((rect.anchoredPosition.x + rect.sizeDelta.x) > (this.gridWidth - this.padding_Right)) {
                    rect.anchoredPosition = new Vector2(this.padding_Left, rect.anchoredPosition.y - rect.sizeDelta.y - vSpace);
                }
                lastItemPost = rect;
            }

        });
    }

    void SetTagRectPostion(GameObject newTag, Text text) {
        RectTransform rect = newTag.GetComponent<RectTransform>();
        // Width is the text's preferred width plus textandCon_space; height is the template's.
        rect.sizeDelta = new Vector2(text.preferredWidth + this.textandCon_space, TagHeight);

        if (this.lastItemPost == null) {
            rect.anchoredPosition = new Vector2(this.padding_Left, - this.padding_Top);
        } else {
            rect.anchoredPosition = new Vector2(this.lastItemPost.anchoredPosition.x + this.lastItemPost.sizeDelta.x + this.hSpace, lastItemPost.anchoredPosition.y);
        }
        // With padding_Left 30, padding_Top 50, hSpace 40, gridWidth 500, padding_Right 30 and
        // 160-wide chips: the first sits at (30, −50), the second at x = 30 + 160 + 40 = 230, the
        // third at x = 430, whose right edge 590 passes 470, so it wraps to x 30, one chip height
        // plus vSpace lower.
        if ((rect.anchoredPosition.x + rect.sizeDelta.x) > (this.gridWidth - this.padding_Right)) {
            rect.anchoredPosition = new Vector2(this.padding_Left, rect.anchoredPosition.y - rect.sizeDelta.y - vSpace);
        }
        lastItemPost = rect;
        
    }

    void SetAddTagBtnPosition() {
        if (this.gameList.Count != 0)
        {
            // The button drops to a new row when the last chip's right edge plus the button width
            // passes gridWidth − padding_Right; otherwise it sits hSpace to the right on the same
            // row.
            if ((this.lastItemPost.anchoredPosition.x + this.lastItemPost.sizeDelta.x+this.addRect.sizeDelta.x) > (this.gridWidth - this.padding_Right))
            {
                this.addRect.anchoredPosition = new Vector2(this.padding_Left, lastItemPost.anchoredPosition.y - lastItemPost.sizeDelta.y - vSpace);
            }
            else {
                this.addRect.anchoredPosition = new Vector2(this.lastItemPost.anchoredPosition.x + this.lastItemPost.sizeDelta.x + this.hSpace, lastItemPost.anchoredPosition.y);

            }
        }
        else
        {
            addRect.anchoredPosition = oldRect;
        }
    }
}
