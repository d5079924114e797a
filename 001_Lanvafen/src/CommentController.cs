/*
 * Runs the goods review dialog. PassValue takes the goods item and whether to show the rating
 * panel, and SetView wires the star toggles, the anonymity toggle and the buttons to handlers that
 * fill this controller's fields. The submit handler then sends those fields to the server. The
 * view only draws the rating state, which lives here, and PassValue resets it so a reused dialog
 * starts with no stars and not anonymous. The dialog destroys itself on close or on a successful
 * submit.
 */
using Lanvafen;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class CommentController : UIController
{
    /// <summary>
    /// Selected rating: 0 when no star has been picked, otherwise 1 to 5 from the last toggle
    /// switched on.
    /// </summary>
    int starCount;
    int id;
    /// <summary>
    /// Sent as an int flag: 1 when the anonymity toggle is on, 0 otherwise.
    /// </summary>
    int isAnonymous;

    public CommentController() : base(UIType.CommentView, UILayer.Back, UIDepth.Forward)
    {
    }

    public override void PassValue(params object[] args)
    {
        if (args.Length > 0)
        {
            starCount = 0;
            isAnonymous = 0;
            // args[0] must be a GoodsItem and args[1] a bool that shows or hides the star panel.
            id = (args[0] as GoodsItem).Id;
            (view as CommentView).contentPanel.gameObject.SetActive((bool)args[1]);
            // Shortens the goods name through CutString with a limit of 20 and inserts it into the
            // format placeholder of the title's current text.
            string newResult = StringUtility.CutString((args[0] as GoodsItem).Name, 20, true);
            (view as CommentView).titleTxt.text = string.Format((view as CommentView).titleTxt.text, newResult);
        }
        base.PassValue(args);
    }
    protected override void SetView()
    {
        (view as CommentView).oneStar.onValueChanged.AddListener(OneStarChanged);
        (view as CommentView).twoStar.onValueChanged.AddListener(TwoStarChanged);
        (view as CommentView).threeStar.onValueChanged.AddListener(ThreeStarChanged);
        (view as CommentView).fourStar.onValueChanged.AddListener(FourStarChanged);
        (view as CommentView).fiveStar.onValueChanged.AddListener(FiveStarChanged);
        (view as CommentView).anonyToggle.onValueChanged.AddListener(AnonyToggleChanged);
        (view as CommentView).submitBtn.onClick.AddListener(SubmitBtnClick);
        (view as CommentView).closeBtn.onClick.AddListener(CloseBtnClick);
    }

    void CloseBtnClick()
    {
        Singleton<UIManager>.Instance.DestroyUI(UIType.CommentView, null);
    }

    private void SubmitBtnClick()
    {
        string comments = (view as CommentView).inputField.text;
        // Submission is refused, with error code -1, only when both the rating and the text are
        // empty; either one alone is enough to send.
        if (starCount == 0 && comments.Length == 0)
        {
            HTTPEvents.ErrorHandle(-1, "评论内容不能为空");
            return;
        }
        // On success the dialog is destroyed; on any other status it stays open with its input
        // intact.
        APIHelper.DoWaiting();
        APIHelper.CommentGoods(id,(view as CommentView).inputField.text,starCount,isAnonymous,delegate(Empty empty, HTTPStatus status)
        {
            if (status == HTTPStatus.Yes)
            {
                Singleton<UIManager>.Instance.DestroyUI(UIType.CommentView, null);
            }
        });
    }

    private void AnonyToggleChanged(bool arg0)
    {
        if (arg0)
        {
            isAnonymous = 1;
        }
        else
        {
            isAnonymous = 0;
        }
    }

    private void FiveStarChanged(bool arg0)
    {
        if (arg0)
        {
            starCount = 5;
            (view as CommentView).ChangeSelectStarCount(starCount);

        }

    }

    private void FourStarChanged(bool arg0)
    {
        if (arg0)
        {
            starCount = 4;
            (view as CommentView).ChangeSelectStarCount(starCount);

        }

    }

    private void ThreeStarChanged(bool arg0)
    {
        if (arg0)
        {
            starCount =3;
            (view as CommentView).ChangeSelectStarCount(starCount);
            
        }

    }

    private void TwoStarChanged(bool arg0)
    {
        if (arg0)
        {
            starCount =2;
            (view as CommentView).ChangeSelectStarCount(starCount);
        }

    }

    private void OneStarChanged(bool arg0)
    {
        if (arg0)
        {
            starCount = 1;
            (view as CommentView).ChangeSelectStarCount(starCount);

        }

    }
}
