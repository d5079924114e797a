using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Tab moves selection to the Selectable below the selected one; this component must sit on the
/// selectable input itself.
/// </summary>
public class InputNavigation : MonoBehaviour,ISelectHandler,IDeselectHandler
{
    EventSystem system;
    bool _isSelect;
    static int _tabFrame = -1;

    void Start()
    {
        system = EventSystem.current;
    }

    void Update()
    {
        // _isSelect is true only between this object's OnSelect and OnDeselect, so only the
        // selected input acts on Tab.
        if (Input.GetKeyDown(KeyCode.Tab))//按了tab键
        {
            if (_isSelect && _tabFrame != Time.frameCount)//当前页面有处于选中状态的Input
            {
                //获得当前选中项的下一项
                Selectable next = system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
            
                if (next != null)//如果存在当前选中项的下一项
                {
                    // Selecting the next object deselects this one; the frame is recorded so the
                    // newly selected input does not handle the same key press again.
                    _tabFrame = Time.frameCount;
                    system.SetSelectedGameObject(next.gameObject, new BaseEventData(system));//把当前选中项改为下一项
                }
            }
        }
    }

    public void OnSelect(BaseEventData eventData)
    {
        _isSelect = true;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        _isSelect = false;
    }
}
