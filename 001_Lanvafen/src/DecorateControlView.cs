using Lanvafen.MelvoVio.Models;
using UnityEngine;

/// <summary>
/// 选中物品时的控制菜单(NewUI/Prefabs/Control/DecorateControl)：按物品种类显示其中的控制面板，
/// 把各面板的操作事件转给订阅者(GameobjectManager)
/// </summary>
public class DecorateControlView : MonoBehaviour, IGUIControl
{
    public event ObjectBehaviour<float> OnObjectBehaviour;
    public event ObjectBehaviour<Vector3> OnScaleBehaviour;
    public event ObjectBehaviour<Vector2> OnTransBehaviour;
    public event ObjectBehaviour<Lighting> OnLightingBehaviour;
    public event ObjectBehaviour<string> OnChangeStyleBehaviour;
    public event ObjectBehaviour<string> OnChangeAddOnsStyleBehaviour;

    /// <summary>
    /// 当前物品的种类
    /// </summary>
    public BehaviourTarget BehaviourTarget { get; private set; }

    private ObjectControlView objectControl;
    private TextureControlView textureControl;
    private LightingControlView lightingControl;
    private BuyControllerView buyControl;

    /// <summary>
    /// 当前角度，菜单外的旋转(VR手柄)每次加90度
    /// </summary>
    private float angle;

    private void Awake()
    {
        objectControl = GetComponentInChildren<ObjectControlView>(true);
        textureControl = GetComponentInChildren<TextureControlView>(true);
        lightingControl = GetComponentInChildren<LightingControlView>(true);
        buyControl = GetComponentInChildren<BuyControllerView>(true);
        if (objectControl)
        {
            objectControl.OnObjectBehaviour += (behaviour, value) => BehaviourAction(behaviour, value);
            objectControl.OnScaleBehaviour += (behaviour, value) => OnScaleBehaviour?.Invoke(behaviour, value);
        }
        if (textureControl)
        {
            textureControl.OnScaleBehaviour += (behaviour, value) => OnScaleBehaviour?.Invoke(behaviour, value);
            textureControl.OnTransBehaviour += (behaviour, value) => OnTransBehaviour?.Invoke(behaviour, value);
        }
        if (lightingControl)
        {
            lightingControl.OnLightingBehaviour += (behaviour, value) => OnLightingBehaviour?.Invoke(behaviour, value);
        }
        if (buyControl)
        {
            buyControl.OnChangeStyleBehaviour += (behaviour, value) => OnChangeStyleBehaviour?.Invoke(behaviour, value);
        }
    }

    /// <summary>
    /// args是物品组件的操作数组：0屏幕位置(贴图为动作)，1角度(贴图为位移)，2缩放，3尺寸，4灯光。
    /// 只显示当前种类的面板，参数齐全时才交给它
    /// </summary>
    public void PassValue(params object[] args)
    {
        BehaviourTarget = TargetOf(GameobjectManager.Furniture);
        bool isObject = BehaviourTarget == BehaviourTarget.Object || BehaviourTarget == BehaviourTarget.DoorWindow || BehaviourTarget == BehaviourTarget.Group;
        Show(objectControl, isObject && args[0] != null, args);
        Show(textureControl, BehaviourTarget == BehaviourTarget.Texture && args[1] != null, args);
        Show(lightingControl, args[4] != null, args);
        if (args[1] is float)
        {
            angle = (float)args[1];
        }
    }

    private static void Show(MonoBehaviour panel, bool show, object[] args)
    {
        if (!panel)
            return;
        panel.gameObject.SetActive(show);
        if (show)
            (panel as IGUIControl).PassValue(args);
    }

    private static BehaviourTarget TargetOf(BaseItemComponent item)
    {
        if (item is DoorItem)
            return BehaviourTarget.DoorWindow;
        if (item.decitem is GroupItem)
            return BehaviourTarget.Group;
        if (item.decitem is TextureItem)
            return BehaviourTarget.Texture;
        if (item.decitem is SkirtingItem)
            return BehaviourTarget.Skirting;
        if (item.decitem is VirlightItem)
            return BehaviourTarget.Light;
        return BehaviourTarget.Object;
    }

    /// <summary>
    /// 不经面板执行操作：旋转转过90度，其余操作不带参数
    /// </summary>
    public void BehaviourAction(Behaviour behaviour)
    {
        BehaviourAction(behaviour, behaviour == Behaviour.Rotate ? (angle + 90) % 360 : -1);
    }

    private void BehaviourAction(Behaviour behaviour, float value)
    {
        if (behaviour == Behaviour.Rotate)
        {
            angle = value;
        }
        OnObjectBehaviour?.Invoke(behaviour, value);
    }
}
