/*
 * Holds the widgets of the plan editing screen that DesignEditorContoller reads and fills.
 * WhenAwake looks up the style list, the picture tabs, the thumbnail strip, the empty-gallery
 * marker and the access toggles by fixed child paths, so renaming those objects breaks the
 * lookups.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 设置窗体视图。。。
/// </summary>
public class DesignEditorView : PersonalNextView
{
	//作品信息
	public ButtonView selectAreaBtn;
	public InputFieldView nameInput;
	public InputFieldView estateInput;
	public InputFieldView houseLayoutInput;
	public InputFieldView descriptionInput;
    public TextView houseLayoutContent;
    public TextView areaContent;

	//保存
	public ButtonView save;
	//选择风格
	public ButtonScrollView styleScrollView;
	//施工图片展现
	public ButtonScrollView buttonScrollView;
	public RawImageScrollView rawImageScrollView;
	public Transform noPic;
	//保密
	public MyToggleGroup limitGroup;

	protected override void WhenAwake()
	{
		styleScrollView = m_transform.Find("Content/Grid/StyleScrollView/StyleScrollView").GetComponent<ButtonScrollView>();

		buttonScrollView = m_transform.Find("Content/Grid/Pictures/ButtonScrollView").GetComponent<ButtonScrollView>();
		rawImageScrollView = m_transform.Find("Content/Grid/Pictures/RawImageScrollView").GetComponent<RawImageScrollView>();
		noPic = m_transform.Find("Content/Grid/Pictures/NoPic");

		// The order of the toggles under LimitContent gives the index that SaveEditor and FillInfo
		// match against PlanAccessLevels.
		ToggleButton[] togs = m_transform.Find("Content/Grid/LimitContent").GetComponentsInChildren<ToggleButton>();
		limitGroup = new MyToggleGroup(togs);

		base.WhenAwake();
	}
}
