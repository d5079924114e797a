/*
 * Minimal generic graph that holds vertices as Node wrappers in a list pre-sized by capacity. It
 * stores no edges.
 */
using System.Collections.Generic;

/// <summary>
/// 以T为顶点数据的图(HouseType中合并后的墙节点)；与平面图的Graph是两个类型
/// </summary>
public class Graph<T>
{
    public class Node
    {
        public T data;

        public Node(T data)
        {
            this.data = data;
        }
    }

    public List<Node> items;

    public Graph(int capacity)
    {
        items = new List<Node>(capacity);
    }

    public void AddVertex(T data)
    {
        items.Add(new Node(data));
    }
}
