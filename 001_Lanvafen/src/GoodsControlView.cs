/*
 * Edits a selected item's rotation and its length, width and height, and reports each change
 * through OnObjectBehaviour and OnScaleBehaviour instead of changing the item. PassValue must be
 * called first, because its first call builds the sliders from the angle, scale and base size it
 * gets. The size sliders show absolute sizes, and their handlers divide by the base size to get a
 * scale factor per axis. The check toggles choose which axes move together, and Visible fades the
 * panel in and out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

//货品的属性，支持控制角度、大小、是否联动（长、宽、高之间缩放比例一致）;
public class GoodsControlView : MonoBehaviour, IGUIControl {
	public event ObjectBehaviour<float> OnObjectBehaviour;
	public event ObjectBehaviour<Vector3> OnScaleBehaviour;
	private Tweener tweener;
	private SliderGroup angle;
	private SliderGroup length;
	private SliderGroup width;
	private SliderGroup height;
	private Toggle lengthToggle;
	private Toggle widthToggle;
	private Toggle heightToggle;
	private Vector3 scaleValue;
	private Vector3 sizeValue;
	private float angleValue;
	private bool initialized;
	private Button constraint;
	/// <summary>
	/// State of the linked-axes button; it starts as Check before any toggle has changed.
	/// </summary>
	private ConstraintState constraintState = ConstraintState.Check;

	private void Init() {
		angle = new SliderGroup(transform.Find("Properties/Angle"), (int)angleValue, 0, 360, (int value) => {
			OnObjectBehaviour(Behaviour.Rotate, value);
		});
		lengthToggle = transform.Find("Properties/Length/Check").GetComponent<Toggle>();
		lengthToggle.onValueChanged.AddListener((isOn) => {
			UpdateConstraintState();
		});
		// Starts at base length times scale, in a range from a quarter to three times the base
		// length. While length is checked, each other checked axis takes the same factor, value /
		// base length, and its slider moves to match; unchecked axes keep their current slider
		// value over their base size. For example, with base size (2,1,4) and all axes checked,
		// moving length to 3 gives factor 1.5, so width shows 1.5, height shows 6 and scale
		// (1.5,1.5,1.5) is sent.
		length = new SliderGroup(transform.Find("Properties/Length"), sizeValue.x * scaleValue.x, sizeValue.x * 0.25f, sizeValue.x * 3, 0.01f, (float value) => {
			var v = new Vector3(value / sizeValue.x, width.Value / sizeValue.y, height.Value / sizeValue.z);
			if (lengthToggle.isOn) {
				if (widthToggle.isOn) {
					v.y = value / sizeValue.x;
					width.InitValue(sizeValue.y * v.y);
				}
				if (heightToggle.isOn) {
					v.z = value / sizeValue.x;
					height.InitValue(sizeValue.z * v.z);
				}
			}
			OnScaleBehaviour(Behaviour.Scale, v);
		});
		widthToggle = transform.Find("Properties/Width/Check").GetComponent<Toggle>();
		widthToggle.onValueChanged.AddListener((isOn) => {
			UpdateConstraintState();
		});
		// Works like the length handler with width driving, and nothing is linked when width
		// itself is unchecked.
		width = new SliderGroup(transform.Find("Properties/Width"), sizeValue.y * scaleValue.y, sizeValue.y * 0.25f, sizeValue.y * 3, 0.01f, (float value) => {
			var v = new Vector3(length.Value / sizeValue.x, value / sizeValue.y, height.Value / sizeValue.z);
			if (widthToggle.isOn) {
				if (lengthToggle.isOn) {
					v.x = value / sizeValue.y;
					length.InitValue(sizeValue.x * v.x);
				}
				if (heightToggle.isOn) {
					v.z = value / sizeValue.y;
					height.InitValue(sizeValue.z * v.z);
				}
			}
			OnScaleBehaviour(Behaviour.Scale, v);
		});
		heightToggle = transform.Find("Properties/Height/Check").GetComponent<Toggle>();
		heightToggle.onValueChanged.AddListener((isOn) => {
			UpdateConstraintState();
		});
		height = new SliderGroup(transform.Find("Properties/Height"), sizeValue.z * scaleValue.z, sizeValue.z * 0.25f, sizeValue.z * 3, 0.01f, (float value) => {
			var v = new Vector3(length.Value / sizeValue.x, width.Value / sizeValue.y, value / sizeValue.z);
			if (heightToggle.isOn) {
				if (lengthToggle.isOn) {
					v.x = value / sizeValue.z;
					length.InitValue(sizeValue.x * v.x);
				}
				if (widthToggle.isOn) {
					v.y = value / sizeValue.z;
					width.InitValue(sizeValue.y * v.y);
				}
			}
			OnScaleBehaviour(Behaviour.Scale, v);
		});
		// Sets the angle back to 0 and each size back to its base size, which is scale 1.
		transform.Find("Properties/Reset").GetComponent<Button>().onClick.AddListener(() => {
			angle.SetValue(0);
			length.SetValue(sizeValue.x);
			width.SetValue(sizeValue.y);
			height.SetValue(sizeValue.z);
		});
		transform.Find("Close").GetComponent<Button>().onClick.AddListener(() => {
			Visible(false);
		});
		constraint = transform.Find("Properties/Constraint").GetComponent<Button>();
		// Only a fully checked set is cleared, and a partial or empty set becomes fully checked.
		// Each toggle change then runs UpdateConstraintState again.
		constraint.onClick.AddListener(() => {
			if (constraintState == ConstraintState.Check) {
				lengthToggle.isOn = false;
				widthToggle.isOn = false;
				heightToggle.isOn = false;
			} else {
				lengthToggle.isOn = true;
				widthToggle.isOn = true;
				heightToggle.isOn = true;
			}
		});

	}

	/// <summary>
	/// The state is Check when all three toggles are on, UnCheck when none are, and NotAll
	/// otherwise, shown as the full or the half checkmark.
	/// </summary>
	private void UpdateConstraintState() {
		var check = lengthToggle.isOn && widthToggle.isOn && heightToggle.isOn;
		var unCheck = lengthToggle.isOn || widthToggle.isOn || heightToggle.isOn;
		var trueObj = constraint.transform.Find("Background/Checkmark").gameObject;
		var halfObj = constraint.transform.Find("Background/HalfCheckmark").gameObject;
		if (check) {
			constraintState = ConstraintState.Check;
			trueObj.SetActive(true);
			halfObj.SetActive(false);
		} else if (!unCheck) {
			constraintState = ConstraintState.UnCheck;
			trueObj.SetActive(false);
			halfObj.SetActive(false);
		} else {
			constraintState = ConstraintState.NotAll;
			trueObj.SetActive(false);
			halfObj.SetActive(true);
		}
	}

	#region IGUIControl
	/// <summary>
	/// obj[0] is unused; obj[1] to obj[3] must be a float, Vector3 and Vector3 or the casts throw.
	/// Sliders are built on the first call; later calls set their ranges and values for the new item.
	/// </summary>
	public void PassValue(params object[] obj) {
		angleValue = (float)obj[1];
		scaleValue = (Vector3)obj[2];
		sizeValue = (Vector3)obj[3];
		if (!initialized) {
			Init();
			initialized = true;
		} else {
			angle.InitValue((int)angleValue);
			length.SetRanges(sizeValue.x * 0.25f, sizeValue.x * 3);
			length.InitValue(sizeValue.x * scaleValue.x);
			width.SetRanges(sizeValue.y * 0.25f, sizeValue.y * 3);
			width.InitValue(sizeValue.y * scaleValue.y);
			height.SetRanges(sizeValue.z * 0.25f, sizeValue.z * 3);
			height.InitValue(sizeValue.z * scaleValue.z);
		}
	}
	#endregion

	#region IGUIControl
	/// <summary>
	/// Steps to the next multiple of 90 above the current angle and wraps at 360. For example, 100
	/// gives (190/90)*90 = 180, and 270 gives 360 % 360 = 0.
	/// </summary>
	public void ChangeAngle() {
		angle.SetValue((int)(angle.Value + 90) / 90 * 90 % 360);
	}

	/// <summary>
	/// Kill(true) finishes a running fade first, so a pending hide deactivates the panel before a
	/// new show activates it again. Hiding deactivates the object only when its 0.5 s fade ends.
	/// </summary>
	public void Visible(bool show) {
		if (tweener != null) {
			tweener.Kill(true);
		}
		var canvasGroup = GetComponent<CanvasGroup>();
		if (show) {
			gameObject.SetActive(true);
			tweener = canvasGroup.DOFade(1, 0.5f).Play();
		} else {
			tweener = canvasGroup.DOFade(0, 0.5f).OnComplete(() => gameObject.SetActive(false)).Play();
		}
	}

	#endregion
}
