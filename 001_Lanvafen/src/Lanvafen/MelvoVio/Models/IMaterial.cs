/*
 * A concrete class, not an interface, that can be created with new. It holds a name, a Standard
 * flag, and Metallic and Smoothness floats with no range enforced.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class IMaterial
    {
        private string name;
        public string Name { get { return name; } set { name = value; } }

        private bool standard;
        public bool Standard { get { return standard; } set { standard = value; } }

        private float metallic;
        public float Metallic { get { return metallic; } set { metallic = value; } }

        private float smoothness;
        public float Smoothness { get { return smoothness; } set { smoothness = value; } }

    }
}
