/*
 * Tags a scene object with the user ID of a selected group member.
 */
using UnityEngine;

public class ChatViewSelectedGroupMember : MonoBehaviour
{
    public string userID;
}
