/*
 * Holds the search page's widgets and fades the whole view in and out. WhenAwake makes it
 * transparent and finds the scroller, the dropdown header and the tip marker by child path. Show
 * and Hide tween the canvas group alpha over 0.4 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class FindDesignView : ViewPresenter {

    public ImageView back;
    public ImageView close;
    public InputFieldView input;
    public ImageView search;

    public ScrollViewPage scrollViewPage;

    public Transform select;

    public RectTransform tipimage;

    public GameObject noneResult;
    /// <summary>
    /// Awake初始化调用一次
    /// </summary>
    protected override void WhenAwake()
    {
        ViewGroup.alpha = 0;
        scrollViewPage = transform.Find("ScrollViewPage").GetComponent<ScrollViewPage>();
        select = m_transform.Find("Select");
        tipimage = select.Find("SelectItemGroup/TipImage") as RectTransform;
    }

    public override void Show(System.Action callback = null) {
        ShowTween = ViewGroup.DOFade(1, 0.4f);
        base.Show(callback);
    }

	public override void Hide (System.Action callback = null) {
		HideTween = ViewGroup.DOFade (0, 0.4f);
        base.Hide(callback);
	}
}
