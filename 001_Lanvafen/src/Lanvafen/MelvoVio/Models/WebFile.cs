/*
 * Holds two plain records: a named file with its data as a string, and a file address that pairs
 * an integer id with a link.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class WebFile
    {
        private string filename;
        public string FileName
        {
            get { return filename; }
            set { filename = value; }
        }

        private string data;
        public string Data
        {
            get { return data; }
            set { data = value; }
        }
    }

    public class WebFileAddress
    {
        private int id;
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        private string link;
        public string Link
        {
            get { return link; }
            set { link = value; }
        }
    }
}
