/*
 * Describes one house layout by id, name, float area, layout string and thumbnail, all as plain
 * read-write properties with no validation, so a zero area is stored like any other value.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class HouseLayout
    {
        private int id;
        public int Id { get { return id; } set { id = value; } }

        private string name;
        public string Name { get { return name; } set { name = value; } }

        private float area;
        public float Area { get { return area; } set { area = value; } }

        private string layout;
        public string Layout { get { return layout; } set { layout = value; } }

        private string thumb;
        public string Thumb { get { return thumb; } set { thumb = value; } }

    }
}
