/*
 * Lets the user drag a marker around an ellipse to set the plan's sun direction. On wake it
 * precomputes 360 unit directions and the matching ellipse points. A press shows a tip, and moving
 * the pointer more than one pixel turns the press into a drag. While dragging, each frame maps the
 * pointer's angle around the screen centre to one of those slots and writes that direction into
 * the plan's sun light. Releasing raises UpdateSun, while SetPos places the marker from a stored
 * direction and raises UpdateSun only when it changes the plan.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;

public class SetSunView : ViewPresenter,IPointerDownHandler{
    private RectTransform m_Transform;
    private CanvasGroup tipGroup;
    private Vector3 lastMouseDownPos;
    private bool down = false;
    private bool drag = false;
    private float w;
    private float h;
    /// <summary>
    /// Slot count, one per whole degree; vec and clamp are indexed by that degree.
    /// </summary>
    private int angle = 360;
    private Vector2[] vec;
    private Vector2[] clamp;
    private int index;
    private Vector2 midVec;

    protected override void WhenAwake() {
        m_Transform = transform as RectTransform;
        tipGroup = transform.Find("Tip").GetComponent<CanvasGroup>();
        tipGroup.alpha = 0;
        tipGroup.gameObject.SetActive(false);

        //目前用到的2d图，宽高
        w = Singleton<UIManager>.Instance.uiRoot.rect.width - 650;
        h = Singleton<UIManager>.Instance.uiRoot.rect.height - 300;

        vec = new Vector2[angle];
        clamp = new Vector2[angle];
        for (int i = 0; i < angle; i++)
        {
            clamp[i] = new Vector2(Mathf.Cos(i * Mathf.Deg2Rad), Mathf.Sin(i * Mathf.Deg2Rad));
            // Each slot is a point on an ellipse with half-axes w/2 and h/2; with w = 1270, slot 0
            // is (635, 0) and slot 90 is about (0, h/2).
            vec[i] = new Vector2(w * clamp[i].x * 0.5f, h * clamp[i].y * 0.5f);
        }
        // Screen-space centre used as the pivot for pointer angles, taken once on wake.
        midVec = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
    }
    private void OnEnable() {
        state = UIState.Show;
    }
    private void OnDisable() {
        state = UIState.Hide;
    }

    private void Update() {
        if (LineDraw.State != DrawState.none) {
            return;
        }
        // A release before the pointer moves more than a pixel ends the press and fades the tip
        // out without any drag.
        if (down && Input.GetMouseButtonUp(0))
        {
            down = false;
            tipGroup.DOFade(0, 0.2f).Play().OnComplete(()=>tipGroup.gameObject.SetActive(false));
        }
        if (down && Vector3.Distance(Input.mousePosition, lastMouseDownPos) > 1)
        {
            OnBeginDrag();
            down = false;
        }
        if (drag)
        {
            SetPostion(Input.mousePosition);
            lastMouseDownPos = Input.mousePosition;
            // The position is already written into the plan on every drag frame; listeners are
            // notified only on release.
            if (Input.GetMouseButtonUp(0) && LineDraw.State == DrawState.none) {
                drag = false;
                EventDispatcher.TriggerEvent(MyEventType.UpdateSun, (Vector2)HousePlanHelper.Plan.SunLight.Position);
            }
        }
    }

    public void SetPos(Vector2 clampPos){
        // initVec2 is applied as a raw anchored position and is never written into the plan.
        if (clampPos == GlobalValue.initVec2)
        {
            m_Transform.anchoredPosition = clampPos;
            return;
        }
        // Exact float comparison against the slot directions; if nothing matches, index keeps its
        // previous value.
        for (int i = 0; i < clamp.Length; i++) {
            if (clamp[i] == clampPos)
            {
                index = i;
                break;
            }
        }
        m_Transform.anchoredPosition = vec[index];

        if (HousePlanHelper.Plan == null)
            return;
        if (HousePlanHelper.Plan.SunLight == null)
            HousePlanHelper.Plan.SunLight = new SunLight(){Time=9};

        // The plan is written and UpdateSun raised only on change, so storing the same direction
        // again notifies no one.
        if ((Vector2)HousePlanHelper.Plan.SunLight.Position != clamp[index])
        {
            HousePlanHelper.Plan.SunLight.Position = (IVector2)clamp[index];
            EventDispatcher.TriggerEvent(MyEventType.UpdateSun, (Vector2)HousePlanHelper.Plan.SunLight.Position);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (LineDraw.State != DrawState.none) {
            return;
        }
        tipGroup.gameObject.SetActive(true);
        tipGroup.DOFade(1, 0.2f).Play();
        lastMouseDownPos = Input.mousePosition;
        down = true;
        drag = false;
    }
    private void SetPostion(Vector2 mousePosition)
    {
        index = (int)MyMathf.GetDegree_360(midVec, mousePosition, Vector2.right);

        m_Transform.anchoredPosition = vec[index];
        if (HousePlanHelper.Plan == null)
            return;
        if (HousePlanHelper.Plan.SunLight == null)
            HousePlanHelper.Plan.SunLight = new SunLight() { Time = 9 };
        HousePlanHelper.Plan.SunLight.Position = (IVector2)clamp[index];
    }
    private void OnBeginDrag()
    {
        tipGroup.DOFade(0, 0.2f).Play().OnComplete(()=>tipGroup.gameObject.SetActive(false));
        drag = true;
    }
}
