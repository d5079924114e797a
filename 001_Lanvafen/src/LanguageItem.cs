/*
 * Saves a Text's authored text as Key on Awake, then displays its translation through Lang.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageItem : MonoBehaviour
{
    public string Key;
    public Text Text;

    void Awake()
    {
        Text = GetComponent<Text>();
        Key = Text.text;

        if (Text != null)
            Text.text = LanguageHelper.Lang(Text.text);
    }
}
