// Stand-in for Unity's engine UI: UnityEngine.UI.RawImage, a Graphic showing a Texture.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (m_Texture == value)
                    return;
                m_Texture = value;
                SetVerticesDirty();
            }
        }

        public override Texture mainTexture
        {
            // Unity returns the material's main texture before falling back to white when no
            // texture is set.
            get { return m_Texture == null ? s_WhiteTexture : m_Texture; }
        }

        public override void SetNativeSize()
        {
            if (m_Texture == null)
                return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
        }
    }
}
