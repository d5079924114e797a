/*
 * Holds the signed-in user's profile and account state as plain get/set properties with no checks.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class User
    { 
         #region 定义字段
        private string name;
            
        private string phone;
            
        private string avatar;
            
        private string rolename;
            
        /// <summary>
        /// Used elsewhere as a status code: submitting a company certificate sets it to 2, and
        /// statuses 2 and 4 make the authentication forms lock and refill.
        /// </summary>
        private int certstatus;
            
        /// <summary>
        /// Compared with role Ids to preselect the certification toggle on the authentication page.
        /// </summary>
        private int certtype;
            
        /// <summary>
        /// Read as seconds by AccountValidPeriodView, which subtracts the real time elapsed since
        /// its start.
        /// </summary>
        private int validperiod;
            
        private int accounttype;
            
        private List<FeaturePermission> features;
        #endregion
        #region 定义属性
        public string Name
            {
            get { return name; }
            set { name = value; }
        }
            public string Phone
            {
            get { return phone; }
            set { phone = value; }
        }
            public string Avatar
            {
            get { return avatar; }
            set { avatar = value; }
        }
            public string RoleName
            {
            get { return rolename; }
            set { rolename = value; }
        }
            public int CertStatus
            {
            get { return certstatus; }
            set { certstatus = value; }
        }
            public int CertType
            {
            get { return certtype; }
            set { certtype = value; }
        }
            public int ValidPeriod
            {
            get { return validperiod; }
            set { validperiod = value; }
        }
            public int AccountType
            {
            get { return accounttype; }
            set { accounttype = value; }
        }
        #endregion
        }
}
