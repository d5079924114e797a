/*
 * Groups a list of LowPoly entries under one id; the list stays null until assigned.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    //低模地面和包围盒
    public class LowPolyPlan
    {
        private string id;
        public string Id { get { return id; } set { id = value; } }

        private List<LowPoly> lowpolys;
        public List<LowPoly> LowPolys { get { return lowpolys; } set { lowpolys = value; } }
    }
}
