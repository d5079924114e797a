/*
 * Light settings record: id, name, an integer type, color, intensity, range, angle, and on/primary
 * flags. Every field has a direct accessor, and Clone gives a field-by-field copy.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class Lighting
    {
        #region 定义字段
        private string id;
        private string name;
        private int type;
        private IColor color;
        private float intensity;
        private float range;
        private float angle;
        private bool power;
        private bool primary;
        #endregion

        #region 定义属性
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// Type is a bare int; no values or range are enforced in this class.
        /// </summary>
        public int Type
        {
            get { return type; }
            set { type = value; }
        }
        /// <summary>
        /// Color holds an IColor reference, so assigning a Unity Color goes through the implicit
        /// conversion and stores a new IColor.
        /// </summary>
        public IColor Color
        {
            get { return color; }
            set { color = value; }
        }
        public float Intensity
        {
            get { return intensity; }
            set { intensity = value; }
        }
        public float Range
        {
            get { return range; }
            set { range = value; }
        }
        public float Angle
        {
            get { return angle; }
            set { angle = value; }
        }
        /// <summary>
        /// Power and Primary both default to false until they are set.
        /// </summary>
        public bool Power
        {
            get { return power; }
            set { power = value; }
        }
        public bool Primary
        {
            get { return primary; }
            set { primary = value; }
        }
        #endregion

        /// <summary>
        /// MemberwiseClone is shallow. The copy shares the same IColor instance, so changing
        /// clone.Color.R also changes the original, while assigning a new Color to the clone does
        /// not.
        /// </summary>
        public Lighting Clone()
        {
            return (Lighting)MemberwiseClone();
        }
    }
}
