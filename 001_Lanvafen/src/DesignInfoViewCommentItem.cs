/*
 * Holds a comment entry's UI references: avatar, name, time, text, divider line and the parent for
 * replies.
 */
using UnityEngine;
using UnityEngine.UI;

public class DesignInfoViewCommentItem : MonoBehaviour {

    public RawImage commentHead;
    public Text commentName;
    public Text commentTime;
    public Text commentContent;
    public GameObject intervalLine;
    public Transform replyCommentRoot;
}
