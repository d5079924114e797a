/*
 * Runs a chat and address-book screen: on wake it fetches the friend list and builds one prefab
 * row per friend. It then lets the user search for and add users, answer pending friend requests,
 * delete friends and build group chats from chosen friends. Each server call goes through
 * APIHelper, and its callback changes the UI only when the status is SUCCESS. Two shared
 * references, isShowingPanelOfRightSide and selectedItemBackground, keep one right-hand panel and
 * one row highlight visible at a time. Update polls the mouse every frame to open or close the
 * popup menu and to re-filter friends while group-chat mode shows its search bar.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio;

/// <summary>
/// MonoBehaviour-style view built on PersonalNextView. Its handlers are attached at runtime through
/// UIClickListener, and sometimes EventTriggerListener, rather than in the inspector.
/// </summary>
public class ChatView : PersonalNextView
{
    /// <summary>
    /// Friend-row container. Every loop over friend rows starts at index fixedCount, so the first
    /// fixedCount children are never treated as friends. Its height is recomputed from
    /// addressbookListChildCount.
    /// </summary>
    public GridLayoutGroup addressbookListGrid;

    /// <summary>
    /// The white and blue tab buttons work as pairs. Clicking a white button hides it and shows its
    /// blue twin, so only white buttons ever need click handlers.
    /// </summary>
    public GameObject whiteChatBtn;
    public GameObject whiteAddressbookBtn;
    public GameObject blueChatBtn;
    public GameObject blueAddressbookBtn;

    /// <summary>
    /// Only one of these two lists is active at a time; OnChatAndAddressbookBtnClick swaps them.
    /// </summary>
    public GameObject addressbookItemList;
    public GameObject chatItemList;

    /// <summary>
    /// addButton opens popupFrame. The two buttons inside it are not wired as click handlers;
    /// PopupFrameManager hit-tests them from Update instead.
    /// </summary>
    public GameObject addButton;
    public GameObject popupFrame;
    public GameObject beginGroupChatBtn;
    public GameObject addFriendBtn;

    public GameObject addFriendPanel;
    [Header("AddFriendPanel")]//添加好友的输入框及相应字段! 
    public InputField inputField;
    public GameObject clearButton;
    public GameObject buttonSearch;

    /// <summary>
    /// Display of the single search result. The parent of userStatus is the whole result row and is
    /// also the click target that sends the add request.
    /// </summary>
    public RawImage userHead;
    public Text userName;
    public Text userPhone;
    public Text userStatus;

    //admin:搜索添加完成,出现右侧"好友请求!"列表,通过优先级排序! 
    public GameObject friendsRequest;
    /// <summary>
    /// Fixed row that shows the group list. Both it and friendsRequest are hidden in group-chat
    /// mode and shown again by InitBeginGroupView.
    /// </summary>
    public GameObject group;
    public GameObject friendsRequestStatusPanel;
    /// <summary>
    /// Rebuilt from scratch on every friends-request click, so its children never outlive one
    /// fetch.
    /// </summary>
    public GameObject friendsRequestStatusGrid;
    public GameObject groupPanel;
    public GameObject singleFriendPanel;

    //admin:开始进行群聊的(部分) 
    public GameObject topButtonManager;
    public GameObject topSearchFriendManager;
    /// <summary>
    /// Panel for creating a group. beginGroupChatSelectedFriendGrid holds one
    /// ChatViewSelectedGroupMember child per chosen friend, and the confirm handler reads their
    /// user IDs.
    /// </summary>
    public GameObject beginGroupChatPanel;
    public GridLayoutGroup beginGroupChatSelectedFriendGrid;
    public GameObject buttonModifyGroupName;
    public InputField groupName;

    //admin:群聊列表 
    public GridLayoutGroup groupGrid;

    /// <summary>
    /// Null until the first highlight, and reset to null by HideItemBackground.
    /// </summary>
    GameObject selectedItemBackground; //选中某个item时,显示的背景! 
    /// <summary>
    /// Null until RightSidePanelManager first runs; it is the panel that the next call will hide.
    /// </summary>
    GameObject isShowingPanelOfRightSide; //当前显示在右侧的面板! 

    /// <summary>
    /// Row of the friend shown in the detail panel; OnDeleteFriendButtonClick destroys it when the
    /// server accepts the delete.
    /// </summary>
    private GameObject selectedFriend;

    /// <summary>
    /// Friend rows plus fixedCount. The address-book height is 178 times this value, so every row
    /// added or removed must go through IncreaseGridSize or DecreaseGridSize.
    /// </summary>
    int addressbookListChildCount;
    /// <summary>
    /// ID of the first search match, kept so SendAddFriendRequest knows whom to add.
    /// </summary>
    string searchedUserID;
    /// <summary>
    /// Used in two ways: as the number of leading grid children skipped in friend loops, and as the
    /// divisor that splits group avatars between the top and bottom grids.
    /// </summary>
    const int fixedCount = 2;
    /// <summary>
    /// Set to the group count by SendGroupInfoRequest and stepped by the Increase and Decrease
    /// helpers.
    /// </summary>
    int grouGridChildCount;
    string idOfselectedFriend;
    /// <summary>
    /// Set when the popup's group-chat button is pressed and cleared by InitBeginGroupView. While
    /// true, clicking a friend row toggles selection instead of opening the detail panel.
    /// </summary>
    bool isBeginGroupChatMode;
    /// <summary>
    /// Member IDs joined with underscores, rebuilt on every confirm.
    /// </summary>
    string beginGroupChatID;
    /// <summary>
    /// Set while the mouse is held on the top search field. While it is true, Update re-runs the
    /// friend filter every frame.
    /// </summary>
    bool isUpdateSearchResult;

    //admin:为了解决群聊项目排序的bug;
    int accumulatedGroupItemClickCount = 0;

    /// <summary>
    /// Calls base.WhenAwake first, then starts the friend fetch and wires handlers. Only
    /// whiteChatBtn of the tab pair is wired here; the other white button gets its handler the
    /// first time the tabs are switched.
    /// </summary>
    protected override void WhenAwake()
    {
        base.WhenAwake();
        //admin:第一次启动ChatView后,做相应的操作!服务器请求!
        SendGetFriendsListRequest();
        UIClickListener.Get(whiteChatBtn).ClickHandler = OnChatAndAddressbookBtnClick;
        UIClickListener.Get(addButton).ClickHandler = OnAddButtonClick;
        UIClickListener.Get(friendsRequest).ClickHandler = SendFriendsBegRequest;
        UIClickListener.Get(group).ClickHandler = OnGroupItemClick;
    }

    /// <summary>
    /// The order matters. The popup buttons are hit-tested first so a press can open a panel. The
    /// placeholder fix runs next, and the friend filter runs last so it sees this frame's input.
    /// </summary>
    void Update()
    {
        // Both calls run each frame against the same press. PopupFrameManager's miss handling
        // checks for the other button, so one call does not close the popup before the other can
        // act.
        PopupFrameManager(beginGroupChatBtn, beginGroupChatPanel);
        PopupFrameManager(addFriendBtn, addFriendPanel);

        //admin:当用户搜索框空了后,恢复原来的clearButton及placeholder
        if (Input.GetMouseButtonDown(0) && inputField.text == string.Empty && inputField.gameObject.activeSelf)
        {
            //admin:为了防止InputField的clearButton与Main_mask,placeholder的BUG");
            UIUtility.IsHitUI(inputField.transform, null, () =>
            {
                inputField.gameObject.SetActive(true);
                var placeHolder = inputField.transform.Find("Placeholder");
                placeHolder.GetComponent<Text>().enabled = true;
                placeHolder.GetComponent<Text>().text = "   查找好友...";
            });
        }

        // GetMouseButton is true for every frame the button is held, not just the first, so
        // holding over the field keeps the flag set.
        if (Input.GetMouseButton(0) && topSearchFriendManager.activeSelf)
        {
            if (UIUtility.IsHitUI(topSearchFriendManager.transform.Find("InputField"), null, null))
            {
                isUpdateSearchResult = true;
            }
        }

        if (isUpdateSearchResult)
        {
            UpdateOnBeginGroupSearch();
        }
    }

    /// <summary>
    /// Both branches have the same shape: hide the pressed white button, show its blue twin, show
    /// the other white button and attach this handler to it, then swap the visible list.
    /// </summary>
    public void OnChatAndAddressbookBtnClick(GameObject gameObject)
    {
        //admin:聊天详情响应了!
        if (gameObject == whiteChatBtn)
        {
            gameObject.SetActive(false);

            blueChatBtn.SetActive(true);
            blueAddressbookBtn.SetActive(false);
            whiteAddressbookBtn.SetActive(true);
            UIClickListener.Get(whiteAddressbookBtn).ClickHandler = OnChatAndAddressbookBtnClick;

            chatItemList.SetActive(true);
            addressbookItemList.SetActive(false);
        }

        if (gameObject == whiteAddressbookBtn)
        {
            gameObject.SetActive(false);

            blueAddressbookBtn.SetActive(true);
            blueChatBtn.SetActive(false);
            whiteChatBtn.SetActive(true);
            UIClickListener.Get(whiteChatBtn).ClickHandler = OnChatAndAddressbookBtnClick;

            addressbookItemList.SetActive(true);
            chatItemList.SetActive(false);
        }
    }

    /// <summary>
    /// Only shows the frame; the next left press is handled by PopupFrameManager in Update.
    /// </summary>
    public void OnAddButtonClick(GameObject gameObjec)
    {
        popupFrame.SetActive(true);
    }

    public void OnClearButtonClick(GameObject gameObject)
    {
        inputField.text = string.Empty;
    }

    /// <summary>
    /// Shows only the first match, listFriend[0]. If the status is not SUCCESS or the list is
    /// empty, the whole result row and its fields are hidden, so an earlier result does not stay on
    /// screen.
    /// </summary>
    public void OnButtonSearchClick(GameObject gameObject)
    {
        APIHelper.SearchUser(inputField.text, (listFriend, status) =>
        {
            APIHelper.DoWaiting();
            if (status == HTTPStatus.SUCCESS && listFriend.Count > 0)
            {
                var searchResult = userStatus.transform.parent.gameObject;
                searchResult.SetActive(true);

                userPhone.gameObject.SetActive(true);
                userPhone.text = listFriend[0].Phone;

                userName.gameObject.SetActive(true);
                userName.text = listFriend[0].UserName;

                searchedUserID = listFriend[0].Id;

                userHead.gameObject.SetActive(true);
                // The value returned by the MJTextureLoader indexer is assigned at once. The
                // callback then replaces it with the texture it delivers, so the image may change
                // after this method returns.
                userHead.texture = new MJTextureLoader(null, false, null, null)[ConfigHelper.WebConfig.PicturePath + listFriend[0].Portrait, (tex) =>
                    {
                        userHead.texture = tex;
                    }, false, Priority.Normal, PlaceHolderType.X1x1];
                userStatus.text = "加为好友";
                // The click handler is attached again on every search. SendAddFriendRequest reads
                // searchedUserID and the displayed fields, not the server result.
                UIClickListener.Get(searchResult).ClickHandler = SendAddFriendRequest;
            }
            else
            {
                userStatus.transform.parent.gameObject.SetActive(false);

                userPhone.gameObject.SetActive(false);
                userName.gameObject.SetActive(false);
                userHead.gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// admin:点击"通讯录好友",出现左侧项目Background,右侧出现相应的东西;
    /// </summary>
    /// <param name="go"></param>
    public void OnAddressbookFriendSingleItemClick(GameObject go)
    {
        SelectedItemBackgroundManager(go.transform.Find("SingleItemSelectedBg").gameObject);
        //admin:当"是否是选择群聊"时,为true;进入相关逻辑
        if (isBeginGroupChatMode)
        {
            // Toggling is keyed on selectedFlag. If it is hidden, the item's own OnSelectedClick
            // selects it. If it is shown, the flag is hidden, the circle is shown again and the
            // item's createdObject is destroyed.
            ChataddressbookSingleItem chataddressbookSingleItem = go.GetComponent<ChataddressbookSingleItem>();
            //admin:首先判断选中判断框显不显示;
            if (!chataddressbookSingleItem.selectedFlag.activeSelf)
            {
                chataddressbookSingleItem.OnSelectedClick(go);
                return;
            } else if (chataddressbookSingleItem.selectedFlag.activeSelf) {
                chataddressbookSingleItem.selectedFlag.SetActive(false);
                chataddressbookSingleItem.backgroundCircle.SetActive(true);
                Destroy(chataddressbookSingleItem.createdObject);
                return;
            }
        }

        RightSidePanelManager(singleFriendPanel);

        idOfselectedFriend = go.GetComponent<ChataddressbookSingleItem>().userID;
        selectedFriend = go;

        singleFriendPanel.transform.Find("UserName").GetComponent<Text>().text = go.GetComponent<ChataddressbookSingleItem>().userName;
        singleFriendPanel.transform.Find("Phone").GetComponent<Text>().text = go.GetComponent<ChataddressbookSingleItem>().phone;
        // The head image is copied only when the row has a texture; otherwise the panel keeps
        // whatever image it showed before.
        if (go.GetComponent<ChataddressbookSingleItem>().headImage.texture)
        {
            singleFriendPanel.transform.Find("HeadImage").GetComponent<RawImage>().texture = go.GetComponent<ChataddressbookSingleItem>().headImage.texture;
        }
        // The two buttons are rewired on every open; both rely on idOfselectedFriend and
        // selectedFriend, which were just set.
        UIClickListener.Get(singleFriendPanel.transform.Find("ButtonSendMessage").gameObject).ClickHandler = OnClickSendMessage;
        UIClickListener.Get(singleFriendPanel.transform.Find("ButtonDeleteFriend").gameObject).ClickHandler = OnDeleteFriendButtonClick;
    }

    /// <summary>
    /// Acts on the friend last opened in the detail panel. On success it destroys that row, shrinks
    /// the grid by one row height (178) and hides the panel.
    /// </summary>
    public void OnDeleteFriendButtonClick(GameObject go)
    {
        APIHelper.DeleteFriend(idOfselectedFriend, (result, status) =>
        {
            APIHelper.DoWaiting();
            if (status == HTTPStatus.SUCCESS)
            {
                Destroy(selectedFriend);
                DecreaseGridSize(GridEnum.AddressbookGrid);

                singleFriendPanel.SetActive(false);
            }
        });
    }

    public void OnClickSendMessage(GameObject go)
    {
    }

    /// <summary>
    /// admin:添加好友后,改变通讯录中的,UI布局!
    /// </summary>
    /// <param name="gameObject"></param>
    public void SendAddFriendRequest(GameObject gameObject)
    {
        APIHelper.AddFriend(searchedUserID, (empty, status) =>
        {
            APIHelper.DoWaiting();
            if (status == HTTPStatus.SUCCESS)
            {
                //admin:改变尺寸,改变界面相应的大小!
                IncreaseGridSize(GridEnum.AddressbookGrid);

                var go = Instantiate(Resources.Load("UI/Prefabs/ChatAddressbookSingleItem")) as GameObject;
                go.transform.SetParent(addressbookListGrid.transform, false);
                var chataddressbookSingleItem = go.GetComponent<ChataddressbookSingleItem>();
                chataddressbookSingleItem.userName = userName.text;
                chataddressbookSingleItem.phone = userPhone.text;
                chataddressbookSingleItem.userID = searchedUserID;
                // Sets headImage.texture on the row's existing RawImage. Row clicks later copy
                // headImage.texture into the detail panel.
                chataddressbookSingleItem.headImage.texture = userHead.texture;

                go.transform.Find("Name").GetComponent<Text>().text = userName.text;
                go.transform.Find("Icon").GetComponent<RawImage>().texture = userHead.texture;
                UIClickListener.Get(go).ClickHandler = OnAddressbookFriendSingleItemClick;
            }
        });
    }

    /// <summary>
    /// admin:通讯录请求成功,并在客户端处理显示,通讯录好友申请
    /// </summary>
    /// <param name="go"></param>
    private void SendFriendsBegRequest(GameObject go)
    {
        RightSidePanelManager(friendsRequestStatusPanel);
        SelectedItemBackgroundManager(go.transform.Find("SingleItemSelectedBg").gameObject);
        APIHelper.GetPendingFriends((result, status) =>
        {
            APIHelper.DoWaiting();
            // Destroy is deferred to the end of the frame, so removing children while enumerating
            // the transform does not disturb the loop.
            foreach (Transform child in friendsRequestStatusGrid.transform)
            {
                Destroy(child.gameObject);//为了调用Start()方法,点击 "通讯录好友申请" 重新显示! 
            }
            if (status == HTTPStatus.SUCCESS && result.Count > 0)
            {
                for (int i = 0; i < result.Count; i++)
                {
                    //admin:判断该请求是否需要忽略! 
                    if (Singleton<ChatViewIgnoreInstance>.Instance.ignoreFriendsID.Count > 0 && Singleton<ChatViewIgnoreInstance>.Instance.ignoreFriendsID.Contains(result[i].Id))
                    {
                        continue;
                    }
                    var singleItem = Instantiate(Resources.Load("UI/Prefabs/FriendsRequestSingleItem")) as GameObject;
                    singleItem.transform.SetParent(friendsRequestStatusGrid.transform, false);
                    // Names longer than four characters are cut: for example, "Alexander" is shown
                    // as "Alex...". Names of four characters or fewer are shown whole.
                    singleItem.transform.Find("Name").GetComponent<Text>().text = result[i].UserName.Length > 4 ? result[i].UserName.Substring(0, 4) + "..." : result[i].UserName;
                    singleItem.transform.Find("Phone").GetComponent<Text>().text = result[i].Phone;
                    singleItem.transform.Find("HeadImage").GetComponent<RawImage>().texture =
                    new MJTextureLoader(null, false, null, null)[ConfigHelper.WebConfig.PicturePath + result[i].Portrait, (tex) =>
                        {
                            singleItem.transform.Find("HeadImage").GetComponent<RawImage>().texture = tex;
                        }, false, Priority.Normal, PlaceHolderType.X1x1];
                    var FriendsRequestSingleItem = singleItem.GetComponent<FriendsRequestSingleItem>();
                    FriendsRequestSingleItem.ID = result[i].Id;
                    FriendsRequestSingleItem.Phone = result[i].Phone;
                    FriendsRequestSingleItem.UserName = result[i].UserName;
                    // The accept, refuse and ignore handlers find the request through
                    // go.transform.parent, so each button must be a direct child of the
                    // FriendsRequestSingleItem object.
                    UIClickListener.Get(FriendsRequestSingleItem.buttonAccept).ClickHandler = AcceptBeg;
                    UIClickListener.Get(FriendsRequestSingleItem.buttonRefuse).ClickHandler = RefuseBeg;
                    UIClickListener.Get(FriendsRequestSingleItem.buttonIgnore).ClickHandler = IgnoreBeg;
                }
            }
        });
    }
    /// <summary>
    /// admin:群接受好友的请求!
    /// </summary>
    /// <param name="go"></param>
    public void AcceptBeg(GameObject go)
    {
        APIHelper.ProcessFriend(go.transform.parent.GetComponent<FriendsRequestSingleItem>().ID, 1, (result, status) =>
        {
            APIHelper.DoWaiting();
            if (status == HTTPStatus.SUCCESS)
            {
                //admin:当同意添加好友后,先从"好友请求列表"里面去除;
                Destroy(go.transform.parent.gameObject);
                //admin:接受好友请求后,先把左侧通讯录内的好友添加进去! 
                IncreaseGridSize(GridEnum.AddressbookGrid);

                var singleItemPrefab = Instantiate(Resources.Load("UI/Prefabs/ChatAddressbookSingleItem")) as GameObject;
                singleItemPrefab.transform.SetParent(addressbookListGrid.transform, false);

                var singleItem = singleItemPrefab.GetComponent<ChataddressbookSingleItem>();
                FriendsRequestSingleItem friendsRequestSignleItem = go.transform.parent.GetComponent<FriendsRequestSingleItem>();
                singleItem.userName = friendsRequestSignleItem.UserName;
                singleItem.phone = friendsRequestSignleItem.Phone;
                singleItem.userID = friendsRequestSignleItem.ID;

                singleItemPrefab.transform.Find("Name").GetComponent<Text>().text = singleItem.userName;
                // The icon is copied from friendsRequestSignleItem.headImage, not from the
                // HeadImage child that SendFriendsBegRequest filled.
                singleItemPrefab.transform.Find("Icon").GetComponent<RawImage>().texture = friendsRequestSignleItem.headImage.texture;
                UIClickListener.Get(singleItemPrefab).ClickHandler = OnAddressbookFriendSingleItemClick;
            }
        });
    }
    /// <summary>
    /// admin:群拒绝好友的请求!
    /// </summary>
    /// <param name="go"></param>
    public void RefuseBeg(GameObject go)
    {
        // Like AcceptBeg, but it only removes the request row on success; the address book is not
        // touched.
        APIHelper.ProcessFriend(go.transform.parent.GetComponent<FriendsRequestSingleItem>().ID, 0, (result, status) =>
        {
            APIHelper.DoWaiting();
            if (status == HTTPStatus.SUCCESS)
            {
                Destroy(go.transform.parent.gameObject);
            }
        });
    }

    /// <summary>
    /// 忽略某条请求记录
    /// </summary>
    /// <param name="go"></param>
    public void IgnoreBeg(GameObject go)
    {
        Singleton<ChatViewIgnoreInstance>.Instance.ignoreFriendsID.Add(go.transform.parent.GetComponent<FriendsRequestSingleItem>().ID);
        Destroy(go.transform.parent.gameObject);
    }

    /// <summary>
    /// admin:点击群聊后,出现相关的UI布局! 
    /// </summary>
    /// <param name="gameObject"></param>
    public void OnGroupItemClick(GameObject gameObject)
    {
        accumulatedGroupItemClickCount++;
        //admin: " 群聊 " 的子节点大小随时变,重点处理! 
        groupGrid.gameObject.GetComponent<RectTransform>().localPosition = Vector3.zero;

        RightSidePanelManager(groupPanel);
        //admin:这里需要传一个类型,确定selectedItemBackground要放在什么位置!
        SelectedItemBackgroundManager(gameObject.transform.Find("SingleItemSelectedBg").gameObject);

        if (accumulatedGroupItemClickCount <= 1)
        {
            // The grid is cleared before the fetch, because SendGroupInfoRequest appends rows
            // without removing any.
            DestroyAllChilds(groupGrid);
            SendGroupInfoRequest();
        }
    }

    /// <summary>
    /// Clears the group-mode search field. The filter then re-runs only while isUpdateSearchResult
    /// is set.
    /// </summary>
    public void OnClearSearchTextButtonClick(GameObject gameobject)
    {
        topSearchFriendManager.GetComponentInChildren<InputField>().text = string.Empty;
    }

    public void OnModifyGroupNameButton(GameObject go)
    {
        groupName.ActivateInputField();
    }

    /// <summary>
    /// Joins member IDs with underscores and no trailing separator. For example, members "a", "b"
    /// and "c" give "a_b_c"; an empty selection grid gives an empty string.
    /// </summary>
    public void OnBeginGroupChatPanelConfirmButtonClick(GameObject go)
    {
        beginGroupChatID = string.Empty;
        for (int i = 0; i < beginGroupChatSelectedFriendGrid.transform.childCount; i++)
        {
            string id = beginGroupChatSelectedFriendGrid.transform.GetChild(i).GetComponent<ChatViewSelectedGroupMember>().userID;
            if (i == beginGroupChatSelectedFriendGrid.transform.childCount - 1)
            {
                beginGroupChatID += id;
            }
            else
            {
                beginGroupChatID += id + "_";
            }
        }

        // Sends groupName.text as typed. On success the group list is rebuilt and the view returns
        // to the group panel.
        APIHelper.CreateGroup(groupName.text, beginGroupChatID, (result, status) =>
        {
            APIHelper.DoWaiting();
            if (status == HTTPStatus.SUCCESS)
            {
                DestroyAllChilds(groupGrid);
                SendGroupInfoRequest();
                BeginGroupViewReturnToGroup();
            }
        });
    }

    /// <summary>
    /// The default argument lets this serve both as a click handler and as a direct call. It leaves
    /// group mode and undoes the filter so every friend row shows.
    /// </summary>
    public void BeginGroupViewReturnToAddressbookView(GameObject go = null)
    {
        InitBeginGroupView();
        PresentAllFriends();
    }

    /// <summary>
    /// admin:客户端请求服务器 --  " 我的通讯录 " 
    /// </summary>
    public void SendGetFriendsListRequest()
    {
        //admin:拿到通讯录的数据,开始显示!
        APIHelper.GetFriends((result, status) =>
        {
            if (status == HTTPStatus.SUCCESS)
            {
                addressbookListChildCount = result.Count + fixedCount;
                addressbookListGrid.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(544.5f, 178 * addressbookListChildCount);

                for (int i = 0; i < result.Count; i++)
                {
                    var go = Instantiate(Resources.Load("UI/Prefabs/ChatAddressbookSingleItem")) as GameObject;
                    go.transform.SetParent(addressbookListGrid.transform, false);
                    go.transform.Find("Name").GetComponent<Text>().text = result[i].UserName;
                    go.GetComponent<ChataddressbookSingleItem>().userName = result[i].UserName;
                    go.GetComponent<ChataddressbookSingleItem>().phone = result[i].Phone;
                    go.GetComponent<ChataddressbookSingleItem>().userID = result[i].Id;
                    var rawImage = go.transform.Find("Icon").GetComponent<RawImage>();
                    rawImage.texture = new MJTextureLoader(null, false, null, null)[ConfigHelper.WebConfig.PicturePath + result[i].Portrait, (tex) =>
                        {
                            rawImage.texture = tex;
                        }, false, Priority.Normal, PlaceHolderType.X1x1];
                    // The row's headImage points at its Icon RawImage. The detail panel therefore
                    // reads whatever texture the loader has put there by the time of the click.
                    go.GetComponent<ChataddressbookSingleItem>().headImage = rawImage;
                    EventTriggerListener.Get(go).ClickHandler = OnAddressbookFriendSingleItemClick;
                }
            }
        });
    }

    /// <summary>
    /// admin:客户端请求服务器 -- " 群聊列表 "
    /// </summary>
    public void SendGroupInfoRequest()
    {
        APIHelper.GetGroups((result, status) =>
        {
            APIHelper.DoWaiting();
            if (status == HTTPStatus.SUCCESS)
            {
                for (int i = 0; i < result.Count; i++)
                {
                    grouGridChildCount = result.Count;
                    // Row height is 186 per group. It is set inside the loop, but the value is the
                    // same on every pass.
                    groupGrid.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1169, 186 * result.Count);
                    var groupClone = Instantiate(Resources.Load("UI/Prefabs/ChatViewGroupSingleItem")) as GameObject;
                    groupClone.transform.SetParent(groupGrid.transform, false);
                    //graoupName
                    groupClone.transform.Find("Text").GetComponent<Text>().text = result[i].Name;

                    //admin:头像设置问题!
                    GridLayoutGroup groupRawImageGrid1 = groupClone.transform.Find("Image/TopGrid").GetComponent<GridLayoutGroup>();
                    GridLayoutGroup groupRawImageGrid2 = groupClone.transform.Find("Image/BottomGrid").GetComponent<GridLayoutGroup>();
                    int groupTopGridChildCount = 0;
                    int groupBottomGridChildCount = 0;
                    // For six or fewer members the top grid gets Count / fixedCount (integer
                    // division) and the bottom grid gets the rest, which is always at least as
                    // many. For example, 5 members give top 2 and bottom 3.
                    if (result[i].Members.Count <= 6)
                    {
                        groupTopGridChildCount = result[i].Members.Count / fixedCount;
                        groupBottomGridChildCount = result[i].Members.Count - groupTopGridChildCount;
                        groupRawImageGrid1.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(90, 45);
                        groupRawImageGrid2.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(90, 45);
                        // The bottom grid is 90 wide. With 3 avatars, 3 × 45 = 135 > 90, so both
                        // grids use 30-pixel cells. With 4 members, bottom is 2 and 2 × 45 = 90,
                        // which does not exceed 90, so both grids keep 45-pixel cells.
                        if (groupBottomGridChildCount * 45 > 90)
                        {
                            groupRawImageGrid1.cellSize = new Vector2(30, 30);
                            groupRawImageGrid2.cellSize = new Vector2(30, 30);
                        }
                        else
                        {
                            groupRawImageGrid1.cellSize = new Vector2(45, 45);
                            groupRawImageGrid2.cellSize = new Vector2(45, 45);
                        }
                        for (int j = 0; j < result[i].Members.Count; j++)
                        {
                            var singleRawImage = Instantiate(Resources.Load("UI/Prefabs/ChatViewSingleRawImage")) as GameObject;
                            singleRawImage.GetComponent<RawImage>().texture = new MJTextureLoader(null, false, null, null)[ConfigHelper.WebConfig.PicturePath + result[i].Members[j].Portrait, (tex) =>
                                {
                                    singleRawImage.GetComponent<RawImage>().texture = tex;
                                }, false, Priority.Normal, PlaceHolderType.X1x1];
                            // The first groupBottomGridChildCount members go to the bottom grid
                            // and the rest to the top grid.
                            if (j < groupBottomGridChildCount)
                            {
                                singleRawImage.transform.SetParent(groupRawImageGrid2.transform, false);
                            }
                            else
                            {
                                singleRawImage.transform.SetParent(groupRawImageGrid1.transform, false);
                            }
                        }
                    }
                    else
                    {
                        // Above six members, the bottom grid holds two rows of 30-pixel cells
                        // (90×60) and the top grid one row (90×30).
                        groupRawImageGrid1.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(90, 30);
                        //admin:修改了这个特殊情况下的轴心点!
                        groupRawImageGrid1.gameObject.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1.25f);
                        groupRawImageGrid2.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(90, 60);
                        groupRawImageGrid1.cellSize = new Vector2(30, 30);
                        groupRawImageGrid2.cellSize = new Vector2(30, 30);
                        // The bottom grid always takes six avatars. The top grid takes the count
                        // minus six, capped at six: 9 members give 6 + 3, and 20 members give 6 +
                        // 6, so only the first twelve are shown.
                        groupBottomGridChildCount = 6;
                        //admin:简单的方式,取前十二个图片显示就OK!
                        if (result[i].Members.Count >= 12)
                        {
                            groupTopGridChildCount = 6;
                        }
                        else
                        {
                            groupTopGridChildCount = result[i].Members.Count - groupBottomGridChildCount;
                        }
                        for (int j = 0; j < groupBottomGridChildCount + groupTopGridChildCount; j++)
                        {
                            var singleRawImage = Instantiate(Resources.Load("UI/Prefabs/ChatViewSingleRawImage")) as GameObject;
                            singleRawImage.GetComponent<RawImage>().texture = new MJTextureLoader(null, false, null, null)[ConfigHelper.WebConfig.PicturePath + result[i].Members[j].Portrait, (tex) =>
                                {
                                    singleRawImage.GetComponent<RawImage>().texture = tex;
                                }, false, Priority.Normal, PlaceHolderType.X1x1];

                            if (j < groupBottomGridChildCount)
                            {
                                singleRawImage.transform.SetParent(groupRawImageGrid2.transform, false);
                            }
                            else
                            {
                                singleRawImage.transform.SetParent(groupRawImageGrid1.transform, false);
                            }
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// admin:判断右侧面板的显示问题! 
    /// </summary>
    /// <param name="willShowPanelOfRightSide"></param>
    public void RightSidePanelManager(GameObject willShowPanelOfRightSide)
    {
        if (isShowingPanelOfRightSide)
        {
            isShowingPanelOfRightSide.SetActive(false);
        }
        willShowPanelOfRightSide.SetActive(true);
        isShowingPanelOfRightSide = willShowPanelOfRightSide;
    }

    /// <summary>
    /// admin:左侧选中项背景显示问题;
    /// </summary>
    /// <param name="willShowBackground"></param>
    public void SelectedItemBackgroundManager(GameObject willShowBackground)
    {
        if (selectedItemBackground)
        {
            selectedItemBackground.SetActive(false);
        }
        willShowBackground.SetActive(true);
        selectedItemBackground = willShowBackground;
    }

    /// <summary>
    /// admin:用于是否显示 "群聊头像下的背景"  
    /// </summary>
    public void HideItemBackground()
    {
        if (selectedItemBackground)
        {
            selectedItemBackground.SetActive(false);
        }
        selectedItemBackground = null;
    }

    /// <summary>
    /// admin:某个开关按钮后,popupframe的消失与显示!处理! 
    /// </summary>
    /// <param name="btn"></param>
    /// <param name="responsePanel"></param>
    public void PopupFrameManager(GameObject btn, GameObject responsePanel)
    {
        if (Input.GetMouseButtonDown(0) && popupFrame.activeSelf)
        {
            UIUtility.IsHitUI(btn.transform, () =>
            {
                RightSidePanelManager(responsePanel);
                HideItemBackground();
                popupFrame.SetActive(false);
                //admin:不同的开关界面,不同的处理方式!
                if (btn == addFriendBtn)
                {
                    inputField.text = string.Empty;
                    userHead.gameObject.SetActive(false);
                    userName.gameObject.SetActive(false);
                    userPhone.gameObject.SetActive(false);
                    userStatus.transform.parent.gameObject.SetActive(false);
                    UIClickListener.Get(clearButton).ClickHandler = OnClearButtonClick;
                    UIClickListener.Get(buttonSearch).ClickHandler = OnButtonSearchClick;
                }
                //admin:打开群列表后,需要进行的设置;
                if (btn == beginGroupChatBtn)
                {
                    // Enters group-chat mode: it sets the flag, sets the default group name, wires
                    // the panel buttons, swaps the top tabs for the search bar, hides the two
                    // fixed rows and shows a selection circle on every visible friend row.
                    isBeginGroupChatMode = true;
                    RightSidePanelManager(beginGroupChatPanel);
                    beginGroupChatPanel.transform.Find("GroupName").GetComponent<InputField>().text = "群聊名称";
                    UIClickListener.Get(buttonModifyGroupName).ClickHandler = OnModifyGroupNameButton;
                    UIClickListener.Get(beginGroupChatPanel.transform.Find("ButtonCancel").gameObject).ClickHandler = BeginGroupViewReturnToAddressbookView;
                    UIClickListener.Get(beginGroupChatPanel.transform.Find("ButtonConfirm").gameObject).ClickHandler = OnBeginGroupChatPanelConfirmButtonClick;

                    HideItemBackground();
                    friendsRequest.SetActive(false);
                    group.SetActive(false);
                    topButtonManager.SetActive(false);
                    topSearchFriendManager.SetActive(true);
                    UIClickListener.Get(topSearchFriendManager.transform.Find("Button").gameObject).ClickHandler = OnClearSearchTextButtonClick;
                    foreach (Transform child in addressbookListGrid.transform)
                    {
                        // Inactive rows are skipped, so only visible rows get the circle and its
                        // click handler.
                        if (!child.gameObject.activeSelf)
                        {
                            continue;
                        }
                        ChataddressbookSingleItem chataddressbookSingleItem = child.GetComponent<ChataddressbookSingleItem>();
                        chataddressbookSingleItem.backgroundCircle.SetActive(true);
                        UIClickListener.Get(chataddressbookSingleItem.backgroundCircle).ClickHandler = chataddressbookSingleItem.OnSelectedClick;
                    }
                }
            }, () =>
            {
                //admin:当添加好友和点击了右侧导航栏三角开关 "群列表" 后,第二次点击两个按钮之外,其会关闭!
                if (btn == addFriendBtn && !UIUtility.IsHitUI(beginGroupChatBtn.transform))
                {
                    popupFrame.SetActive(false);
                }
                if (btn == beginGroupChatBtn && !UIUtility.IsHitUI(addFriendBtn.transform))
                {
                    popupFrame.SetActive(false);
                }
            });
        }
    }

    //admin:开始群聊时,顶部带搜索框的Update更新部分! 
    public void UpdateOnBeginGroupSearch()
    {
        string searchTarget = ChatViewFriendSearch.GetChineseSpell(topSearchFriendManager.GetComponentInChildren<InputField>().text).ToUpper();
        List<ChatViewFriendSearch> chatViewFriendSearchs = new List<ChatViewFriendSearch>();
        // Starts at fixedCount so only friend rows are wrapped in search entries.
        for (int i = fixedCount; i < addressbookListGrid.transform.childCount; i++)
        {
            string userName = addressbookListGrid.transform.GetChild(i).GetComponent<ChataddressbookSingleItem>().userName;
            string userID = addressbookListGrid.transform.GetChild(i).GetComponent<ChataddressbookSingleItem>().userID;
            ChatViewFriendSearch chatViewFriendSearch = new ChatViewFriendSearch(userName, userID);
            chatViewFriendSearchs.Add(chatViewFriendSearch);
        }
        //admin:获取了符合查询目标的好友对象
        List<ChatViewFriendSearch> targetFriendSearch = chatViewFriendSearchs.FindAll(p =>
        {
            // An empty string is contained in every string, so when the converted query is empty
            // every friend matches.
            return p.HeadSpell.Contains(searchTarget) || p.UserName.Contains(searchTarget) || p.FullSpell.Contains(searchTarget);
        });

        // Runs a linear Find per row on every frame while the flag is set, so the cost grows with
        // friends times matches.
        for (int i = fixedCount; i < addressbookListGrid.transform.childCount; i++)
        {
            string id = addressbookListGrid.transform.GetChild(i).GetComponent<ChataddressbookSingleItem>().userID;

            if (targetFriendSearch.Find(m =>
            {
                return m.UserID == id;
            }) == null)
            {
                addressbookListGrid.transform.GetChild(i).gameObject.SetActive(false);
            }
            else
            {
                addressbookListGrid.transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// admin:返回群聊面板
    /// </summary>
    /// <param name="go"></param>
    public void BeginGroupViewReturnToGroup(GameObject go = null)
    {
        InitBeginGroupView();
        GameObject defaultBackground = group.transform.Find("SingleItemSelectedBg").gameObject;
        SelectedItemBackgroundManager(defaultBackground);
        RightSidePanelManager(groupPanel);
        PresentAllFriends();
    }

    /// <summary>
    /// admin:点击了群聊,之前的相关东西需要恢复初始化状态;
    /// </summary>
    public void InitBeginGroupView()
    {
        topSearchFriendManager.transform.Find("InputField").GetComponent<InputField>().text = string.Empty;
        foreach (Transform child in addressbookListGrid.transform)
        {
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            child.Find("SelectedCircle").gameObject.SetActive(false);
            child.Find("Selected").gameObject.SetActive(false);
        }

        foreach (Transform beginGroupChatSelecterdFriend in beginGroupChatSelectedFriendGrid.transform)
        {
            Destroy(beginGroupChatSelecterdFriend.gameObject);
        }
        beginGroupChatPanel.SetActive(false);

        HideItemBackground();
        topButtonManager.SetActive(true);
        friendsRequest.SetActive(true);
        group.SetActive(true);
        topSearchFriendManager.SetActive(false);
        isBeginGroupChatMode = false;
    }

    /// <summary>
    /// Adds one row to the chosen counter and resizes that grid. For example, an address book at 7
    /// becomes 8, giving a height of 178 × 8 = 1424. Group rows here use 179 per row.
    /// </summary>
    public void IncreaseGridSize(GridEnum gridEnum)
    {
        switch (gridEnum)
        {
            case GridEnum.AddressbookGrid:
                addressbookListChildCount++;
                addressbookListGrid.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(544.5f, 178 * addressbookListChildCount);
                break;
            case GridEnum.GroupGrid:
                grouGridChildCount++;
                groupGrid.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1169, 179 * grouGridChildCount);
                break;
        }
    }

    /// <summary>
    /// Mirrors IncreaseGridSize, removing one row from the counter before resizing.
    /// </summary>
    public void DecreaseGridSize(GridEnum gridEnum)
    {
        switch (gridEnum)
        {
            case GridEnum.AddressbookGrid:
                addressbookListChildCount--;
                addressbookListGrid.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(544.5f, 178 * addressbookListChildCount);
                break;
            case GridEnum.GroupGrid:
                grouGridChildCount--;
                groupGrid.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1168, 178 * grouGridChildCount);
                break;
        }
    }

    /// <summary>
    /// Reactivates every friend row from index fixedCount, undoing any hiding done by
    /// UpdateOnBeginGroupSearch.
    /// </summary>
    public void PresentAllFriends()
    {
        for (int i = fixedCount; i < addressbookListGrid.transform.childCount; i++)
        {
            addressbookListGrid.transform.GetChild(i).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// admin:销毁准备添加好友的列表;
    /// </summary>
    /// <param name="grid"></param>
    public void DestroyAllChilds(GridLayoutGroup grid)
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            Destroy(grid.transform.GetChild(i).gameObject);
        }
    }
}
