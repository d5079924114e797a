// Stand-in for Unity's engine UI: UnityEngine.UI.Image, a Graphic showing a Sprite, partly when filled.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite == value)
                    return;
                m_Sprite = value;
                SetVerticesDirty();
            }
        }

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        public override Texture mainTexture
        {
            get { return m_Sprite == null ? s_WhiteTexture : m_Sprite.texture; }
        }

        public override void SetNativeSize()
        {
            if (m_Sprite == null)
                return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            // The sprite's pixel size is taken as it is, where Unity divides it by the sprite's
            // pixels per unit over the canvas's reference pixels per unit.
            rectTransform.sizeDelta = m_Sprite.rect.size;
        }
    }
}
