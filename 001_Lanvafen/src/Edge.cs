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
    /// Hashing uses object identity while Equals uses the id, so two separate edges with the same
    /// id are equal but usually hash differently.
    /// </summary>
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override string ToString()
    {
        return start.ToString() + " --> " + end.ToString();
    }
}
