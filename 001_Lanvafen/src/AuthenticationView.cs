/*
 * Finds the page's grid, tab template, tab row and blocking mask on awake, and hides the mask.
 * Show appends a step to the callback that disables interaction and shows the mask for certificate
 * status 2 or 4. SetMaskBolck applies the same lock on demand.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AuthenticationView : PersonalNextView
{
    public DesignerContent designerContent;
    public CompanyContent companyContent;
    public ButtonView applyAuthentic;

    public RectTransform grid;

    public Transform item;
    public Transform hGrid;
    public Transform mask;

    protected override void WhenAwake()
    {
        grid = m_transform.Find("Content/Grid") as RectTransform;
        item = grid.Find("Taps/Item");

        hGrid = grid.Find("Taps/HGrid");

        mask = m_transform.Find("Content/Mask");
        mask.gameObject.SetActive(false);
        base.WhenAwake();
    }

    public override void Show(Action callback = null)
    {
        // The lock runs inside the combined callback, so it takes effect when the base Show
        // invokes that callback.
        UIUtility.CombineAction(ref callback, () =>
        {
            if (UserHelper.User.CertStatus == 2 || UserHelper.User.CertStatus == 4)
            {
                ViewGroup.interactable = false;
                mask.gameObject.SetActive(true);
            }
        });
        base.Show(callback);
    }

    public void SetGridHeight(bool designer)
    {
    }

    public void SetMaskBolck()
    {
        ViewGroup.interactable = false;
        mask.gameObject.SetActive(true);
    }
}
