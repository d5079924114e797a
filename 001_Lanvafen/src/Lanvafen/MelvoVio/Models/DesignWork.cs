/*
 * Summary record for a design work: an integer Id, a name, a thumbnail, the designer's name and
 * avatar, and integer counters for browsers, favorites and comments. Unlike DesignWorkInfo, it has
 * no link, description, designer user id or gallery. Values are stored as set.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class DesignWork
    {
        private int id;
        private string name;
        private string thumb;
        private string designer;
        private string designeravatar;
        /// <summary>
        /// Browsers, Favorites and Comments are stored counts; nothing here increments them or
        /// keeps them from going negative.
        /// </summary>
        private int browsers;
        private int favorites;
        private int comments;
        public DesignWork() { }
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string Thumb
        {
            get { return thumb; }
            set { thumb = value; }
        }
        public string Designer
        {
            get { return designer; }
            set { designer = value; }
        }
        public string DesignerAvatar
        {
            get { return designeravatar; }
            set { designeravatar = value; }
        }
        public int Browsers
        {
            get { return browsers; }
            set { browsers = value; }
        }
        public int Favorites
        {
            get { return favorites; }
            set { favorites = value; }
        }
        public int Comments
        {
            get { return comments; }
            set { comments = value; }
        }
    }
}
