/*
 * Controls the plan start dialog: SetView wires the view's buttons and hover handlers and fades
 * the dialog in, and Draw, Search, Copy and Close each end by calling the view's CloseSelectView.
 * Draw starts a new plan only when the main model's capacity check passes, Search opens the
 * estates view, Copy marks a new design and raises the upload event, and the video button opens a
 * web page. Hovering Draw, Search or Copy tints its Image and bor children with one fixed colour
 * and shows bor; leaving restores white and hides bor.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SelectTypeController : UIController {
    public SelectTypeController():base(UIType.SelectTypeView,UILayer.Back,UIDepth.Forward)
    {

    }

    protected override void SetView()
    {
        // The view sets its alpha to 0 in WhenAwake, so the 0.3 second fade at the end of this
        // method is what makes the dialog appear.
        base.SetView();
        (view as SelectTypeView).draw.onClick.AddListener(DrawClick);
        (view as SelectTypeView).search.onClick.AddListener(SearchClick);
        (view as SelectTypeView).copy.onClick.AddListener(CopyClick);
        (view as SelectTypeView).close.onClick.AddListener(CloseClick);
        (view as SelectTypeView).videoBtn.onClick.AddListener(VideoBtnClick);
        // Only the three choice buttons get hover handlers; Close and the video button keep their
        // default look.
        UIClickListener.Get((view as SelectTypeView).draw.gameObject).MouseEnterHandler = DrawBtnMouseEnter;
        UIClickListener.Get((view as SelectTypeView).draw.gameObject).MouseExitHandler = DrawBtnMouseExit;
        UIClickListener.Get((view as SelectTypeView).search.gameObject).MouseEnterHandler = SearchBtnMouseEnter;
        UIClickListener.Get((view as SelectTypeView).search.gameObject).MouseExitHandler = SearchBtnMouseExit;
        UIClickListener.Get((view as SelectTypeView).copy.gameObject).MouseEnterHandler = CopyBtnMouseEnter;
        UIClickListener.Get((view as SelectTypeView).copy.gameObject).MouseExitHandler = CopyBtnMouseExit;
        (view as SelectTypeView).transform.GetComponent<CanvasGroup>().DOFade(1f, 0.3f).Play();
    }

    private void VideoBtnClick() 
    {
        // Application.OpenURL hands the fixed address to the system's default handler and leaves
        // the dialog open.
        Application.OpenURL("http://tutorial.example/jc.html");
    }

    private void CloseClick()
    {
        (view as SelectTypeView).CloseSelectView();
    }

    private void CopyBtnMouseExit(GameObject obj)
    {
        ChangeBtnExitColor(obj);
    }

    private void CopyBtnMouseEnter(GameObject obj)
    {
        ChangeBtnEnterColor(obj);
    }

    private void SearchBtnMouseExit(GameObject obj)
    {
        ChangeBtnExitColor(obj);
    }

    private void SearchBtnMouseEnter(GameObject obj)
    {
        ChangeBtnEnterColor(obj);
    }

    private void DrawBtnMouseExit(GameObject obj)
    {
        ChangeBtnExitColor(obj);
    }

    private void DrawBtnMouseEnter(GameObject obj)
    {
        ChangeBtnEnterColor(obj);
    }
    private void ChangeBtnEnterColor(GameObject obj)
    {
        obj.transform.Find("Image").GetComponent<Image>().color = new Color(33 / 255f, 93 / 255f, 251 / 255f);
        obj.transform.Find("bor").GetComponent<Image>().color = new Color(33 / 255f, 93 / 255f, 251 / 255f);
        obj.transform.Find("bor").gameObject.SetActive(true);
    }
    private void ChangeBtnExitColor(GameObject obj)
    {
        obj.transform.Find("Image").GetComponent<Image>().color = Color.white;
        obj.transform.Find("bor").GetComponent<Image>().color = Color.white;
        obj.transform.Find("bor").gameObject.SetActive(false);
    }

    private void CopyClick()
    {
        Debug.Log("临摹户型");
        // The flag is set before the event so UploadButton handlers already see a new design.
        TakePic.isNewDesign = true;
        EventDispatcher.TriggerEvent(MyEventType.UploadButton);
        (view as SelectTypeView).CloseSelectView();
    }

    private void SearchClick()
    {
        Debug.Log("搜索样板");
        Singleton<UIManager>.Instance.ShowUI(UIType.NewEstatesView);   
        (view as SelectTypeView).CloseSelectView();
    }

    private void DrawClick()
    {
        // The dialog closes even when the capacity check fails and no plan is created.
        if (Singleton<MainModel>.Instance.CheckCapacity())
        {
            GlobalFunc.NewPlan();
        }
        (view as SelectTypeView).CloseSelectView();
        Debug.Log("画户型");
    }
    
}
