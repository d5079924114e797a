/*
 * Forwards toggle, display and enable calls to its LightManageView and exposes that view's move
 * and enter flags, after the base constructor registers it for that view type on the back layer.
 */
using UnityEngine;

/// <summary>
/// 灯光管理界面
/// </summary>
public class LightManageController: UIController
{
	public LightManageController():base(UIType.LightManageView, UILayer.Back, UIDepth.Forward)
	{

	}
	public void ChangeToggleIson(string id,bool isOn)
	{
		(view as LightManageView).ChangeToggleIson(id, isOn);
	}

	public void OpenLightView()
	{
		(view as LightManageView).ShowLightView();
	}

	/// <summary>
	/// Each member casts view with as, so a view of any other type gives null and the member access
	/// throws.
	/// </summary>
	public bool IsMove
	{
		get { return (view as LightManageView).isMove; }
	}

	public bool IsEnter
	{
		get { return (view as LightManageView).isEnter; }
	}

	public void OnInitEnable()
	{
		(view as LightManageView).OnInitEnable();
	}
	public void OnInitDisable()
	{
		(view as LightManageView).OnInitDisable();
	}
}
