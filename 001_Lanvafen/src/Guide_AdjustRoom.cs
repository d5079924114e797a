/*
 * Adds no members, so it keeps all of GuideListener's behaviour unchanged.
 */
using UnityEngine;
public class Guide_AdjustRoom : GuideListener
{

  
}
