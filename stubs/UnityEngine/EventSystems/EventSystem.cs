// Stand-in for Unity's engine UI: UnityEngine.EventSystems.EventSystem, which keeps the selected object and sends pointer and selection events to the handlers of UI objects.
// Nothing reads a mouse here: the host points at objects by name through two methods.
//   EventSystem.current.Click(gameObject)      the pointer enters the object and presses, releases and clicks it as a mouse click
//                                              on it does (IPointerEnter/Down/Up/ClickHandler up its hierarchy, so Button.onClick,
//                                              Toggle.isOn, InputField focus, selection). False when the object cannot take the click
//                                              (inactive, under a CanvasGroup that blocks raycasts, or the input module is off).
//   EventSystem.current.Type(gameObject, text) clicks the InputField on the object, types the text in place of what it holds, one
//                                              character at a time (onValidateInput, onValueChanged), and ends the edit (onEndEdit).
using System;
using System.Collections.Generic;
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
                CollectHits(root.transform, null, eventData.position, raycastResults);
            raycastResults.Reverse();
        }

        private static void CollectHits(Transform current, Canvas canvas, Vector2 screenPoint, List<RaycastResult> raycastResults)
        {
            // The roots are walked down, so an active parent has been seen already.
            if (!current.gameObject.activeSelf)
                return;
            Canvas ownCanvas = current.GetComponent<Canvas>();
            if (ownCanvas != null)
                canvas = ownCanvas;
            Graphic graphic = canvas == null ? null : current.GetComponent<Graphic>();
            if (graphic != null && graphic.isActiveAndEnabled && graphic.raycastTarget && graphic.Raycast(screenPoint, canvas.worldCamera))
                raycastResults.Add(new RaycastResult { gameObject = current.gameObject });
            for (int i = 0; i < current.childCount; i++)
                CollectHits(current.GetChild(i), canvas, screenPoint, raycastResults);
        }

        public bool Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy || !InputModuleEnabled() || !TakesRaycasts(target.transform))
                return false;
            PointerEventData eventData = PointerOver(target);
            MovePointerTo(target, eventData);

            // Pressing elsewhere than on the selected object drops the selection first.
            if (FindHandler<ISelectHandler>(target) != m_CurrentSelected)
                SetSelectedGameObject(null, eventData);
            GameObject pressed = ExecuteHierarchy<IPointerDownHandler>(target, handler => handler.OnPointerDown(eventData));
            GameObject clickHandler = FindHandler<IPointerClickHandler>(target);
            if (pressed == null)
                pressed = clickHandler;

            Execute<IPointerUpHandler>(pressed, handler => handler.OnPointerUp(eventData));
            if (pressed != null && pressed == clickHandler)
                Execute<IPointerClickHandler>(pressed, handler => handler.OnPointerClick(eventData));
            return true;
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

        private bool InputModuleEnabled()
        {
            StandaloneInputModule inputModule = GetComponent<StandaloneInputModule>();
            return inputModule == null || inputModule.enabled;
        }

        private static bool TakesRaycasts(Transform target)
        {
            for (Transform current = target; current != null; current = current.parent)
                foreach (CanvasGroup group in current.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.blocksRaycasts)
                        return false;
            return true;
        }

        private PointerEventData PointerOver(GameObject target)
        {
            PointerEventData eventData = new PointerEventData(this);
            RectTransform rectTransform = target.transform as RectTransform;
            Canvas canvas = target.GetComponentInParent<Canvas>();
            if (rectTransform != null)
                eventData.position = rectTransform.TransformPoint(rectTransform.rect.center);
            eventData.pressPosition = eventData.position;
            eventData.pointerEnter = target;
            eventData.pointerCurrentRaycast = new RaycastResult { gameObject = target };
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
                call(handler);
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
