using UnityEngine.UI;

public class InputFieldView : ViewPresenter
{
    public InputField inputField;

    public Text text;

    /// <summary>
    /// Reads and writes the field's text directly, so an unassigned input field fails here.
    /// </summary>
    public string TextContent { get { return inputField.text; } set { inputField.text = value; } }

    public bool Interactable { get { return inputField.interactable; } set { inputField.interactable = value; } }

    /// <summary>
    /// The hint shown while the field is empty; the placeholder must be a Text.
    /// </summary>
    public string PlaceholderContent { get { return ((Text)inputField.placeholder).text; } set { ((Text)inputField.placeholder).text = value; } }
}
