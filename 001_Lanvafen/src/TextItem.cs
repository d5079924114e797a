/*
 * One editable row of the language-entry list. It shows the Chinese source value, edits a copy
 * obtained from LanguageEntryModel.GetCopyData, and tells its ViewNameItem whether the key still
 * lacks a translation. FillInfo must run before any input change, because the change handler uses
 * the node and item that FillInfo sets.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextItem : MonoBehaviour
{
    public Text languagePro;
    public InputField languageInput;
    public float height;

    KeyValuesNode keyValuesNode;

    public void Awake()
    {
        languagePro = transform.Find("LanguagePro").GetComponent<Text>();
        languageInput = transform.Find("LanguageInput").GetComponent<InputField>();
        height = GetComponent<RectTransform>().sizeDelta.y;
        languageInput.onValueChanged.AddListener(LanguageInputChanged);
    }

    ViewNameItem viewNameItem;
    /// <summary>
    /// 输入 的值改变时
    /// </summary>
    /// <param name="arg0"></param>
    private void LanguageInputChanged(string arg0)
    {
        // Writes straight into the copy from GetCopyData and keeps the ViewNameItem's missing-key
        // list in step with emptiness.
        keyValuesNode.Value = arg0;
        //是否为空
        if (string.IsNullOrEmpty(keyValuesNode.Value))
        {
            viewNameItem.AddStr(keyValuesNode.Key);
        }
        //已经填值的数据
        else
        {
            viewNameItem.RemoveStr(keyValuesNode.Key);
        }
    }

    string viewName;
    KeyValuesNode keyValuePair;
    float space = 5;
    public void FillInfo(string viewName, KeyValuesNode keyValuePair, ViewNameItem viewItem)
    {
        this.viewName = viewName;
        this.keyValuePair = keyValuePair;
        viewNameItem = viewItem;
        //原中文文字            
        languagePro.text = keyValuePair.Value;

        //转换后输入的文字 Value
        keyValuesNode = Singleton<LanguageEntryModel>.Instance.GetCopyData(viewName, keyValuePair);
        languageInput.text = keyValuesNode.Value;

        //是否为空
        if (string.IsNullOrEmpty(keyValuesNode.Value))
        {
            viewNameItem.AddStr(keyValuesNode.Key);
        }

        //调整本身的高度(text根据文字增多而增多之后的高度)
        (transform as RectTransform).sizeDelta = new Vector2((transform as RectTransform).sizeDelta.x, languagePro.preferredHeight + space);
    }

    /// <summary>
    /// Re-reads the copy for the viewName and keyValuePair given to FillInfo, so FillInfo must have
    /// run first.
    /// </summary>
    public void UpdateData()
    {
        //转换后输入的文字 Value
        keyValuesNode = Singleton<LanguageEntryModel>.Instance.GetCopyData(viewName, keyValuePair);
        languageInput.text = keyValuesNode.Value;

        //转换后输入的文字 Value
        languageInput.text = keyValuesNode.Value;
        //是否为空
        if (string.IsNullOrEmpty(keyValuesNode.Value))
        {
            viewNameItem.AddStr(keyValuesNode.Key);
        }

        //调整本身的高度(text根据文字增多而增多之后的高度)
        (transform as RectTransform).sizeDelta = new Vector2((transform as RectTransform).sizeDelta.x, languagePro.preferredHeight + space);
    }
}
