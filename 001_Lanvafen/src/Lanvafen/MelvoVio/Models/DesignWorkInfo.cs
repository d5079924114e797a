/*
 * Detailed record for one design work. It has the same Id, name, designer, avatar and counter
 * fields as DesignWork, plus a Link, the designer's user id, a Description and a gallery of
 * EffectPicture entries. All members are read/write properties with no validation; strings and
 * Gallerys start null.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class DesignWorkInfo
    {
        private int id;
        private string link;
        private string name;
        /// <summary>
        /// DesignerUserId is a string while Id is an int, so the two are not interchangeable keys.
        /// </summary>
        private string designeruserid;
        private string designer;
        private string designeravatar;
        private int browsers;
        private int favorites;
        private int comments;
        private string description;
        /// <summary>
        /// Gallerys returns the stored List itself, so adding pictures through the getter changes
        /// this object. To callers, a null gallery and an empty one are different states.
        /// </summary>
        private List<EffectPicture> gallerys;
        public DesignWorkInfo() { }
        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        public string Link
        {
            get { return link; }
            set { link = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public string DesignerUserId
        {
            get { return designeruserid; }
            set { designeruserid = value; }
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
        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        public List<EffectPicture> Gallerys
        {
            get { return gallerys; }
            set { gallerys = value; }
        }
    }
}
