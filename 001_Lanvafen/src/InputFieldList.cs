using UnityEngine;
using UnityEngine.UI;

public class InputFieldList : MonoBehaviour
{
    public InputField inputField;
    private void Awake()
    {
 
    }
    // Start is called before the first frame update
    void Start()
    {
 
    }
    // Update is called once per frame
    void Update()
    {
        // This runs on every frame the left button is held, not just on the first click.
        if (Input.GetMouseButton(0))
        {
            Debug.Log(gameObject.name);
            if (inputField.isFocused)
            {
                gameObject.SetActive(true);
            }
        }
    }
}
