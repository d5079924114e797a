/*
 * When an apply button is set, it records the first child's name as DataManager.cursamplename and
 * hands that child to the DecorateSortView controller's scrollViewItemEndDrag. The listener is
 * added in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnekeyDecoarateItem: MonoBehaviour
{
	public Button apply;
	System.Action<GameObject> action;

	private void Start()
	{
		if (apply)
		{
			apply.onClick.AddListener(OnekeyDecorate);
		}
	}

	private void OnDestroy()
	{
		if (apply)
		{
			apply.onClick.RemoveListener(OnekeyDecorate);
		}
	}


	void OnekeyDecorate()
	{
		DataManager.cursamplename = transform.GetChild(0).gameObject.name;
		(Singleton<UIManager>.Instance.GetController(UIType.DecorateSortView) as DecorateSortController).scrollViewItemEndDrag(transform.GetChild(0).gameObject);
	}
}
