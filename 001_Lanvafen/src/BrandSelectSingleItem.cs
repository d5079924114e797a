/*
 * Component whose empty Start and Update methods do nothing.
 */
using UnityEngine;

public class BrandSelectSingleItem : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
