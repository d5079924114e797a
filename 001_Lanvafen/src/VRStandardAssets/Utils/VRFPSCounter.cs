using UnityEngine;
using UnityEngine.UI;

namespace VRStandardAssets.Utils
{
    [RequireComponent(typeof (Text))]
    public class VRFPSCounter : MonoBehaviour
    {
        private float m_DeltaTime;                  // The time between frames.
        private Text m_Text;                        // Text objet where the fps will be displayed.
        private const float k_SmoothingCoef = 0.1f; // Coeficient to smooth the fps.

        private void Start()
        {
            m_Text = GetComponent<Text>();
        }

        private void Update()
        {
            // An exponential moving average of the frame time, with each frame contributing 10%.
            m_DeltaTime += (Time.deltaTime - m_DeltaTime)*k_SmoothingCoef;

            // On the very first frame m_DeltaTime can still be 0, giving infinity.
            float fps = 1/m_DeltaTime;
            m_Text.text = Mathf.FloorToInt(fps) + " fps";
            
            // The F key switches the counter display on and off.
            if (Input.GetKeyDown(KeyCode.F))
            {
                m_Text.enabled = !m_Text.enabled;
            }
        }
    }
}
