/*
 * Wraps a single integer id in its own object; the id reads 0 until set.
 */
using System;

namespace Lanvafen.MelvoVio.Models
{
    public class RecordId
    {
        private Int32 id;

        public Int32 Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }
    }
}
