using UnityEngine;

/// <summary>
/// Holds the nickname input and submit button.
/// </summary>
public class SetNameView : PersonalNextView
{
    public InputFieldView nameInput;
    public ButtonView submitBtn;
}
