/*
 * Describes one gallery of EffectPicture records under a plan id, name, layout and style, all
 * strings. The picture list starts null and is never created here, so readers must check it before
 * iterating.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class Gallery
    {
        private string planid;
        public string PlanId { get { return planid; } set { planid = value; } }

        private string name;
        public string Name { get { return name; } set { name = value; } }

        private string layout;
        public string Layout { get { return layout; } set { layout = value; } }

        private string style;
        public string Style { get { return style; } set { style = value; } }

        private List<EffectPicture> pictures;
        public List<EffectPicture> Pictures { get { return pictures; } set { pictures = value; } }

    }
}
