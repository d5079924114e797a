/*
 * Declares a fitting item that adds nothing to DecorateBase's data.
 */
using UnityEngine;

public class FittingsItem : DecorateBase
{
    public FittingsItem() { }
}
