using System;
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
    public class Vertex : IEquatable<Vertex>
    {
        internal bool visited;
        private string id;
        private IVector2 data;

        public Vertex() { }
        public Vertex(string id, IVector2 data)
        {
            this.id = id;
            this.data = data;
        }

        public Vertex(IVector2 data)
        {
            this.data = data;
        }

        /// <summary>
        /// Vertices are equal by id only, so two vertices with the same position but different ids
        /// are not equal.
        /// </summary>
        public bool Equals(Vertex other)
        {
            if (other == null) return false;
            return this.id == other.id;
        }
        /// <summary>
        /// The hash is based on the id, matching Equals, so hashed collections treat
        /// copies with the same id as equal.
        /// </summary>
        public override int GetHashCode()
        {
            return id == null ? 0 : id.GetHashCode();
        }

        public override string ToString()
        {
            // This throws when data is null, as with the parameterless constructor.
            return id + "," + data.ToString();
        }

        public string Id { get { return id; } set { id = value; } }

        public IVector2 Data { get { return data; } set { data = value; } }
    }
}
