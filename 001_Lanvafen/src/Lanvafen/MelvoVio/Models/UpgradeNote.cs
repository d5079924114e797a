/*
 * Holds an upgrade notice: release notes, an address, a version string, force and beta flags, and
 * a details link, each behind a plain property.
 */
namespace Lanvafen.MelvoVio.Models
{ 
    public class UpgradeNote
    { 
         #region 定义字段
        private string releasenotes;
            
        private string address;
            
        private string version;
            
        /// <summary>
        /// Both flags are false unless set, and the version stays a string with no parsing or
        /// comparison here.
        /// </summary>
        private bool force;
            
        private bool betaversion;
            
        private string detailslink;
        #endregion
        #region 定义属性
        public string ReleaseNotes
            {
            get { return releasenotes; }
            set { releasenotes = value; }
        }
            public string Address
            {
            get { return address; }
            set { address = value; }
        }
            public string Version
            {
            get { return version; }
            set { version = value; }
        }
            public bool Force
            {
            get { return force; }
            set { force = value; }
        }
            public bool BetaVersion
            {
            get { return betaversion; }
            set { betaversion = value; }
        }
            public string DetailsLink
            {
            get { return detailslink; }
            set { detailslink = value; }
        }
        #endregion
    }
}
