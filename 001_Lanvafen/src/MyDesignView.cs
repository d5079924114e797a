/*
 * View that looks up its design list grid and design template by child path before running the
 * base setup.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class MyDesignView : PersonalNextView
{
    public ButtonView goAhead;

    public RectTransform grid;

    public Transform initDesign;

    protected override void WhenAwake()
    {
        grid = m_transform.Find("DesignList/Grid") as RectTransform;

        initDesign = m_transform.Find("InitDesign");

        base.WhenAwake();
    }
}
