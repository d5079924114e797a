/*
 * Edits the floor height through an input field whose placeholder shows the current value, such as
 * 2.9m.
 */
using UnityEngine.Events;
using UnityEngine.UI;

public class SetFloorHeightView : ViewPresenter
{
    private InputField heightInputField;

    protected override void WhenAwake()
    {
        base.WhenAwake();

        heightInputField = GetComponentInChildren<InputField>();

        heightInputField.onEndEdit.AddListener(
            (value) =>
            {
                // An empty edit is ignored; float.Parse throws on text it cannot read as a number.
                if (string.IsNullOrEmpty(value)) return;

                var target = float.Parse(value);

                if (target != HousePlanHelper.FloorHeight)
                {
                    // Only 2.5 to 6 inclusive is accepted; anything else reports an error and
                    // restores the shown height.
                    if (target > 6 || target < 2.5f)
                    {
                        HTTPEvents.ErrorHandle(-1, InfoStr.Height_More_Range);

                        SetHeight(HousePlanHelper.FloorHeight);
                    }
                    else
                    {
                        // On confirm, the placeholder shows the new value, DataController is
                        // updated and only then is FloorHeight set; on cancel the old height is
                        // shown again.
                        MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, string.Format(MessageInfoStr.Determine_Floor_Height, target.ToString("f1")), MessageInfoStr.Sure, MessageInfoStr.Cancel, null, () =>
                        {
                            heightInputField.text = string.Empty;

                            heightInputField.placeholder.GetComponent<Text>().text = target.ToString("f1") + "m";

                            Singleton<DataController>.Instance.UpdateFloorHeight(target);

                            HousePlanHelper.FloorHeight = target;
                        }, () =>
                        {
                            SetHeight(HousePlanHelper.FloorHeight);
                        });
                    }
                }
                else
                {
                    SetHeight(HousePlanHelper.FloorHeight);
                }
            });
    }

    public void SetHeight(float height)
    {
        // A zero height shows 2.9 without storing it; any other value is written to FloorHeight.
        if (height == 0)
        {
            height = 2.9f;
        }
        else
        {
            HousePlanHelper.FloorHeight = height;
        }

        heightInputField.text = string.Empty;
        heightInputField.placeholder.GetComponent<Text>().text = height.ToString("f1") + "m";
    }
}
