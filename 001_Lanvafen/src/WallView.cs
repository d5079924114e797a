/*
 * Declares WallView, an empty MonoBehaviour component with no members.
 */
using DG.Tweening;
using UnityEngine;

public class WallView : MonoBehaviour
{

}
