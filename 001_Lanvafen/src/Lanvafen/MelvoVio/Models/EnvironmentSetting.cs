/*
 * Holds one set of scene lighting and sky values as float, int and IColor properties, and
 * HousePlan keeps a list of these. Accessors only store and return their fields, so ranges and
 * units are left to the code that reads them.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class EnvironmentSetting
    {
        /// <summary>
        /// A bare float with no unit or range enforced in this class.
        /// </summary>
        private float time;
        public float Time
        {
            set { time = value; }
            get { return time; }
        }

        private IColor suncolor;//阳光颜色
        public IColor SunColor
        {
            set { suncolor = value; }
            get { return suncolor; }
        }

        private float sunintensity;//阳光强度
        public float SunIntensity
        {
            set { sunintensity = value; }
            get { return sunintensity; }
        }

        private IColor ambientcolor;//环境光颜色
        public IColor AmbientColor
        {
            set { ambientcolor = value; }
            get { return ambientcolor; }
        }

        /// <summary>
        /// Any int is accepted; nothing here limits the value to the listed choices, and a new
        /// instance holds zero.
        /// </summary>
        private int skybox;//天空盒1，2，3，4
        public int Skybox
        {
            set { skybox = value; }
            get { return skybox; }
        }

        private IColor skyboxtint;//天空盒颜色
        public IColor SkyboxTint
        {
            set { skyboxtint = value; }
            get { return skyboxtint; }
        }

        private float skyboxexposure;//天空盒曝光
        public float SkyboxExposure
        {
            set { skyboxexposure = value; }
            get { return skyboxexposure; }
        }

        private float skyboxrotation;//天空盒旋转
        public float SkyboxRotation
        {
            set { skyboxrotation = value; }
            get { return skyboxrotation; }
        }
    }
}
