/*
 * Shows one designer: the avatar through RawImageManager, the name, and a line built from
 * experience and up to three styles.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class DesignerItem : MonoBehaviour
{
    public RawImage avatar;
    public Text designerName;
    public Text descript;

    public void FillData(Designer designer)
    {
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.None, designer.Avatar, avatar);
        designerName.text = designer.Name;

        // Styles are separated by '_' and joined with "、". For "a_b_c_d" only three are kept,
        // giving "a、b、c"; a single style gets no separator.
        string[] arr = designer.Styles.Split('_');
        string styles = string.Empty;
        int count = arr.Length > 3 ? 3 : arr.Length;
        for (int i = 0; i < count; i++)
        {
            if (i < count - 1)
            {
                styles += arr[i] + "、";
            }
            else
            {
                styles += arr[i];
            }
        }

        descript.text = string.Format("{0}年 {1}", designer.Experience, styles);
    }
}
