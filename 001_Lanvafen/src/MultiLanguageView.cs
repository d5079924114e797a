/*
 * View for the language picker. Awake finds the confirm button, the toggle container, the System
 * toggle, the template toggle and two text objects by fixed child paths.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class MultiLanguageView : ViewPresenter
{
    public Button sureBtn;

    public Transform content;

    public Toggle languageToggle;
    public Toggle system;

    public Transform lineTxt;
    public Transform text;

    public List<Toggle> languageList;
    /// <summary>
    /// These lookups overwrite any inspector assignment, and a missing path yields null or throws
    /// at GetComponent. languageList is not set here.
    /// </summary>
    protected override void WhenAwake()
    {
        sureBtn = transform.Find("SelectPanel/SureBtn").GetComponent<Button>();
        content = transform.Find("SelectPanel/ScrollView/Viewport/Content");
        system = transform.Find("SelectPanel/ScrollView/Viewport/Content/System").GetComponent<Toggle>();
        languageToggle= transform.Find("SelectPanel/ScrollView/Viewport/LanguageToggle").GetComponent<Toggle>();
        lineTxt = transform.Find("Linetxt");
        text = transform.Find("Text");
    }
}
