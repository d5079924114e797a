/*
 * Attaches click handlers to the group-chat and add-friend buttons through UIClickListener in
 * Awake, so both button references must be assigned before the component wakes.
 */
using UnityEngine;

public class ChatViewPopupFranme : MonoBehaviour
{
    public GameObject beginGroupChatBtn;
    public GameObject addFriendBtn;
    public GameObject addFriendPanel;


    void Awake()
    {
        UIClickListener.Get(beginGroupChatBtn).ClickHandler = delegate (GameObject gameObject)
        {
          
        };


        UIClickListener.Get(addFriendBtn).ClickHandler = delegate (GameObject gameObject)
        {
              
        };

    }
}
