using UnityEngine;

public class RenderingPanel : MonoBehaviour {
    private GameObject closeBtn;
	// Use this for initialization
	void Start () {
        // The panel needs a child named "CloseBtn".
        closeBtn = transform.Find("CloseBtn").gameObject;
        AddListener();
    }
    private void AddListener()
    {
        UIClickListener.Get(closeBtn).ClickHandler += CloseBtnClick;
    }
    private void CloseBtnClick(GameObject obj)
    {
        // The panel is only hidden, so it keeps its state and can be shown again.
        this.transform.gameObject.SetActive(false);
    }
    // Update is called once per frame
    void Update () {
		
	}
}
