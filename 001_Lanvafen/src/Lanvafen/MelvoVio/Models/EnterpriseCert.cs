/*
 * Holds one set of company details as plain string and int properties, each a direct read-write
 * wrapper over a private field with nothing checked on the way in or out.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class EnterpriseCert
    {
        private string companyname;
        public string CompanyName { get { return companyname; } set{ companyname = value;} }

        private string contact;
        public string Contact { get { return contact; } set { contact = value; } }

        private string contactphone;
        public string ContactPhone { get { return contactphone; } set { contactphone = value; } }

        /// <summary>
        /// Established and CompanySize are ints that default to zero, so a zero cannot be told
        /// apart from a value that was never set.
        /// </summary>
        private int established;
        public int Established { get { return established; } set { established = value; } }

        private int companysize;
        public int CompanySize { get { return companysize; } set { companysize = value; } }

        private string servedareas;
        public string ServedAreas { get { return servedareas; } set { servedareas = value; } }

        private string introduction;
        public string Introduction { get { return introduction; } set { introduction = value; } }

        private string businesslicense;
        public string BusinessLicense { get { return businesslicense; } set { businesslicense = value; } }
    }
}
