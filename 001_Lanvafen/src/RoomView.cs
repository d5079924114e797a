/*
 * Each frame, projects namePosition through showCamera, converts it into the UI root's local space
 * and moves nameText there. HideName moves the label far off-screen, and destroying the view also
 * destroys the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomView : MonoBehaviour {
    public Camera showCamera;

    public Text nameText;

    public Vector3 namePosition;

	private void Update()
	{
        Vector2 pos;
        if (showCamera && RectTransformUtility.ScreenPointToLocalPointInRectangle(Singleton<UIManager>.Instance.uiRoot, showCamera.WorldToScreenPoint(this.namePosition), Singleton<UIManager>.Instance.uiCamera, out pos))
        {
            (nameText.transform as RectTransform).anchoredPosition = pos;
        }
	}

	public void HideName()
    {
        (nameText.transform as RectTransform).anchoredPosition = new Vector2(-10000, -10000);
    }

	private void OnDestroy()
	{
        if (nameText)
        {
            Destroy(nameText.gameObject);
        }
	}
}
