/*
 * Empty marker component. BrandApplyView locates the category popup's root through it.
 */
using UnityEngine;

public class BrandSelectView : MonoBehaviour
{
}
