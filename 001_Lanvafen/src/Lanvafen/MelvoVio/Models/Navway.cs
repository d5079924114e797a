/*
 * Holds a named path as a List of NavNode entries. The list keeps whatever order the caller gives,
 * and both fields start null until set.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Lanvafen.MelvoVio.Models
{
    public class Navway
    {
        private string name;

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }
        private List<NavNode> nodes;

        public List<NavNode> Nodes
        {
            get
            {
                return this.nodes;
            }

            set
            {
                this.nodes = value;
            }
        }
    }
}
