/*
 * A graph vertex at a position, linked to the sides it lies on, where GetNexts asks each side for
 * the node across from this one. The constructors with no side argument draw an id from the static
 * counter, so ids start at 1 and increase across all instances. The three-argument constructor
 * assigns no id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;

public class Map_Node
{
    public static int index = 0;
    public Vector3 vertex;
    public Map_Side belongto;
    public Map_Node front;
    public int member;
    public int nodeid;
    public bool visited;
    public bool IsT = false;


    public List<Map_Side> belongtos = new List<Map_Side>();
    public void AddBelongtos(Map_Side map_Side)
    {
        if (!belongtos.Contains(map_Side))
        {
            belongtos.Add(map_Side);
        }
    }

    /// <summary>
    /// 得到所有与此节点连接的节点
    /// </summary>
    public Map_Node[] GetNexts()
    {
        Map_Node[] nodes = new Map_Node[belongtos.Count];
        for (int i = 0; i < belongtos.Count; i++)
        {
            nodes[i] = belongtos[i].GetNextNode(this);
        }
        return nodes;
    }

    public Map_Node()
    {
        belongto = new Map_Side();
        NodeId();
    }
    public Map_Node(Vector3 v)
    {
        vertex = v;
        NodeId();
    }
    public Map_Node(Map_Side ms, Vector3 v, int mem)
    {
        vertex = v;
        belongto = ms;
        member = mem;
    }

    void NodeId()
    {
        index += 1;
        nodeid = index;
    }
}
