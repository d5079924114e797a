/*
 * Holds the descriptive record of a plan: ids, names, estate and house layout references, area,
 * cost, picture links, times and a tag. Properties store and return their fields unchanged, so
 * defaults are zero, false or null. Modified is internal, which keeps it out of reach of code in
 * other assemblies.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class HousePlanInfo
    {
        private string id;
        public string Id { get { return id; } set { id = value; } }

        private bool modified;
        internal bool Modified { get { return modified; } set { modified = value; } }

        private int accesslevel;
        public int AccessLevel { get { return accesslevel; } set { accesslevel = value; } }

        /// <summary>
        /// Topped is an int, not a bool, so any number can be stored, and nothing here limits it.
        /// </summary>
        private int topped;
        public int Topped { get { return topped; } set { topped = value; } }

        private bool removed;
        public bool Removed { get { return removed; } set { removed = value; } }

        private string thumb;
        public string Thumb { get { return thumb; } set { thumb = value; } }

        private int cityid;
        public int CityId { get { return cityid; } set { cityid = value; } }

        private string name;
        public string Name { get { return name; } set { name = value; } }

        private int estateid;
        public int EstateId { get { return estateid; } set { estateid = value; } }

        private string estatename;
        public string EstateName { get { return estatename; } set { estatename = value; } }

        /// <summary>
        /// Only the numeric HouseLayoutId and the HouseLayoutName and HouseLayout strings are kept
        /// here, not a HouseLayout object, so nothing in this class links to that type itself.
        /// </summary>
        private int houselayoutid;
        public int HouseLayoutId { get { return houselayoutid; } set { houselayoutid = value; } }
        private string houselayoutname;
        public string HouseLayoutName { get { return houselayoutname; } set { houselayoutname = value; } }
        private string houselayout;
        public string HouseLayout { get { return houselayout; } set { houselayout = value; } }

        private float innerarea;
        public float InnerArea { get { return innerarea; } set { innerarea = value; } }

        private int styleid;
        public int StyleId { get { return styleid; } set { styleid = value; } }

        private string picture;
        public string Picture { get { return picture; } set { picture = value; } }

        private float scale;
        public float Scale { get { return scale; } set { scale = value; } }

        private string unitplan;
        public string UnitPlan { get { return unitplan; } set { unitplan = value; } }

        /// <summary>
        /// Cost is a whole-number int, so fractional amounts cannot be kept here.
        /// </summary>
        private int cost;
        public int Cost { get { return cost; } set { cost = value; } }

        private string description;
        public string Description { get { return description; } set { description = value; } }

        /// <summary>
        /// Both times are plain strings, so no date format, time zone or ordering between them is
        /// checked.
        /// </summary>
        private string modifytime;
        public string ModifyTime { get { return modifytime; } set { modifytime = value; } }

        private string createtime;
        public string CreateTime { get { return createtime; } set { createtime = value; } }

        private string link;
        public string Link { get { return link; } set { link = value; } }

        private string tag;
        public string Tag { get { return tag; } set { tag = value; } }
    }
}
