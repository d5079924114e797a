/*
 * Stores an undirected weighted graph as an adjacency matrix indexed in step with a vertex array.
 * A nonzero cell holds an edge weight, and zero means no edge. Vertices are matched by Id and fill
 * slots 0 to size-1, and both arrays double together through Expand. Deleting a vertex shifts
 * every later vertex, row and column down by one, so indices held elsewhere go stale. The
 * traversals return nothing: they set visited on the stored Vertex objects, so InitVisited must
 * run before each one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class Graph : System.ICloneable
{
    Vertex[] vertexs; //记录顶点
    /// <summary>
    /// AddEdge and DeleteEdge write both cells, so the matrix stays symmetric; its dimensions
    /// always equal vertexs.Length.
    /// </summary>
    int[,] matrix;//记录图
    /// <summary>
    /// Counts each undirected edge once, not once per matrix cell.
    /// </summary>
    int numOfEdges;//记录边的条数
    int size;//节点个数

    public Graph()
    {
        vertexs = new Vertex[10];
        numOfEdges = 0;
        matrix = new int[10, 10];
        size = 0;
    }

    //数组扩容
    private void Expand()
    {
        // Capacity doubles, from 10 to 20 to 40. Only the size by size block in use is copied, so
        // every new cell starts at 0, which means no edge.
        Vertex[] tempVertexArray = new Vertex[vertexs.Length * 2];
        int[,] tempMatrix = new int[tempVertexArray.Length, tempVertexArray.Length];

        for (int i = 0; i < size; i++)
        {
            tempVertexArray[i] = vertexs[i];

            for (int j = 0; j < size; j++)
            {
                tempMatrix[i, j] = matrix[i, j];
            }
        }

        vertexs = tempVertexArray;
        matrix = tempMatrix;
    }

    //获取图中的顶点数
    public int GetNumOfVertex()
    {
        return size;
    }

    //获得图中的边的条数
    public int GetNumOfEdge()
    {
        return numOfEdges;
    }

    //获得权值
    public int GetMatrix(int i, int j)//必须是顶点的下标
    {
        if (i < 0 || i > size || j < 0 || j > size)
        {
            return -1;

        }
        return matrix[i, j];
    }

    //修改权值
    public void SetMatrix(int i, int j, int w)
    {
        if (i < 0 || i > size || j < 0 || j > size)
        {
            return;
        }
        matrix[i, j] = w;
    }

    //重置权值
    public void ResetMatrix()
    {
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                matrix[i, j] = 0;
            }
        }
        numOfEdges = 0;
    }

    //通过索引获取顶点
    public Vertex GetVertex(int index)
    {
        if (index < 0 || index > size)
        {
            Debug.LogError("超出索引");
            return null;
        }
        return vertexs[index];
    }

    //返回顶点对应的下标索引
    public int GetVertexIndex(Vertex v)
    {
        // Matches by Id, not by reference, so a different Vertex object with the same Id finds the
        // stored slot.
        for (int i = 0; i < size; i++)
        {
            if (vertexs[i].Id == v.Id)
            {
                return i;
            }
        }
        return -1;
    }

    //添加顶点
    public bool AddVertex(Vertex v)
    {
        // Growth happens before the duplicate check, so a rejected duplicate can still trigger
        // Expand.
        if (size == vertexs.Length)//扩容
        {
            Expand();
        }
        if (!ContainVertex(v))//如果不包含这个点
        {
            vertexs[size++] = v;
            return true;
        }
        return false;
    }

    //删除顶点
    public int DeleteVertex(int index)
    {
        if (index < 0 || index >= size)
        {
            Debug.LogError("超出索引");
            return 0;
        }
        // Each edge of the vertex shows once in its row, so counting that row's nonzero cells
        // gives how many edges go with it.
        for (int x = 0; x < size; x++)
        {
            if (matrix[index, x] != 0)
            {
                numOfEdges--;
            }
        }
        //处理矩阵
        //删除点对应referMatrix数组中的当行和这一列
        for (int c = 0; c < size; c++)
        {
            for (int d = 0; d < size; d++)
            {
                // Cells past the deleted row or column move up or left by one: for size 3 and
                // index 1, (2,2) goes to (1,1), (2,0) to (1,0) and (0,2) to (0,1). The ascending
                // order matters, because each destination has a smaller index than its source and
                // was already read, so no value is overwritten before it moves.
                if (c > index && d > index)
                {
                    matrix[c - 1, d - 1] = matrix[c, d];
                }
                else if (c > index)
                {
                    matrix[c - 1, d] = matrix[c, d];
                }
                else if (d > index)
                {
                    matrix[c, d - 1] = matrix[c, d];
                }
            }
        }
        //将删除的行和列置0
        for (int n = 0; n < size; n++) //先置0列
        {
            // After the shift, the old last row and column still hold copies of moved cells, so
            // they are cleared back to no edge.
            matrix[n, size - 1] = matrix[size - 1, n] = 0;
        }
        //处理顶点数组
        for (int c = index; c < size - 1; c++)
        {
            vertexs[c] = vertexs[c + 1];
        }
        vertexs[size - 1] = null;
        size--;
        return 1;
    }

    //合并顶点
    public void CombineVertex(int p, int q)//顶点p合并到顶点q中
    {
        // Each edge of p is copied to q in both directions, overwriting any weight q already had
        // to that neighbour, and is then cleared from p. Because p's row is all zero when
        // DeleteVertex runs, numOfEdges is left unchanged. If p is below q, q's index drops by one
        // afterwards.
        for (int x = 0; x < size; x++)
        {
            if (matrix[p, x] != 0)
            {
                matrix[x, q] = matrix[p, x];
                matrix[q, x] = matrix[p, x];

                matrix[x, p] = 0;
                matrix[p, x] = 0;
            }
        }
        DeleteVertex(p);
    }
    //判断顶点是否存在
    private bool ContainVertex(Vertex v)
    {
        for (int i = 0; i < size; i++)
        {
            if (vertexs[i].Id == v.Id)
            {
                return true;
            }
        }
        return false;
    }
    //增
    public int AddEdge(Vertex v1, Vertex v2, int w)
    {
        // IsEdge returns false for an unknown vertex, so unknown vertices are rejected before the
        // matrix is indexed.
        if (!ContainVertex(v1) || !ContainVertex(v2) || IsEdge(v1, v2))   //重复添加
        {
            return 0;
        }

        // Both cells are written, which keeps the symmetry that DeleteVertex's single-row count
        // relies on.
        matrix[GetVertexIndex(v1), GetVertexIndex(v2)] = w;
        matrix[GetVertexIndex(v2), GetVertexIndex(v1)] = w;

        numOfEdges++;
        return 1;
    }

    //删
    public int DeleteEdge(Vertex v1, Vertex v2)
    {
        if (!ContainVertex(v1) || !ContainVertex(v2))
        {
            UnityEngine.Debug.LogError("图中不存在对应顶点");
            return 0;
        }
        // Returns 0 both for an unknown vertex and for a missing edge; only the first case logs an
        // error.
        if (matrix[GetVertexIndex(v1), GetVertexIndex(v2)] != 0)
        {
            matrix[GetVertexIndex(v1), GetVertexIndex(v2)] = 0;
            matrix[GetVertexIndex(v2), GetVertexIndex(v1)] = 0;
            numOfEdges--;
            return 1;
        }
        return 0;//不存在边
    }

    //是否存在边
    public bool IsEdge(Vertex v1, Vertex v2)
    {
        if (!ContainVertex(v1) || !ContainVertex(v2))
        {
            UnityEngine.Debug.LogError("图中不存在对应顶点");
            return false;
        }
        if (matrix[GetVertexIndex(v1), GetVertexIndex(v2)] != 0)
        {
            return true;
        }
        return false;
    }

    /************************************遍历*******************************************/
    //BFS 广度优先遍历
    public void BFS(int position)
    {
        // Marks every vertex reachable from position. A vertex is marked when it is enqueued, so
        // it enters the queue only once.
        Queue<int> temp = new Queue<int>();//求相邻点的时候有层次感

        int i = position;
        vertexs[i].visited = true;
        temp.Enqueue(position);

        while (temp.Count != 0)
        {

            i = temp.Dequeue();//获得节点对应的顶点

            //获取这个点的相邻点
            for (int j = 0; j < size; j++)
            {
                if (matrix[i, j] != 0 && !vertexs[j].visited)
                {
                    vertexs[j].visited = true;
                    temp.Enqueue(j);
                }

            }
        }
    }

    //DFS 递归深度优先遍历
    public void _DFS(int position)
    {
        vertexs[position].visited = true;
        for (int i = 0; i < size; i++)
        {
            if (matrix[position, i] != 0 && !vertexs[i].visited)
            {
                _DFS(i);
            }
        }
    }

    //DFS 不使用递归
    public void DFS(int position)
    {
        Stack<int> temp = new Stack<int>();//用来存储栈的
        vertexs[position].visited = true;//先访问第一个点
        temp.Push(position);//存储到栈中
        while (temp.Count != 0) //如果temp栈不为空
        {
            int nextIndex = -1;//用来寻找当前节点的相邻节点的

            int top = temp.Peek();//获得栈中最上面的节点
            // The loop keeps the last match, so the highest-index unvisited neighbour is taken
            // first, the reverse of _DFS. Starting from 0 with neighbours 1 and 2, 2 is pushed
            // first. Both methods mark the same reachable set.
            for (int j = 0; j < size; j++) //遍历寻找当前节点相邻的点
            {
                if (matrix[top, j] != 0 && !vertexs[j].visited)
                {
                    nextIndex = j;
                }
            }
            if (nextIndex == -1)//如果没有相邻的点了，因为一开始访问了第一个节点，所以永远也取不到第一个节点对应的————下标
            {
                temp.Pop();//弹出当前节点
            }
            else //找到了相邻的节点
            {
                vertexs[nextIndex].visited = true;//将相邻节点置为已经访问状态
                temp.Push(nextIndex);//将相邻节点存储到栈中
            }
        }
    }

    //对顶点设置未访问状态
    public void InitVisited()
    {
        for (int i = 0; i < size; i++)
        {
            vertexs[i].visited = false;
        }
    }

    //实现Icloneable接口
    public System.Object Clone()//这样 的复制只是伪复制，只是浅层复制，对象地址是一样的
    {
        // Both arrays are sized to this graph's capacity, and the whole matrix is copied, unused
        // cells included.
        Graph graph = new Graph();
        graph.numOfEdges = numOfEdges;
        graph.size = size;
        graph.vertexs = new Vertex[vertexs.Length];
        graph.matrix = new int[vertexs.Length, vertexs.Length];

        vertexs.CopyTo(graph.vertexs, 0);

        for (int i = 0; i < vertexs.Length; i++)
        {
            for (int j = 0; j < vertexs.Length; j++)
            {
                graph.matrix[i, j] = matrix[i, j];
            }
        }
        return graph;
    }

}
