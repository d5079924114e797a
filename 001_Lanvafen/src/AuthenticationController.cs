/*
 * Builds the certification type selector of the authentication page and submits the chosen form.
 * SetView makes one toggle per configured role except the first, preselects one from the user's
 * current certificate type and wires the buttons. TapChange swaps between the designer and company
 * forms. Apply reads the checked toggle's label, looks the role up by name and passes its Id to
 * the matching form. DestroyView removes the listeners SetView added.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine;

public class AuthenticationController : UIController
{
    MyToggleGroup toggleGroup;

    public AuthenticationController() : base(UIType.AuthenticationView, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    protected override void SetView()
    {
        if (view != null)
        {
            List<Role> roles = ConfigHelper.WebConfig.Roles;
            Transform item = (view as AuthenticationView).item;
            // Roles[0] gets no button, so the array has Count - 1 slots and toggle index i - 1
            // maps back to Roles[i]; with three roles, toggles 0 and 1 stand for Roles[1] and
            // Roles[2].
            ToggleButton[] ans = new ToggleButton[roles.Count - 1];
            for (int i = 1; i < roles.Count; i++)
            {
                GameObject texbtnobj = UnityEngine.Object.Instantiate(item.gameObject);
                texbtnobj.gameObject.SetActive(true);
                texbtnobj.transform.SetParent((view as AuthenticationView).hGrid, false);
                ToggleButton tbtn = texbtnobj.GetComponent<ToggleButton>();
                tbtn.index = i - 1;
                tbtn.text.text = roles[i].Name;
                tbtn.ClickAction += TapChange;
                ans[i - 1] = tbtn;
            }
            toggleGroup = new MyToggleGroup(ans);
            (view as AuthenticationView).back.AddClickListener(Back);
            (view as AuthenticationView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);

            (view as AuthenticationView).applyAuthentic.button.onClick.AddListener(Apply);

            // A CertType that matches no role leaves level at 0, which falls to the first toggle
            // below.
            var ctype = roles.Find(m => m.Id == UserHelper.User.CertType);
            var level = 0;
            if (ctype != null)
            {
                level = ctype.Level;
            }

            if (level <= 2)
            {
                toggleGroup.childrens[0].OnClick();
            }
            else
            {
                // Above level 2 the toggle is picked by CertType - 2, so CertType 3 selects toggle
                // 1; role ids must line up with toggle positions for this index to be in range.
                toggleGroup.childrens[UserHelper.User.CertType - 2].OnClick();
            }
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as AuthenticationView).back.RemoveClickListener(Back);
            (view as AuthenticationView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);

            (view as AuthenticationView).applyAuthentic.button.onClick.RemoveListener(Apply);
            base.DestroyView(callback);
        }
    }

    void TapChange(GameObject obj)
    {
        ToggleButton tbtn = obj.GetComponent<ToggleButton>();
        GameObject go = null;
        // Toggle 0 shows the designer form and hides the company form; every other toggle does the
        // reverse, so only one form is visible at a time.
        if (tbtn.index == 0)
        {
            go = (view as AuthenticationView).designerContent.gameObject;
            if (!go.activeSelf)
            {
                go.gameObject.SetActive(true);
            }
            go = (view as AuthenticationView).companyContent.gameObject;
            if (go.activeSelf)
            {
                go.gameObject.SetActive(false);
            }
            (view as AuthenticationView).SetGridHeight(true);
        }
        else
        {
            go = (view as AuthenticationView).companyContent.gameObject;
            if (!go.activeSelf)
            {
                go.gameObject.SetActive(true);
            }

            go = (view as AuthenticationView).designerContent.gameObject;
            if (go.activeSelf)
            {
                go.gameObject.SetActive(false);
            }

            (view as AuthenticationView).SetGridHeight(false);
        }
    }

    void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }

    public void Apply()
    {
        int index = toggleGroup.GetIsOnIndex();
        string name = toggleGroup.childrens[index].text.text;
        // The role is found by its display name, so two roles with the same Name resolve to the
        // first one in the list.
        Role role = ConfigHelper.WebConfig.Roles.Find(r => r.Name == name);

        // Only the exact designer label routes to designerContent; any other label goes to
        // companyContent.
        if (name == "设计师")
        {
            (view as AuthenticationView).designerContent.Apply(role.Id);
        }
        else
        {
            (view as AuthenticationView).companyContent.Apply(role.Id);
        }
    }
}
