using System;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// Two edges are equal when their ids match; the endpoints are not compared.
/// </summary>
public class Edge : IEquatable<Edge>
{
    public string id;
    public Vertex start, end;
    public Edge(string id, Vertex start, Vertex end)
    {
        this.id = id;
        this.start = start;
        this.end = end;
    }

    public bool Equals(Edge other)
    {
        if (other == null)
            return false;
        return this.id == other.id;
    }

    /// <summary>
    /// Hashing uses the id, as Equals does, so two separate edges with the same
    /// id are equal and hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return id == null ? 0 : id.GetHashCode();
    }

    public override string ToString()
    {
        return start.ToString() + " --> " + end.ToString();
    }
}
