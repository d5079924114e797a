/*
 * Holds one friend-request row: its accept, refuse and ignore buttons, the head image, and the
 * requester's ID, name, phone and portrait.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FriendsRequestSingleItem : MonoBehaviour
{
    public GameObject buttonAccept;
    public GameObject buttonRefuse;
    public GameObject buttonIgnore;
    public RawImage headImage;

    /// <summary>
    /// 用户ID
    /// </summary>
    private string id;

    /// <summary>
    /// 用户名
    /// </summary>
    private string userName;

    /// <summary>
    /// 用户手机号码
    /// </summary>
    private string phone;

    /// <summary>
    /// 用户头像
    /// </summary>
    private string portrait;

    /// <summary>
    /// These properties only pass values through to the private fields; nothing checks or reacts to
    /// assignments.
    /// </summary>
    public string ID
    {
        get { return id; }
        set { id = value; }
    }

    public string UserName
    {
        get { return userName; }
        set { userName = value; }
    }

    public string Phone
    {
        get { return phone; }
        set { phone = value; }
    }

    public string Portrait
    {
        get { return portrait; }
        set { portrait = value; }
    }
}
