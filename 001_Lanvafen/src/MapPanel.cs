/*
 * Edits the length and width of the uploaded model in the current display unit, scales the model
 * to match and writes the sizes to the goods detail record. Start attaches the listeners before
 * Init fills the fields, so text that Init assigns also passes through the handlers into
 * SettingScale. ConfigHelper.Unit.Factor is treated as display units per model scale unit, and
 * oldFactor remembers the factor the held values use.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapPanel : MonoBehaviour
{
    InputField widthInput;
    InputField lengthInput;
    float width;
    float length;
    Text lengtgCompany;
    Text widthCompany;
    float oldFactor;


    void Awake()
    {
        widthInput = transform.Find("WidthInput").GetComponent<InputField>();
        lengtgCompany = transform.Find("lengtgCompany").GetComponent<Text>();
        widthCompany = transform.Find("widthCompany").GetComponent<Text>();
        lengthInput = transform.Find("LengthInput").GetComponent<InputField>();
    }

    // Start is called before the first frame update
    void Start()
    {
        AddLisenter();
        ShowInfo();
        Init();
    }

    void Init()
    {
        // Both default to Factor, which SettingScale maps to a scale of 1.
        length = ConfigHelper.Unit.Factor;
        width = ConfigHelper.Unit.Factor;
        if (UploadModelManager.Instance.renderType.Equals(RenderType.Map))
        {
            UploadModelManager.Instance.model.transform.position = new Vector3(0, 0.01f, 0);
            if (UploadModelManager.Instance.modelInfo == null)
            {
                Texture2D texture = UploadModelManager.Instance.model.GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex") as Texture2D;
                var hight = texture.height;
                var textureWidth = texture.width;
                // Only the shorter side is reduced, which keeps the texture's aspect: a texture
                // 1024 tall and 512 wide with Factor 100 gives length 50 and width 100, and the
                // int cast truncates.
                if (hight > textureWidth)
                {
                    length = (int)((textureWidth / (float)hight) * ConfigHelper.Unit.Factor);
                }
                else
                {
                    width = (int)((hight / (float)textureWidth) * ConfigHelper.Unit.Factor);
                }
                widthInput.text = width.ToString();
                lengthInput.text = length.ToString();
                SettingScale();
            }
            else
            {
                var originSize = UploadModelManager.Instance.modelInfo.ModelSize;
                Debug.Log(originSize);
                // Reverses SettingScale's conversion: a stored size of 250 shows as 250 with
                // Factor 100 and as 2.5 with Factor 1.
                length = (originSize.x * ConfigHelper.Unit.Factor / 100);
                width = (originSize.z * ConfigHelper.Unit.Factor / 100);
                widthInput.text = ((originSize.z * ConfigHelper.Unit.Factor / 100f).ToString());
                lengthInput.text = ((originSize.x * ConfigHelper.Unit.Factor / 100f).ToString());
            }
        }
        // Saved so SwitchUnit can rescale from the factor the current values were entered in.
        oldFactor = ConfigHelper.Unit.Factor;
        MaterialControl.EnterModelEditorView(UploadModelManager.Instance.model);
    }

    void ShowInfo()
    {
        lengtgCompany.text = ConfigHelper.Unit.Unit;
        widthCompany.text = ConfigHelper.Unit.Unit;
    }

    void AddLisenter()
    {
        AddInputListener(widthInput, widthInputValue);
        AddInputListener(lengthInput, lengthInputValue);
        EventDispatcher.AddListener(MyEventType.SwitchUnit, SwitchUnit);
    }

    private void OnDestroy()
    {
        // Unhooks the dispatcher so a unit switch after this panel is gone does not call into it.
        EventDispatcher.RemoveListener(MyEventType.SwitchUnit, SwitchUnit);
    }
    /// <summary>
    /// 单位转换时调用此函数
    /// </summary>
    void SwitchUnit()
    {
        lengtgCompany.text = ConfigHelper.Unit.Unit;
        widthCompany.text = ConfigHelper.Unit.Unit;
        // The unit has already changed when this runs, so width 2 at factor 1 becomes 200 at
        // factor 100 and the model scale stays 2.
        width = width * ConfigHelper.Unit.Factor / oldFactor;
        length = length * ConfigHelper.Unit.Factor / oldFactor;
        widthInput.text = width.ToString();
        lengthInput.text = length.ToString();
        oldFactor = ConfigHelper.Unit.Factor;
    }

    void lengthInputValue(string arg0)
    {
        if (string.IsNullOrEmpty(arg0))
        {
            return;
        }

        // float.Parse uses the current culture and throws on partial input such as a lone minus
        // sign, which leaves the previous value and scale in place.
        length = float.Parse(arg0);
        SettingScale();
    }

    void widthInputValue(string arg0)
    {
        if (string.IsNullOrEmpty(arg0))
        {
            return;
        }

        width = float.Parse(arg0);
        SettingScale();
    }


    void SettingScale()
    {
        Vector3 targetScale = new Vector3(length, 1, width);
        // Stored sizes are hundredths of a scale unit: length 250 at Factor 100 gives scale 2.5
        // and Length 250.
        UploadModelManager.Instance.personalGoodsDetail.Length = (int)(targetScale.x * 100 / ConfigHelper.Unit.Factor);
        UploadModelManager.Instance.personalGoodsDetail.Width = (int)(targetScale.z * 100 / ConfigHelper.Unit.Factor);
        UploadModelManager.Instance.personalGoodsDetail.Height = 1;
        UploadModelManager.Instance.model.transform.localScale = targetScale / ConfigHelper.Unit.Factor;
    }

    private void AddInputListener(InputField inputField, UnityEngine.Events.UnityAction<string> action)
    {
        inputField.onValueChanged.AddListener(action);
    }
}
