/*
 * Drives one row of a route list, bound to a Navway through FillInfo. Edit, output and preview all
 * reload that route into the drawer through RecordManager and mark this row as selected. Selection
 * shows this row's Bg child and hides the Bg of every sibling row; output and preview then end
 * drawing and call their callbacks. Clicking the name swaps in an input field, and a later left
 * click commits the text to both the label and the Navway. Delete removes the route from the house
 * plan and destroys the row.
 */
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemPlanView : MonoBehaviour
{
    public Transform bg;
    public Navway navway;
    public Text planName;
    public InputField planNameInput;
    public Button editBtn;
    public Button outBtn;
    public Button previewBtn;
    public Button deleteBtn;
    public System.Action<Navway> editAction;
    public System.Action outAction;
    public System.Action preAction;

    private void Awake()
    {
        navway = null;
        bg = transform.Find("Bg");
        planName = transform.Find("PlanName").GetComponent<Text>();
        planNameInput = planName.transform.Find("PlanNameInput").GetComponent<InputField>();
        editBtn = transform.Find("EditBtn").GetComponent<Button>();
        outBtn = transform.Find("OutBtn").GetComponent<Button>();
        previewBtn = transform.Find("PreviewBtn").GetComponent<Button>();
        deleteBtn = transform.Find("DeleteBtn").GetComponent<Button>();
        editBtn.onClick.AddListener(EditBtnClick);
        outBtn.onClick.AddListener(OutBtnClick);
        previewBtn.onClick.AddListener(PreviewBtnClick);
        deleteBtn.onClick.AddListener(DeleteBtnClick);
        // The name label opens the rename field through a click handler, since it is not a Button.
        UIClickListener.Get(planName.gameObject).ClickHandler = PlanNameClick;

    }

    private void PlanNameClick(GameObject obj)
    {
        planName.GetComponent<Text>().enabled = false;
        planNameInput.gameObject.SetActive(true);
        planNameInput.ActivateInputField();
    }

    /// <summary>
    /// Must be called before any button is used, because every handler reads navway. The callbacks
    /// may be null.
    /// </summary>
    public void FillInfo(Navway navway, System.Action<Navway> editAction, System.Action outAction, System.Action preAction)
    {
        this.navway = navway;
        planName.text = navway.Name;
        planNameInput.text = navway.Name;
        this.editAction = editAction;
        this.outAction = outAction;
        this.preAction = preAction;
    }

    private void DeleteBtnClick()
    {
        Debug.Log("删除按钮点击");
        // An active Bg means this row's route is the one on screen, so its drawing is cleared
        // before the route is removed.
        if (bg.gameObject.activeSelf)
        {
            RecordManager.Instance.ClearNodes();
        }
        if (HousePlanHelper.Plan.Navways != null)
        {
            HousePlanHelper.Plan.Navways.Remove(navway);
        }
        Destroy(gameObject);
    }

    private void OutBtnClick()
    {
        if (navway.Nodes.Count == 0)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Please_Edit_Content);
            return;
        }
        // Reloads and selects this route before the output callback runs and drawing ends.
        EditBtnClick();
        //按钮输出文件
        Debug.Log("输出按钮点击");
        outAction?.Invoke();
        RecordManager.Instance.EndDrawNodes();
    }

    private void PreviewBtnClick()
    {
        if (navway.Nodes.Count == 0)
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Please_Edit_Content);
            return;
        }
        // Unlike output, preview runs its callback before the route is reloaded.
        preAction?.Invoke();
        Debug.Log("预览按钮点击");
        EditBtnClick();
        RecordManager.Instance.EndDrawNodes();
        RecordManager.Instance.Previewway();
    }

    /// <summary>
    /// 将当前导航路线，恢复到编辑状态
    /// </summary>
    public void EditBtnClick()
    {
        editAction?.Invoke(navway);
        // The drawn nodes are cleared before refilling, so markers from the previous route do not
        // remain.
        RecordManager.Instance.ClearNodes();
        RecordManager.Instance.FillNodes(navway);
        bg.gameObject.SetActive(true);
        ChangeOtherColor();
    }

    public void ChangeOtherColor()
    {
        // Expects every sibling row to have a child named Bg.
        foreach (Transform item in transform.parent)
        {
            if (item != transform)
            {
                item.Find("Bg").gameObject.SetActive(false);
            }
        }
    }

    public void ToggleClcik()
    {
    }

    private void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            if (planNameInput.gameObject.activeSelf)
            {
                // The commit callback is passed to UIUtility.IsHitUI together with the input's
                // transform. It copies the text into the label and the Navway name, then swaps the
                // label back in.
                UIUtility.IsHitUI(planNameInput.transform,null, () =>
                {
                    planName.GetComponent<Text>().enabled = true;
                    planNameInput.gameObject.SetActive(false);
                    planName.text = planNameInput.text;
                    navway.Name = planNameInput.text;

                });
            }
        }
    }
}
