/*
 * Shows a live commission, price times rate divided by 100 with a 元 suffix, recomputed when either
 * input field changes; e.g. price 200 and rate 15 give 30元. An edit that leaves a field unparsable
 * or ending in a space has its last character cut off and is not computed, and a rate above 100 is
 * cut the same way.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductInfoPanel : MonoBehaviour {

    private InputField price;
    private InputField rate;
    private Text commission;
    private void Start()
    {
        price = transform.Find("ProductPriceInputField").GetComponent<InputField>();
        rate = transform.Find("CommissionRate").GetComponent<InputField>();
        commission = transform.Find("Commission").GetComponent<Text>();
        price.onValueChanged.AddListener(OnPriceChanged);
        rate.onValueChanged.AddListener(OnRateChanged);

    }
    private void OnPriceChanged(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        float a = 0;
        float b = 0;
        // float.TryParse allows trailing whitespace by default, so the space is rejected by hand.
        if(!(float.TryParse(value, out a)) || value[value.Length - 1] == ' ')
        {
            price.text = value.Substring(0,value.Length-1);
            return;
        }
        // An unparsable rate leaves b at 0, giving a commission of 0.
        float.TryParse(rate.text,out b);
        commission.text = (a * b/100f).ToString()+"元";
    }
    private void OnRateChanged(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        float a = 0;
        float b = 0;
        if (!(float.TryParse(value, out b)) || value[value.Length - 1] == ' ')
        {
            rate.text = value.Substring(0, value.Length - 1);
            return;
        }
        if (b > 100f)
        {
            rate.text = value.Substring(0, value.Length - 1);
            return;
        }
        float.TryParse(price.text, out a);
        commission.text = (a * b/100f).ToString() + "元";
    }
}
