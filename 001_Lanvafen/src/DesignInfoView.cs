/*
 * Shows one design work's details and its two-level comment thread. On start it fetches every
 * comment and sorts them into top-level entries (ParentId -1) and replies grouped under their
 * parent's id. It then lays each item out by hand, using anchored positions and sizeDelta values
 * from estimated text line counts. Posting, replying and deleting each call the comment API and,
 * on an OK status, patch the existing layout in place: they insert or destroy one item, shift its
 * siblings by that item's height plus a fixed gap, and resize the root. Two dictionaries map
 * clicked buttons back to server comment ids. The running layout fields (nextFirstCommentPosY,
 * contentHeight) are shared between the first build and later deletions.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

public class DesignInfoView : ViewPresenter
{
    public RawImageView picture;
    public TextView picname;
    public ImageView hover;
    public RawImageScrollView rawImageScrollView;
    public Text infoName;
    public TextView viewCount;
    public TextView faviourCount;
    public Text style;
    public Text layout;
    public ButtonView goAhead;
    public TextView description;
    public ImageView back;
    public ImageView close;
    public RawImage headImage;

    public GameObject commentInputField;
    public GameObject loginTip;

    private GameObject commentButton;
    private Transform firstCommentRoot;

    private Text commentCountText;

    private GameObject noneCommentText;

    private ScrollRect scrollRect;

    private GameObject firstCommentTemplate;
    private GameObject secondCommentTemplate;

    private Text planAuthor;

    public GameObject shareWorkBtn;
    public GameObject workQRCode;

    private MJTextureLoader textureLoader;

    /// <summary>
    /// Must be assigned before WhenStart runs, since WhenStart and ShowComments read its Designer,
    /// DesignerAvatar and Id, and the share button reads Link.
    /// </summary>
    public DesignWorkInfo designWorkInfo;

    /// <summary>
    /// One duration of 0.3 s used for the panel fade, the scroll-to-top tween and the move and
    /// scale tweens of a newly posted comment.
    /// </summary>
    private const float scaleDuration = 0.3f;

    /// <summary>
    /// Maps a top-level comment id to the list of its replies. Dictionary.Add throws if the server
    /// sends two top-level comments with the same id.
    /// </summary>
    Dictionary<int, List<Comment>> dicFirstComments = new Dictionary<int, List<Comment>>();

    /// <summary>
    /// firstCommentList holds the top-level comments in the reverse of the order the server
    /// returned them. firstCommentCount feeds the count label and is adjusted by posting and
    /// deleting.
    /// </summary>
    List<Comment> firstCommentList;
    int firstCommentCount;

    /// <summary>
    /// dicReplyBtn maps each top-level item's reply button to that comment's id; sending a reply
    /// finds the button by name and looks the id up here. dicDeleteBtn does the same for delete
    /// buttons at both levels.
    /// </summary>
    Dictionary<GameObject, int> dicReplyBtn = new Dictionary<GameObject, int>();
    Dictionary<GameObject, int> dicDeleteBtn = new Dictionary<GameObject, int>();

    /// <summary>
    /// The reply box opened most recently, so opening another one can close it and restore the
    /// separator line below it.
    /// </summary>
    GameObject lastReplyInputField;

    /// <summary>
    /// Line height is estimated as fontSize times 1.32, and each character as one fontSize wide;
    /// for example a 24-point line is taken as 31.68 units tall.
    /// </summary>
    float wordHeightOfUnitSize = 1.32f;
    float wordWidthOfUnitSize = 1f;
    /// <summary>
    /// Anchored position of the first reply inside a top-level item, before it is pushed down by
    /// the parent text's extra lines.
    /// </summary>
    float secondCommentInitialPosX = 33f;
    float secondCommentInitialPosY = -129.43f;
    /// <summary>
    /// Vertical gaps: 6 between consecutive replies, 95 between top-level items.
    /// </summary>
    float secondCommentInterval = 6f;
    float firstCommentInterval = 95f;

    /// <summary>
    /// ShowComments resets this to secondCommentInitialPosY before laying out each top-level item,
    /// so this initial value is not used there.
    /// </summary>
    float nextSecondCommentPosY = -123.43f;
    /// <summary>
    /// Starts at 0, so the first top-level item sits at y 0 and each later one is lower by the
    /// previous item's height plus 95.
    /// </summary>
    float nextFirstCommentPosY;

    float contentHeight;

    protected override void WhenAwake()
    {
        // Starts transparent so the fade in Show has something to bring in.
        ViewGroup.alpha = 0f;
        GetComponentInChildren<RawImageScrollView>().space.x = 4f;
    }

    /// <summary>
    /// Runs each time the object is enabled and re-checks the login state, so a view shown again
    /// after logging in swaps the login tip for the comment box.
    /// </summary>
    void OnEnable()
    {
        if (UserHelper.AuthLevel == AccessLevel.None)
        {
            loginTip.SetActive(true);
            commentInputField.SetActive(false);
            UIClickListener.Get(loginTip.transform.Find("Button").gameObject).ClickHandler = OnLoginButtonClick;
        }
        else
        {
            commentInputField.SetActive(true);
            loginTip.SetActive(false);
        }
    }

    /// <summary>
    /// The child lookups use fixed hierarchy paths; if the prefab differs, Find returns null and
    /// the first use throws. The lookups must come before ShowComments, whose callback uses the
    /// root and templates.
    /// </summary>
    protected override void WhenStart()
    {
        base.WhenStart();

        // Shared by every avatar load in this view; each indexer call assigns its return value
        // now, and its callback assigns the texture again with whatever it passes.
        textureLoader = new MJTextureLoader(null, false, null, null);

        scrollRect = transform.Find("Content/RightContent/DesignInfoViewCommentContent").GetComponent<ScrollRect>();

        commentButton = transform.Find("Content/RightContent/CommentInputField/SendComment/CommentButton").gameObject;
        firstCommentRoot = transform.Find("Content/RightContent/DesignInfoViewCommentContent/FirstCommentRoot");

        commentCountText = transform.Find("Content/RightContent/AllComment/CommentCountText").GetComponent<Text>();

        noneCommentText = transform.Find("Content/RightContent/NoneCommentText").gameObject;

        firstCommentTemplate = transform.Find("Template/DesignInfoViewCommentItem").gameObject;
        secondCommentTemplate = transform.Find("Template/ReplyCommentItem").gameObject;

        planAuthor = transform.Find("Content/RightContent/Auther/AutherName/Text").GetComponent<Text>();
        planAuthor.text = designWorkInfo.Designer;
        if (!string.IsNullOrEmpty(designWorkInfo.DesignerAvatar))
        {
            headImage.texture = textureLoader[ConfigHelper.WebConfig.PicturePath + designWorkInfo.DesignerAvatar, _ => headImage.texture = _, false, Priority.Normal, PlaceHolderType.X1x1];
        }

        ShowComments();

        UIClickListener.Get(shareWorkBtn).ClickHandler = OnShareWorkBtnClick;
        UIClickListener.Get(commentButton).ClickHandler = OnCommentButtonClick;
    }

    /// <summary>
    /// While the QR code is open, any left mouse press closes it.
    /// </summary>
    void Update()
    {
        if (workQRCode.activeSelf && Input.GetMouseButtonDown(0))
        {
            workQRCode.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the whole comment list once from the server response. Items are positioned top-down
    /// from running Y values, and each item's height is its template height plus the extra text
    /// lines and the heights of its replies.
    /// </summary>
    void ShowComments()
    {
        APIHelper.DoWaiting();
        APIHelper.GetDesignWorkComments(designWorkInfo.Id, (r, s) =>
        {
            if (s == HTTPStatus.OK)
            {
                var firstComments = new List<Comment>();
                //将评论进行分类，一级和二级
                for (int i = 0; i < r.Count; i++)
                {
                    // A ParentId of -1 marks a top-level comment; every such comment gets an empty
                    // reply list first so the second pass can fill it.
                    if (r[i].ParentId == -1)
                    {
                        firstComments.Add(r[i]);

                        var secondComments = new List<Comment>();

                        dicFirstComments.Add(r[i].Id, secondComments);     //将一级评论的id作为key存入字典，值为该评论的所有回复list，先初始化
                    }
                }

                firstCommentCount = firstComments.Count;

                commentCountText.text = "全部评论(" + firstCommentCount + ")";

                // noneCommentText is shown only when there are no top-level comments.
                if (firstCommentCount == 0)
                {
                    noneCommentText.SetActive(true);
                }
                else
                {
                    noneCommentText.SetActive(false);
                }

                //将评论整理到dicFirstComments对应的键值对的值中
                for (int i = 0; i < r.Count; i++)
                {
                    if (r[i].ParentId != -1)
                    {
                        // Replies whose parent id is not a top-level comment, such as a reply to a
                        // reply, have no key here and are not shown.
                        if (dicFirstComments.ContainsKey(r[i].ParentId))
                        {
                            dicFirstComments[r[i].ParentId].Add(r[i]);
                        }
                    }
                }

                //将一级评论倒序排列
                firstCommentList = SortComment(firstComments);

                int count = firstCommentList.Count;

                //逐个对一级评论进行处理
                for (int i = 0; i < count; i++)
                {
                    // Each top-level item lays out its replies from the same starting Y in its own
                    // local space.
                    nextSecondCommentPosY = secondCommentInitialPosY;
                    //根据键值对中List的个数实例化二级评论
                    GameObject firstCommentItem = UnityEngine.Object.Instantiate(firstCommentTemplate);
                    firstCommentItem.transform.SetParent(firstCommentRoot, false);

                    //复制一个一级评论的实例的回复按钮，添加到字典中，设置点击事件
                    GameObject replyBtn = firstCommentItem.transform.Find("ReplyCommentButton").gameObject;
                    // Each instantiated button is a new object, so these keys never collide.
                    dicReplyBtn.Add(replyBtn, firstCommentList[i].Id);
                    UIClickListener.Get(replyBtn).ClickHandler = OnReplyCommentButtonClick;

                    //判断一级评论的用户是否与评论的用户相同
                    if (IsSelfComment(firstCommentList[i].UserId))
                    {
                        //复制一个一级评论的实例的删除按钮，将删除按钮激活，然后添加到字典中，设置点击事件
                        GameObject deleteBtn = firstCommentItem.transform.Find("DeleteCommentButton").gameObject;
                        deleteBtn.SetActive(true);
                        dicDeleteBtn.Add(deleteBtn, firstCommentList[i].Id);
                        UIClickListener.Get(deleteBtn).ClickHandler = OnDeleteFirstComment;
                    }

                    firstCommentItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, nextFirstCommentPosY);
                    var firstComment = firstCommentItem.GetComponent<DesignInfoViewCommentItem>();
                    // The separator line is hidden on the top item, so lines appear only between
                    // items.
                    if (i == 0)
                        firstComment.intervalLine.SetActive(false);
                    else
                        firstComment.intervalLine.SetActive(true);

                    firstComment.commentHead.texture = textureLoader[ConfigHelper.WebConfig.PicturePath + firstCommentList[i].UserAvatar, tex => firstComment.commentHead.texture = tex, false, Priority.Normal, PlaceHolderType.X1x1];
                    firstComment.commentName.text = firstCommentList[i].User;
                    firstComment.commentTime.text = firstCommentList[i].Time;
                    firstComment.commentContent.text = firstCommentList[i].Content;

                    // Only lines beyond the first add height, because the template already fits
                    // one line. For example, 3 lines at font 24 add (3-1)*24*1.32 = 63.36.
                    int textHeight = GetAndSetTextHeight(firstComment.commentContent);
                    float itemHeight = 0f;
                    itemHeight += (textHeight - 1) * firstComment.commentContent.fontSize * wordHeightOfUnitSize;


                    //逐个对二级评论进行处理
                    int m = dicFirstComments[firstCommentList[i].Id].Count;

                    for (int j = 0; j < m; j++)
                    {

                        GameObject secondCommentItem = UnityEngine.Object.Instantiate(secondCommentTemplate);
                        secondCommentItem.transform.SetParent(firstComment.replyCommentRoot, false);

                        secondCommentItem.transform.Find("Comment").GetComponent<Text>().text = dicFirstComments[firstCommentList[i].Id][j].Content;
                        secondCommentItem.transform.Find("Name").GetComponent<Text>().text = dicFirstComments[firstCommentList[i].Id][j].User;
                        secondCommentItem.transform.Find("Date").GetComponent<Text>().text = dicFirstComments[firstCommentList[i].Id][j].Time;

                        //判断二级评论的用户是否与评论的用户相同
                        if (IsSelfComment(dicFirstComments[firstCommentList[i].Id][j].UserId))
                        {
                            //复制一个二级评论的实例的删除按钮，将删除按钮激活，然后添加到字典中，设置点击事件
                            GameObject deleteBtn = secondCommentItem.transform.Find("DeleteCommentButton").gameObject;
                            deleteBtn.SetActive(true);
                            UIClickListener.Get(deleteBtn).ClickHandler = OnDeleteSecondComment;
                            dicDeleteBtn.Add(deleteBtn, dicFirstComments[firstCommentList[i].Id][j].Id);
                        }

                        //修改二级评论的text位置和Rect大小
                        float secondCommentTextHeight = GetAndSetSecondCommentText(secondCommentItem.transform.Find("Comment").GetComponent<Text>());
                        // The first reply moves down by the parent text's extra height. With 3
                        // lines at font 24 it lands at -129.43 - 63.36 = -192.79, and a 2-line
                        // reply adds 33 to the item's height.
                        if (j == 0)
                        {

                            secondCommentItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(secondCommentInitialPosX, nextSecondCommentPosY);
                            secondCommentItem.GetComponent<RectTransform>().anchoredPosition -= new Vector2(0f, (textHeight - 1) * firstComment.commentContent.fontSize * wordHeightOfUnitSize);
                            secondCommentItem.GetComponent<RectTransform>().sizeDelta += new Vector2(0f, (secondCommentTextHeight - 1) * 33f);

                            //计算第一个二级评论实例的高度，记入一级评论实例的高度，与副评论实例高度一起作为一级评论实例的高度
                            itemHeight += secondCommentInterval + secondCommentItem.GetComponent<RectTransform>().sizeDelta.y;

                            //计算下一个评论实例需要首尾相连的Y轴坐标                                 
                            nextSecondCommentPosY = secondCommentItem.GetComponent<RectTransform>().anchoredPosition.y - (secondCommentInterval + secondCommentItem.GetComponent<RectTransform>().sizeDelta.y);

                        }
                        else
                        {
                            // Later replies are stacked from the running Y, which already includes
                            // the parent text offset carried from the first reply.
                            secondCommentItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(secondCommentInitialPosX, nextSecondCommentPosY);
                            secondCommentItem.GetComponent<RectTransform>().sizeDelta += new Vector2(0f, (secondCommentTextHeight - 1) * 33f);

                            itemHeight += secondCommentInterval + secondCommentItem.GetComponent<RectTransform>().sizeDelta.y;
                            nextSecondCommentPosY -= (secondCommentInterval) + secondCommentItem.GetComponent<RectTransform>().sizeDelta.y;
                        }


                    }

                    //修改FirstComment实例的SizeDelta
                    firstCommentItem.GetComponent<RectTransform>().sizeDelta += new Vector2(0f, itemHeight);

                    //计算整个Content的大小
                    contentHeight += firstCommentItem.GetComponent<RectTransform>().sizeDelta.y + firstCommentInterval;

                    //计算下一个一级评论的Y轴坐标
                    nextFirstCommentPosY -= firstCommentItem.GetComponent<RectTransform>().sizeDelta.y + firstCommentInterval;
                }

                // Adds 854 to the root's width as well as contentHeight to its height.
                firstCommentRoot.gameObject.GetComponent<RectTransform>().sizeDelta += new Vector2(854, contentHeight);
            }
        });
    }

    void OnShareWorkBtnClick(GameObject go)
    {
        // Encodes the work's link into a 256×256 texture each time the button is clicked.
        workQRCode.GetComponentInChildren<RawImage>().texture = QrCode.Encoding(designWorkInfo.Link, 256, 256);
        workQRCode.SetActive(true);
    }

    /// <summary>
    /// Opens the login view on top. Once it is shown, this view is hidden and a login callback is
    /// set; after login, that callback destroys the login view and shows this view again.
    /// </summary>
    void OnLoginButtonClick(GameObject go)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.NormalLoginView, () =>
        {
            Singleton<UIManager>.Instance.HideUI(UIType.DesignInfoView, null);

            LoginController.loginCallback = () =>
            {
                Singleton<UIManager>.Instance.DestroyUI(UIType.NormalLoginView, () =>
                {
                    Singleton<UIManager>.Instance.ShowUI(UIType.DesignInfoView, null);
                });
            };

        }, UIDepth.LastDepth);
    }

    void OnCommentButtonClick(GameObject go)
    {
        // An empty box sends nothing.
        if (commentInputField.GetComponentInChildren<InputField>().text == string.Empty)
            return;

        // New comments appear at the top, so the scroll view tweens to verticalNormalizedPosition
        // 1 (the top) unless it is already there.
        if (scrollRect.verticalNormalizedPosition != 1f)
        {
            DOTween.To(() => scrollRect.verticalNormalizedPosition, (x) => scrollRect.verticalNormalizedPosition = x, 1f, scaleDuration).Play();
        }

        APIHelper.DoWaiting();
        // A parent id of -1 posts a top-level comment.
        APIHelper.CommentDesignWork(designWorkInfo.Id, commentInputField.transform.Find("InputField").GetComponent<InputField>().text, -1, (r, s) =>
        {
            if (s == HTTPStatus.OK)
            {
                firstCommentCount += 1;
                commentCountText.text = "全部评论(" + firstCommentCount + ")";

                if (firstCommentCount == 1)
                {
                    noneCommentText.SetActive(false);
                }

                // Resets any offset left on the root by the reply handler's upward scroll, so the
                // new item at y 0 is in view.
                firstCommentRoot.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);

                GameObject newFirstCommentItem = UnityEngine.Object.Instantiate(firstCommentTemplate);

                GameObject replyBtn = newFirstCommentItem.transform.Find("ReplyCommentButton").gameObject;
                dicReplyBtn.Add(replyBtn, r.Id);
                UIClickListener.Get(replyBtn).ClickHandler = OnReplyCommentButtonClick;

                // The poster owns the new comment, so its delete button is always enabled without
                // calling IsSelfComment.
                GameObject deleteBtn = newFirstCommentItem.transform.Find("DeleteCommentButton").gameObject;
                deleteBtn.SetActive(true);
                dicDeleteBtn.Add(deleteBtn, r.Id);
                UIClickListener.Get(deleteBtn).ClickHandler = OnDeleteFirstComment;

                newFirstCommentItem.transform.SetParent(firstCommentRoot, false);
                // Being first sibling puts it at index 0; the other handlers use sibling index + 1
                // to find the item below and its separator line.
                newFirstCommentItem.transform.SetAsFirstSibling();

                //先把新的item锚点设置到顶部
                newFirstCommentItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);

                var designInfoViewCommentItem = newFirstCommentItem.GetComponent<DesignInfoViewCommentItem>();

                designInfoViewCommentItem.intervalLine.SetActive(false);

                // The item that used to be on top is now child 1 and gets its separator line back.
                if (firstCommentRoot.childCount > 1)
                    firstCommentRoot.GetChild(1).Find("Line").gameObject.SetActive(true);

                designInfoViewCommentItem.commentHead.texture = textureLoader[ConfigHelper.WebConfig.PicturePath + r.UserAvatar, tex => designInfoViewCommentItem.commentHead.texture = tex, false, Priority.Normal, PlaceHolderType.X1x1];

                designInfoViewCommentItem.commentName.text = r.User;
                // Shows a fixed label in place of a server time.
                designInfoViewCommentItem.commentTime.text = "刚刚";
                designInfoViewCommentItem.commentContent.text = commentInputField.transform.Find("InputField").GetComponent<InputField>().text;


                //获取Text的高度，设置原始Item的高度       
                float textHeight = GetAndSetTextHeight(designInfoViewCommentItem.commentContent);
                newFirstCommentItem.GetComponent<RectTransform>().sizeDelta += new Vector2(0f, (textHeight - 1f) * designInfoViewCommentItem.commentContent.fontSize * wordHeightOfUnitSize);

                // How far every existing item must move down to make room for the new one.
                float newFirstCommentItemHeight = newFirstCommentItem.GetComponent<RectTransform>().sizeDelta.y + firstCommentInterval;

                // Starts flattened to scale Y 0 and grows to 1. When it is the only item it grows
                // at once; otherwise it grows when the last item finishes moving down.
                newFirstCommentItem.GetComponent<RectTransform>().localScale = new Vector3(1f, 0f, 1f);
                if (firstCommentRoot.childCount <= 1)
                {
                    newFirstCommentItem.transform.DOScaleY(1f, scaleDuration).Play();
                }

                // Starts at 1 to skip the new item at index 0.
                for (int i = 1; i < firstCommentRoot.childCount; i++)
                {
                    if (i == firstCommentRoot.childCount - 1)
                    {
                        //放缩动画需要在下移动画完成后进行
                        firstCommentRoot.GetChild(i).DOLocalMoveY(firstCommentRoot.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y - newFirstCommentItemHeight, scaleDuration).OnComplete(() =>
                        {
                            newFirstCommentItem.transform.DOScaleY(1f, scaleDuration).Play();
                        }).Play();
                    }
                    else
                    {
                        firstCommentRoot.GetChild(i).DOLocalMoveY(firstCommentRoot.GetChild(i).GetComponent<RectTransform>().anchoredPosition.y - newFirstCommentItemHeight, scaleDuration).Play();
                    }
                }

                //清空InputField
                commentInputField.transform.Find("InputField").GetComponent<InputField>().text = string.Empty;

                //修改Content的坐标大小
                firstCommentRoot.GetComponent<RectTransform>().sizeDelta += new Vector2(0f, firstCommentInterval + newFirstCommentItem.GetComponent<RectTransform>().sizeDelta.y);

                noneCommentText.gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Toggles the reply box under a top-level item; go is its reply button, so go.transform.parent
    /// is the item inside firstCommentRoot. While a box is open, the separator line of the item
    /// below is hidden.
    /// </summary>
    void OnReplyCommentButtonClick(GameObject go)
    {
        int count = go.transform.parent.Find("SecondCommentRoot").childCount;

        int firstCommentIndex = go.transform.parent.GetSiblingIndex();
        GameObject replyInputField = go.transform.parent.Find("ReplyCommentInputField").gameObject;

        if (replyInputField.activeSelf)
        {
            replyInputField.SetActive(false);
            // Closing restores the next item's separator line, if there is a next item.
            if (firstCommentRoot.childCount > firstCommentIndex + 1)
                firstCommentRoot.GetChild(firstCommentIndex + 1).Find("Line").gameObject.SetActive(true);
            return;
        }

        // With more than 6 replies the root scrolls up by 120 for each extra one over 0.5 s; for
        // example, 8 replies move it up 240.
        if (count > 6)
        {
            float moveY = (count - 6) * 120;
            RectTransform rectTransform = firstCommentRoot.GetComponent<RectTransform>();
            rectTransform.DOAnchorPosY(rectTransform.GetComponent<RectTransform>().anchoredPosition.y + moveY, 0.5f, false).Play();
        }

        replyInputField.SetActive(true);
        // Closes the previously opened box, which may be this same one: a box left in
        // lastReplyInputField after being closed was just reactivated above, so it is hidden here
        // and shown again below.
        if (lastReplyInputField && lastReplyInputField.activeSelf)
        {
            lastReplyInputField.SetActive(false);
            if (firstCommentRoot.childCount > lastReplyInputField.transform.parent.GetSiblingIndex() + 1)
                firstCommentRoot.GetChild(lastReplyInputField.transform.parent.GetSiblingIndex() + 1).Find("Line").gameObject.SetActive(true);
        }

        //如果下一个一级评论存在，则将line去掉
        if (firstCommentRoot.childCount > firstCommentIndex + 1)
            firstCommentRoot.GetChild(firstCommentIndex + 1).Find("Line").gameObject.SetActive(false);

        // Needed again because the block above may have just hidden this same box.
        replyInputField.SetActive(true);
        replyInputField.GetComponent<InputField>().ActivateInputField();


        lastReplyInputField = replyInputField;
        //为新出现的输入框设置点击事件
        UIClickListener.Get(replyInputField.transform.Find("ReplyButton").gameObject).ClickHandler = OnSendReplyCommentButtonClick;
    }

    //发表回复
    void OnSendReplyCommentButtonClick(GameObject go)
    {
        if (go.transform.parent.GetComponent<InputField>().text == string.Empty)
            return;

        //取出回复按钮对应的ID
        int commentId = dicReplyBtn[go.transform.parent.parent.Find("ReplyCommentButton").gameObject];

        //发送回复
        APIHelper.DoWaiting();
        APIHelper.CommentDesignWork(designWorkInfo.Id, go.transform.parent.GetComponent<InputField>().text, commentId, (r, s) =>
        {
            if (s == HTTPStatus.OK)
            {

                //创建一个新的回复
                var newSecondCommentItem = UnityEngine.Object.Instantiate(secondCommentTemplate);

                var secondCommentRoot = go.transform.parent.parent.Find("SecondCommentRoot");
                newSecondCommentItem.transform.SetParent(secondCommentRoot, false);

                // The local user's name is shown, while the time comes from the server response.
                newSecondCommentItem.transform.Find("Name").GetComponent<Text>().text = UserHelper.User.Name;
                newSecondCommentItem.transform.Find("Comment").GetComponent<Text>().text = go.transform.parent.GetComponent<InputField>().text;
                newSecondCommentItem.transform.Find("Date").GetComponent<Text>().text = r.Time;

                GameObject deleteBtn = newSecondCommentItem.transform.Find("DeleteCommentButton").gameObject;
                deleteBtn.SetActive(true);
                dicDeleteBtn.Add(deleteBtn, r.Id);
                UIClickListener.Get(deleteBtn).ClickHandler = OnDeleteSecondComment;

                //修改刚刚添加的评论的位置Y值
                float newSecondCommentItemPosY = 0f;

                // The new reply is already the last child, so childCount - 2 is the previous
                // reply; the new one goes below its bottom plus 6.
                if (secondCommentRoot.childCount > 1)
                {
                    newSecondCommentItemPosY = secondCommentRoot.GetChild(secondCommentRoot.childCount - 2).GetComponent<RectTransform>().anchoredPosition.y - secondCommentRoot.GetChild(secondCommentRoot.childCount - 2).GetComponent<RectTransform>().sizeDelta.y - secondCommentInterval;
                }
                else
                {
                    // The first reply is offset by the extra lines of the parent comment text, as
                    // in ShowComments.
                    var parentCommentContent = go.transform.parent.parent.GetComponent<DesignInfoViewCommentItem>().commentContent;
                    var secondCommentRootHeight = GetAndSetTextHeight(parentCommentContent);
                    //计算第一个回复的位置Y值
                    newSecondCommentItemPosY = secondCommentInitialPosY - (secondCommentRootHeight - 1) * parentCommentContent.fontSize * wordHeightOfUnitSize;
                }

                //修改锚点位置
                newSecondCommentItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(secondCommentInitialPosX, newSecondCommentItemPosY);

                //计算新评论的高度，修改评论高度
                float secondCommentTextHeight = GetAndSetTextHeight(newSecondCommentItem.transform.Find("Comment").GetComponent<Text>());

                // Grows by extra lines × fontSize × 1.32, measured on the reply text.
                newSecondCommentItem.GetComponent<RectTransform>().sizeDelta += new Vector2(0f, (secondCommentTextHeight - 1f) * newSecondCommentItem.transform.Find("Comment").GetComponent<Text>().fontSize * wordHeightOfUnitSize);

                //将评论实例的容器firstCommentItem的高度增加一个secondCommentInterval和新回复的高度
                secondCommentRoot.parent.GetComponent<RectTransform>().sizeDelta += new Vector2(0f, secondCommentInterval + newSecondCommentItem.GetComponent<RectTransform>().sizeDelta.y);

                //下面的一级评论消息下移

                int curFirstCommentIndex = secondCommentRoot.parent.GetSiblingIndex();
                // Items below move down at once with no tween, by the same amount the item grew.
                for (int i = curFirstCommentIndex + 1; i < firstCommentRoot.childCount; i++)
                {
                    firstCommentRoot.GetChild(i).GetComponent<RectTransform>().anchoredPosition -= new Vector2(0f, (secondCommentInterval + newSecondCommentItem.GetComponent<RectTransform>().sizeDelta.y));
                }

                //firstCommentRoot的高度增大
                firstCommentRoot.GetComponent<RectTransform>().sizeDelta += new Vector2(0f, (secondCommentInterval + newSecondCommentItem.GetComponent<RectTransform>().sizeDelta.y));

                //清空输入框
                go.transform.parent.GetComponent<InputField>().text = string.Empty;

                //隐藏输入框
                go.transform.parent.gameObject.SetActive(false);

                //让下一个一级评论的线回来
                int firstCommentIndex = go.transform.parent.parent.GetSiblingIndex();
                if (firstCommentRoot.childCount > firstCommentIndex + 1)
                    firstCommentRoot.GetChild(firstCommentIndex + 1).Find("Line").gameObject.SetActive(true);
            }
        });
    }

    /// <summary>
    /// Deletes a top-level comment; go is its delete button, so go.transform.parent is the item.
    /// Its height is read before Destroy, because the lower items move up by that height plus 95.
    /// </summary>
    void OnDeleteFirstComment(GameObject go)
    {
        APIHelper.DoWaiting();
        APIHelper.DeleteDesignWorkComment(dicDeleteBtn[go], (r, s) =>
        {
            if (s == HTTPStatus.OK)
            {
                firstCommentCount -= 1;
                commentCountText.text = "全部评论(" + firstCommentCount + ")";

                if (firstCommentCount == 0)
                {
                    noneCommentText.SetActive(true);
                }

                var firstCommentItem = go.transform.parent;

                //将要被删除的fisrtCommentItem的高度
                var firstCommentItemHeight = go.transform.parent.GetComponent<RectTransform>().sizeDelta.y;
                int itemIndex = firstCommentItem.GetSiblingIndex();

                //firstCommentItem是第一个item时，将下一个item的子物体Line关闭
                if (itemIndex == 0 && firstCommentRoot.childCount > 1)
                    firstCommentRoot.GetChild(1).transform.Find("Line").gameObject.SetActive(false);

                //销毁这个子item物体
                UnityEngine.Object.Destroy(firstCommentItem.gameObject);

                //下移下一个item，下一个item有，则才下移动
                for (int i = firstCommentRoot.childCount, k = itemIndex; k < i; k++)
                {
                    RectTransform itemRectTransform = firstCommentRoot.GetChild(k).GetComponent<RectTransform>();
                    itemRectTransform.DOAnchorPosY(itemRectTransform.anchoredPosition.y + firstCommentItemHeight + firstCommentInterval, 0.65f, false).Play();
                }


                // Cleared because the open reply box may have belonged to the destroyed item.
                lastReplyInputField = null;

                // Keeps the running layout values and the root size in step with the removed
                // height.
                nextFirstCommentPosY += firstCommentItemHeight + firstCommentInterval;
                contentHeight -= firstCommentItemHeight + firstCommentInterval;
                firstCommentRoot.GetComponent<RectTransform>().sizeDelta -= new Vector2(0f, (firstCommentItemHeight + firstCommentInterval));
            }
        });
    }

    /// <summary>
    /// Deletes a reply; go is its delete button, go.transform.parent is the reply, and two parents
    /// up is the top-level item. The amount removed from every height and position is the reply's
    /// height plus the 6-unit gap.
    /// </summary>
    void OnDeleteSecondComment(GameObject go)
    {
        APIHelper.DoWaiting();
        APIHelper.DeleteDesignWorkComment(dicDeleteBtn[go], (r, s) =>
        {
            if (s == HTTPStatus.OK)
            {
                //当前要删除的评论的高度，为了改变其他物体的y坐标
                float secondCommentHeight = go.transform.parent.GetComponent<RectTransform>().sizeDelta.y;
                //删除当前的子item的物体
                var needDelComment = go.transform.parent;

                var secondCommentRoot = needDelComment.parent;

                //设置被删除的子item的兄弟坐标位置，为了面板的下移操作
                var needDelCommentSiblingIndex = needDelComment.GetSiblingIndex();

                UnityEngine.Object.Destroy(needDelComment.gameObject);

                //改变firstItem的高度，
                secondCommentRoot.parent.gameObject.GetComponent<RectTransform>().sizeDelta -= new Vector2(0f, (secondCommentHeight + secondCommentInterval));

                //该一级评论中其他回复下移次数secondHeight

                for (int i = secondCommentRoot.childCount, k = needDelCommentSiblingIndex; k < i; k++)
                {
                    RectTransform itemRectTransform = secondCommentRoot.GetChild(k).GetComponent<RectTransform>();
                    itemRectTransform.DOAnchorPosY(itemRectTransform.anchoredPosition.y + secondCommentHeight + secondCommentInterval, 0.65f, false).Play();
                }

                //该一级评论下的一级评论下移
                int firstItemIndex = secondCommentRoot.parent.GetSiblingIndex();
                // Top-level items below the owning item move up by the same amount.
                for (int i = firstCommentRoot.childCount, k = firstItemIndex + 1; k < i; k++)
                {
                    RectTransform itemRectTransform = firstCommentRoot.GetChild(k).GetComponent<RectTransform>();
                    itemRectTransform.DOAnchorPosY(itemRectTransform.anchoredPosition.y + secondCommentHeight + secondCommentInterval, 0.65f, false).Play();
                }

                // Also adjusts the running layout values and the root size by the same amount.
                nextFirstCommentPosY += secondCommentHeight + secondCommentInterval;


                contentHeight -= secondCommentHeight + secondCommentInterval;
                firstCommentRoot.GetComponent<RectTransform>().sizeDelta -= new Vector2(0f, (secondCommentHeight + secondCommentInterval));

            }
        });
    }

    /// <summary>
    /// A comment counts as the user's own when its UserId matches UserHelper.OpenId; string == is
    /// an ordinal comparison.
    /// </summary>
    bool IsSelfComment(string commentUserID)
    {
        if (commentUserID == UserHelper.OpenId)
            return true;

        return false;
    }

    /// <summary>
    /// A fixed estimate for replies: more than 26 characters counts as 2 lines and grows the text
    /// rect by 35, anything else is 1 line. It never returns more than 2, so a 100-character reply
    /// still counts as 2.
    /// </summary>
    int GetAndSetSecondCommentText(Text textComponent)
    {
        var textLength = textComponent.text.Length;
        int lineNumber = 0;

        //自行计算计算回复内容
        if (textLength > 26)
        {
            lineNumber = 2;
            textComponent.gameObject.GetComponent<RectTransform>().sizeDelta += new Vector2(0f, 35f);
        }
        else
        {
            lineNumber = 1;
        }

        return lineNumber;
    }

    /// <summary>
    /// Estimates the line count as total character width over rect width, rounded up. It then sets
    /// the rect height to lines × fontSize × 1.32. For example, 30 characters at font 24 in width
    /// 400 give 720/400 = 1.8 with a remainder of 320, so 2 lines and a height of 63.36.
    /// </summary>
    int GetAndSetTextHeight(Text textComponent)
    {
        float fontSize = textComponent.fontSize;
        float textWidth = textComponent.gameObject.GetComponent<RectTransform>().sizeDelta.x;

        int textLength = textComponent.text.Length;
        int lineNumber = 0;

        // A nonzero remainder means a partly filled last line, so one is added before truncating.
        if ((textLength * wordWidthOfUnitSize * fontSize % textWidth) > 0)
        {
            lineNumber = (int)(textLength * wordWidthOfUnitSize * fontSize / textWidth + 1f);
        }
        else
        {
            lineNumber = (int)(textLength * wordWidthOfUnitSize * fontSize / textWidth);
        }


        // Empty text gives 0 lines and height 0, so callers' (lines - 1) terms become minus one
        // line.
        float height = lineNumber * wordHeightOfUnitSize * fontSize;
        textComponent.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(textWidth, height);

        return lineNumber;
    }

    /// <summary>
    /// Returns a new list in reverse order; the input is unchanged and an empty input gives an
    /// empty list.
    /// </summary>
    List<Comment> SortComment(List<Comment> firstComments)
    {
        var sortedComments = new List<Comment>();
        for (int i = firstComments.Count - 1; i >= 0; i--)
        {
            sortedComments.Add(firstComments[i]);
        }

        return sortedComments;
    }

    #region View Method
    public override void Show(Action callback = null)
    {
        // Fades the view group from the alpha 0 set in WhenAwake up to 1 over 0.3 s.
        ShowTween = ViewGroup.DOFade(1f, scaleDuration);
        base.Show(callback);
    }

    public override void Hide(Action callback = null)
    {
        // Fades the view group back to 0 over the same 0.3 s.
        HideTween = ViewGroup.DOFade(0f, scaleDuration);
        base.Hide(callback);
    }
    #endregion
}
