/*
 * ScriptableObject holding per-build product settings such as channel and logos.
 */
using UnityEngine;

public class ProductSetting : ScriptableObject
{
    public string Channel;
    public bool X64;
    public Sprite LogoSprite;
    public Sprite TextSprite;
	public bool DisableLink;
}
