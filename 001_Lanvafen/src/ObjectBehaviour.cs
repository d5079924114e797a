/// <summary>
/// 控制面板发出的物体操作事件，GameobjectManager.OnSwitchBehaviour订阅
/// </summary>
public delegate void ObjectBehaviour<T>(Behaviour behaviour, T param);
