// Stand-in for Unity's engine UI: UnityEngine.EventSystems.EventSystem, which keeps the selected object and sends pointer and selection events to the handlers of UI objects.
// The host points at objects by name through two methods; the mouse that it sets (Input) comes each frame through ProcessMouse.
//   EventSystem.current.Click(gameObject)      the pointer goes to a point of the object's rect where the object shows (its centre,
//                                              else the first of a grid of points that nothing drawn after it covers), and presses,
//                                              releases and clicks there as a mouse click does: the topmost graphic at that point
//                                              that takes raycasts (drawing order: a canvas's sortingOrder where it overrides sorting,
//                                              then hierarchy order; raycastTarget, CanvasGroup.blocksRaycasts, the rects) gets IPointerEnter/Down/Up/ClickHandler up its hierarchy, so Button.onClick,
//                                              Toggle.isOn, InputField focus, selection. True when that graphic is the object or
//                                              below it; false when nothing there takes raycasts, something else covers the object
//                                              (it takes the click, as in Unity: ClickedObject says what), the object is inactive or
//                                              the input module is off.
//   EventSystem.current.Type(gameObject, text) clicks the InputField on the object, types the text in place of what it holds, one
//                                              character at a time (onValidateInput, onValueChanged), and ends the edit (onEndEdit).
// An exception that a handler throws is logged, as Unity's ExecuteEvents logs it, and the event goes on to the next handler.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();
        private readonly List<GameObject> m_Hovered = new List<GameObject>();
        private GameObject m_CurrentSelected;
        private GameObject m_PointerEnter;
        private bool m_SelectionGuard;

        public static EventSystem current
        {
            get { return s_EventSystems.Count > 0 ? s_EventSystems[0] : null; }
        }

        protected override void OnEnable()
        {
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            if (selected == m_CurrentSelected)
                return;
            m_SelectionGuard = true;
            Execute<IDeselectHandler>(m_CurrentSelected, handler => handler.OnDeselect(pointer));
            m_CurrentSelected = selected;
            Execute<ISelectHandler>(m_CurrentSelected, handler => handler.OnSelect(pointer));
            m_SelectionGuard = false;
        }

        public bool IsPointerOverGameObject()
        {
            PointerEventData eventData = new PointerEventData(this);
            eventData.position = Input.mousePosition;
            List<RaycastResult> results = new List<RaycastResult>();
            RaycastAll(eventData, results);
            return results.Count > 0;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return IsPointerOverGameObject();
        }

        /// <summary>
        /// The graphics under the pointer that take raycasts, below any Canvas (no GraphicRaycaster needed), frontmost first: the
        /// one drawn last in hierarchy order leads.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (GameObject root in SceneObjects.Roots())
                CollectHits(root.transform, null, 0, eventData.position, raycastResults);
            raycastResults.Reverse();
            // A canvas that overrides sorting (a dropdown's list) draws over the lower sorting orders.
            List<RaycastResult> sorted = raycastResults.OrderByDescending(result => result.sortingOrder).ToList();
            raycastResults.Clear();
            raycastResults.AddRange(sorted);
        }

        private static void CollectHits(Transform current, Canvas canvas, int sortingOrder, Vector2 screenPoint, List<RaycastResult> raycastResults)
        {
            // The roots are walked down, so an active parent has been seen already.
            if (!current.gameObject.activeSelf)
                return;
            Canvas ownCanvas = current.GetComponent<Canvas>();
            if (ownCanvas != null)
                canvas = ownCanvas;
            if (ownCanvas != null && ownCanvas.overrideSorting)
                sortingOrder = ownCanvas.sortingOrder;
            Graphic graphic = canvas == null ? null : current.GetComponent<Graphic>();
            if (graphic != null && graphic.isActiveAndEnabled && graphic.raycastTarget && graphic.Raycast(screenPoint, canvas.worldCamera))
                raycastResults.Add(new RaycastResult { gameObject = current.gameObject, sortingOrder = sortingOrder });
            for (int i = 0; i < current.childCount; i++)
                CollectHits(current.GetChild(i), canvas, sortingOrder, screenPoint, raycastResults);
        }

        /// <summary>The object that took the last click: the topmost raycast target at the clicked point, or null.</summary>
        public GameObject ClickedObject { get; private set; }

        public bool Click(GameObject target)
        {
            ClickedObject = null;
            if (target == null || !target.activeInHierarchy || !InputModuleEnabled())
                return false;
            PointerEventData eventData = PointerOver(target);
            GameObject hit = eventData.pointerCurrentRaycast.gameObject;
            ClickedObject = hit;
            if (hit == null)
                return false;
            MovePointerTo(hit, eventData);

            // Pressing elsewhere than on the selected object drops the selection first.
            if (FindHandler<ISelectHandler>(hit) != m_CurrentSelected)
                SetSelectedGameObject(null, eventData);
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(hit, handler => handler.OnPointerDown(eventData));
            GameObject clickHandler = FindHandler<IPointerClickHandler>(hit);
            if (pressed == null)
                pressed = clickHandler;

            Execute<IPointerUpHandler>(pressed, handler => handler.OnPointerUp(eventData));
            if (pressed != null && pressed == clickHandler)
                Execute<IPointerClickHandler>(pressed, handler => handler.OnPointerClick(eventData));
            return hit.transform.IsChildOf(target.transform);
        }

        public bool Type(GameObject target, string text)
        {
            InputField inputField = target == null ? null : target.GetComponent<InputField>();
            if (inputField == null || !Click(target) || !inputField.isFocused)
                return false;
            inputField.TypeText(text);
            inputField.DeactivateInputField();
            return true;
        }

        private GameObject m_Pressed;
        private GameObject m_Dragged;
        private Vector2 m_LastMouse;

        /// <summary>
        /// The mouse as the host sets it (Input), when it moves or its left button changes: enter and exit on the topmost raycast
        /// target under it, down on press, begin drag and drag on the pressed object's drag handler while held, up, click (when
        /// released over what was pressed) and end drag on release, as Unity's StandaloneInputModule sends them.
        /// </summary>
        internal void ProcessMouse()
        {
            Vector2 position = Input.mousePosition;
            bool down = Input.GetMouseButtonDown(0), up = Input.GetMouseButtonUp(0);
            if (position == m_LastMouse && !down && !up)
                return;
            PointerEventData eventData = new PointerEventData(this) { position = position, delta = position - m_LastMouse };
            m_LastMouse = position;
            List<RaycastResult> results = new List<RaycastResult>();
            RaycastAll(eventData, results);
            GameObject hit = results.Count > 0 ? results[0].gameObject : null;
            Canvas canvas = hit == null ? null : hit.GetComponentInParent<Canvas>();
            eventData.pointerEnter = hit;
            eventData.pointerCurrentRaycast = new RaycastResult { gameObject = hit };
            eventData.enterEventCamera = canvas == null ? null : canvas.worldCamera;
            eventData.pressEventCamera = eventData.enterEventCamera;
            if (hit != null)
                MovePointerTo(hit, eventData);
            if (down && hit != null)
            {
                m_Pressed = ExecuteHierarchy<IPointerDownHandler>(hit, handler => handler.OnPointerDown(eventData)) ?? FindHandler<IPointerClickHandler>(hit);
                m_Dragged = FindHandler<IDragHandler>(hit);
                Execute<IBeginDragHandler>(m_Dragged, handler => handler.OnBeginDrag(eventData));
            }
            else if (!up && Input.GetMouseButton(0))
                Execute<IDragHandler>(m_Dragged, handler => handler.OnDrag(eventData));
            if (up)
            {
                Execute<IPointerUpHandler>(m_Pressed, handler => handler.OnPointerUp(eventData));
                if (m_Pressed != null && hit != null && FindHandler<IPointerClickHandler>(hit) == m_Pressed)
                    Execute<IPointerClickHandler>(m_Pressed, handler => handler.OnPointerClick(eventData));
                Execute<IEndDragHandler>(m_Dragged, handler => handler.OnEndDrag(eventData));
                m_Pressed = m_Dragged = null;
            }
        }

        private bool InputModuleEnabled()
        {
            StandaloneInputModule inputModule = GetComponent<StandaloneInputModule>();
            return inputModule == null || inputModule.enabled;
        }

        /// <summary>
        /// The pointer over the target: at the first point of its rect (the centre, then a grid across it) where the topmost
        /// raycast target is the target or below it, else at the centre with whatever is topmost there.
        /// </summary>
        private PointerEventData PointerOver(GameObject target)
        {
            PointerEventData eventData = new PointerEventData(this);
            RectTransform rectTransform = target.transform as RectTransform;
            List<RaycastResult> results = new List<RaycastResult>();
            if (rectTransform != null)
            {
                Rect rect = rectTransform.rect;
                for (int i = -1; i < 25; i++)
                {
                    Vector2 local = i < 0 ? rect.center : new Vector2(rect.x + rect.width * (i % 5 + 0.5f) / 5f, rect.y + rect.height * (i / 5 + 0.5f) / 5f);
                    eventData.position = rectTransform.TransformPoint(local);
                    RaycastAll(eventData, results);
                    if (results.Count > 0 && results[0].gameObject.transform.IsChildOf(target.transform))
                        break;
                    if (i == 24)
                    {
                        eventData.position = rectTransform.TransformPoint(rect.center);
                        RaycastAll(eventData, results);
                    }
                }
            }
            GameObject hit = results.Count > 0 ? results[0].gameObject : null;
            Canvas canvas = hit == null ? null : hit.GetComponentInParent<Canvas>();
            eventData.pressPosition = eventData.position;
            eventData.pointerEnter = hit;
            eventData.pointerCurrentRaycast = new RaycastResult { gameObject = hit };
            eventData.enterEventCamera = canvas == null ? null : canvas.worldCamera;
            eventData.pressEventCamera = eventData.enterEventCamera;
            return eventData;
        }

        /// <summary>
        /// Sends exit to the objects the pointer leaves and enter to those it comes over, up to the parent they share.
        /// </summary>
        private void MovePointerTo(GameObject target, PointerEventData eventData)
        {
            if (m_PointerEnter == target)
                return;
            Transform commonRoot = null;
            for (Transform current = m_PointerEnter == null ? null : m_PointerEnter.transform; current != null && commonRoot == null; current = current.parent)
                if (target.transform.IsChildOf(current))
                    commonRoot = current;

            foreach (GameObject hovered in m_Hovered.ToArray())
            {
                if (hovered != null && commonRoot != null && hovered.transform == commonRoot)
                    break;
                m_Hovered.Remove(hovered);
                Execute<IPointerExitHandler>(hovered, handler => handler.OnPointerExit(eventData));
            }
            m_PointerEnter = target;
            List<GameObject> entered = new List<GameObject>();
            for (Transform current = target.transform; current != null && current != commonRoot; current = current.parent)
            {
                entered.Add(current.gameObject);
                Execute<IPointerEnterHandler>(current.gameObject, handler => handler.OnPointerEnter(eventData));
            }
            m_Hovered.InsertRange(0, entered);
        }

        private static GameObject FindHandler<T>(GameObject target) where T : class, IEventSystemHandler
        {
            for (Transform current = target.transform; current != null; current = current.parent)
                if (HandlersOn<T>(current.gameObject).Count > 0)
                    return current.gameObject;
            return null;
        }

        private static GameObject ExecuteHierarchy<T>(GameObject target, Action<T> call) where T : class, IEventSystemHandler
        {
            GameObject handlerObject = FindHandler<T>(target);
            Execute(handlerObject, call);
            return handlerObject;
        }

        private static void Execute<T>(GameObject target, Action<T> call) where T : class, IEventSystemHandler
        {
            if (target == null)
                return;
            foreach (T handler in HandlersOn<T>(target))
            {
                try
                {
                    call(handler);
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                }
            }
        }

        private static List<T> HandlersOn<T>(GameObject target) where T : class, IEventSystemHandler
        {
            List<T> handlers = new List<T>();
            if (!target.activeInHierarchy)
                return handlers;
            foreach (Component component in target.GetComponents<Component>())
                if (component is T handler && (!(component is Behaviour behaviour) || behaviour.isActiveAndEnabled))
                    handlers.Add(handler);
            return handlers;
        }
    }
}
