/*
 * Groups the settings of one interaction element: three IVector3 values, a name, a video URL
 * string and a set of light values. Every property only stores and returns its private field, so
 * nothing here validates, links or recalculates values. Reference members stay null until
 * assigned.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class ElementInfo
    {
        private IVector3 interactionelementpos;
        public IVector3 InteractionElementPos { get { return interactionelementpos; } set { interactionelementpos = value; } }
        private IVector3 interactionelementsca;
        public IVector3 InteractionElementSca { get { return interactionelementsca; } set { interactionelementsca = value; } }
        private IVector3 interactionelementrot;
        public IVector3 InteractionElementRot { get { return interactionelementrot; } set { interactionelementrot = value; } }

        private string interactionelementname;
        public string InteractionElementName { get { return interactionelementname; } set { interactionelementname = value; } }

        private string videourl;
        public string VideoUrl { get { return videourl; } set { videourl = value; } }

        //灯光
        private float lightintensity;
        /// <summary>
        /// Intensity, range and angle are raw floats with no clamping, so a negative or zero value
        /// is stored as given and whatever reads them decides how to treat it.
        /// </summary>
        public float LightIntensity { get { return lightintensity; } set { lightintensity = value; } }
        private IColor lightcolor;
        public IColor LightColor { get { return lightcolor; } set { lightcolor = value; } }
        private string lightcookie;
        public string LightCookie { get { return lightcookie; } set { lightcookie = value; } }

        private float lightrange;
        public float LightRange { get { return lightrange; } set { lightrange = value; } }

        private float lightangle;
        public float LightAngle { get { return lightangle; } set { lightangle = value; } }

    }
}
