/*
 * A selectable address-book contact for starting a group chat. Selecting it marks the entry and
 * adds a member card to the open chat view's group grid. Cancelling, from either the entry or the
 * card, removes the card and restores the entry. After each change the grid is resized to fit its
 * rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChataddressbookSingleItem : MonoBehaviour
{
    public RawImage headImage;
    [HideInInspector]
    public string userName;
    [HideInInspector]
    public string phone;
    [HideInInspector]
    public string userID;
    public GameObject backgroundCircle;
    public GameObject selectedFlag;
    [HideInInspector]
    public GameObject createdObject;

    void Awake()
    {

    }
    void Start()
    {

    }

    public void OnSelectedClick(GameObject go)
    {
        backgroundCircle.SetActive(false);
        selectedFlag.SetActive(true);

        // Loads the card prefab from Resources and passes on the contact's ID.
        createdObject = GameObject.Instantiate(Resources.Load("UI/Prefabs/ChatViewSelectedGroupMember")) as GameObject;
        createdObject.GetComponent<ChatViewSelectedGroupMember>().userID = userID;

        GameObject uiRootObj = GameObject.Find("UIRoot");
        // Walks a fixed path under UIRoot, so the chat view must be open under UIForward with this
        // hierarchy.
        Transform createdMembersParent = uiRootObj.transform.Find("UIForward/ChatView(Clone)/RightPanel/BeginGroupChatPanel/Scroll View/Grid");
        createdObject.transform.SetParent(createdMembersParent, false);

        // Rounds childCount / 4 up to whole rows of four cards. For 5 cards, 5 - 4 = 1 > 0, so m =
        // 2 and the grid is 284 * 2 = 568 high.
        int m = createdMembersParent.childCount - createdMembersParent.childCount / 4 * 4 > 0 ? createdMembersParent.childCount / 4 + 1 : createdMembersParent.childCount / 4;
        createdMembersParent.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1295, 284 * m);

        createdObject.transform.Find("TextName").GetComponent<Text>().text = userName;
        // Keeps the prefab's own head image when the contact has no texture.
        if (headImage.texture != null)
        {
            createdObject.transform.Find("ImageHead").GetComponent<RawImage>().texture = headImage.texture;
        }
        // The selected flag and the card's cancel button both lead to the same cancel handler.
        UIClickListener.Get(selectedFlag).ClickHandler = OnCancelSelectedClick;
        UIClickListener.Get(createdObject.transform.Find("ButtonCancel").gameObject).ClickHandler = OnCancelSelectedClick;
    }

    public void OnCancelSelectedClick(GameObject go)
    {
        selectedFlag.SetActive(false);
        backgroundCircle.SetActive(true);
        GameObject.Destroy(createdObject);

        GameObject uiRootObj = GameObject.Find("UIRoot");
        Transform createdMembersParent = uiRootObj.transform.Find("UIForward/ChatView(Clone)/RightPanel/BeginGroupChatPanel/Scroll View/Grid");
        int m = createdMembersParent.childCount - createdMembersParent.childCount / 4 * 4 > 0 ? createdMembersParent.childCount / 4 + 1 : createdMembersParent.childCount / 4;
        createdMembersParent.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(1295, 284 * m);
    }
}
