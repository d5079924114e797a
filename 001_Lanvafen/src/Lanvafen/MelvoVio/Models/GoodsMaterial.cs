/*
 * Wraps a single Materials string with no parsing or checks.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class GoodsMaterial
    {
        private string materials;
        public string Materials { get { return materials; } set { materials = value; } }

    }
}
