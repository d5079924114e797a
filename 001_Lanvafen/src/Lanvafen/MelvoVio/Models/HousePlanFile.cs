/*
 * Bundles a designer id, a password string, one HousePlanInfo and one HousePlan into a single
 * object; each reference starts null and is stored exactly as assigned.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class HousePlanFile
    {
        private string designerid;
        public string DesignerId { get { return designerid; } set {designerid = value;}}

        private string password;
        public string Password { get { return password; } set { password = value; } }

        private HousePlanInfo info;
        public HousePlanInfo Info { get { return info; } set { info = value; } }

        private HousePlan plan;
        public HousePlan Plan { get { return plan; } set { plan = value; } }
    }
}
