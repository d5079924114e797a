/*
 * Finds the closed rings of a graph whose vertex Data are Vector2 positions and returns each
 * ring's points together with an id from GUIDUtility.GUID. GetRings clones the graph and uses _DFS
 * to mark a spanning forest, so each remaining edge closes one cycle. For each such edge it
 * removes that edge and runs the depth-limited DFS between its endpoints to collect candidate
 * rings. GetMinArea then keeps, per edge, the smallest-area candidate, and GetClosedRing prunes
 * enclosing rings when fewer than expected were kept. The static fields houseVIndexOfGraph and
 * MaxSide are shared by every call and overwritten by each GetRings call.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using System;

public class GraphHelper
{
    /// <summary>
    /// ids[j] belongs to the ring stored under key j of houseDic; keys run from 0 to the ring count
    /// minus one.
    /// </summary>
    public class RingCallBack
    {
        public string[] ids;
        public Dictionary<int, Vector2[]> houseDic;
        public RingCallBack(string[] ids, Dictionary<int, Vector2[]> houseDic)
        {
            this.ids = ids;
            this.houseDic = houseDic;
        }
    }

    private static Dictionary<int, Vector2[]> houseDic;

    /// <summary>
    /// Rings as lists of vertex indices; DFS reads it through HouseCheck while GetRings is still
    /// filling it, so later searches skip rings already found.
    /// </summary>
    private static List<List<int>> houseVIndexOfGraph;

    /// <summary>
    /// GetAllPath uses whatever value the last GetRings set; while it is still 0 the search stops
    /// before taking any edge unless begin equals end.
    /// </summary>
    private static int MaxSide;

    public static RingCallBack GetRings(Graph graph)
    {
        //拷贝一份
        Graph _graph = (Graph)graph.Clone();
        _graph.InitVisited();
        //将整个矩阵拆成一个一个的联通图
        for (int i = 0; i < _graph.GetNumOfVertex(); i++)
        {
            // _DFS turns each spanning-tree edge to -1 in both directions, so entries still equal
            // to 1 afterwards are the edges that close a cycle.
            if (!_graph.GetVertex(i).visited)
            {
                _DFS(_graph, i);
            }
        }

        //统计两点之间存在几条边,没存在一条记为一个对象
        List<MyVector2<int>> result = new List<MyVector2<int>>();
        // Example: a square with one diagonal has 4 vertices and 5 edges; the tree takes 3, so
        // result holds 2 edges and num is 2, one per triangle.
        for (int i = 0; i < _graph.GetNumOfVertex(); i++)
        {
            for (int j = i; j < _graph.GetNumOfVertex(); j++)
            {
                if (_graph.GetMatrix(i, j) == 1 && i != j)
                {
                    result.Add(new MyVector2<int>(i, j));
                }
            }
        }
        //将矩阵中值为-1的替换为1
        int num = result.Count;
        // Restores the tree edges so each following search can use every edge except the one under
        // test.
        for (int i = 0; i < _graph.GetNumOfVertex(); i++)
        {
            for (int j = 0; j < _graph.GetNumOfVertex(); j++)
            {
                if (_graph.GetMatrix(i, j) == -1)
                {
                    _graph.SetMatrix(i, j, 1);
                }
            }
        }
        //相当于将点与点之间的边剪断,求解最小单元
        houseVIndexOfGraph = new List<List<int>>();
        for (int i = 0; i < num; i++)
        {
            _graph.InitVisited();
            List<List<int>> allPathOfGraph;
            // Only the x-to-y entry is cleared: the search starts at x and stops on reaching y, so
            // y-to-x is never read. Each found path plus this edge forms a ring.
            _graph.SetMatrix(result[i].x, result[i].y, -1);
            // Larger graphs get a shorter limit; e.g. num 10 gives 18, and DFS then explores paths
            // of at most 19 vertices.
            if (num < 5)
            {
                MaxSide = 50;
            }
            else if (num < 20)
            {
                MaxSide = 18;
            }
            else if (num < 40)
            {
                MaxSide = 12;
            }
            else
            {
                MaxSide = 6;
            }
            allPathOfGraph = GetMinWay(_graph, result, i);
            if (allPathOfGraph != null)
            {
                foreach (List<int> item in allPathOfGraph)
                {
                    // List<int>.Contains compares references, so this skips only the same list
                    // object, not another list holding equal indices.
                    if (!houseVIndexOfGraph.Contains(item))
                    {
                        houseVIndexOfGraph.Add(item);
                    }
                }
            }

            // Puts the edge back so each search sees the graph with exactly one cycle edge
            // missing.
            _graph.SetMatrix(result[i].x, result[i].y, 1);
        }

        //找出面积最小的单元
        List<List<int>> houseVIndexOfGraph_temp = new List<List<int>>();
        houseVIndexOfGraph_temp = GetMinArea(graph, num, houseVIndexOfGraph);

        // Fewer kept rings than cycle edges triggers pruning of all candidates by GetClosedRing,
        // and survivors not yet kept are appended.
        if (houseVIndexOfGraph_temp.Count < num)
        {
            GetClosedRing(graph, houseVIndexOfGraph);
            foreach (var item in houseVIndexOfGraph)
            {
                if (!houseVIndexOfGraph_temp.Contains(item))
                {
                    houseVIndexOfGraph_temp.Add(item);
                }

            }
        }

        houseVIndexOfGraph = houseVIndexOfGraph_temp;

        //根据矩阵内容,返回相邻点
        houseDic = new Dictionary<int, Vector2[]>();
        List<string> ids = new List<string>();
        for (int j = 0; j < houseVIndexOfGraph.Count; j++)
        {
            List<Vector2> vecs = new List<Vector2>();
            for (int i = 0; i < houseVIndexOfGraph[j].Count; i++)
            {
                vecs.Add((Vector2)graph.GetVertex(houseVIndexOfGraph[j][i]).Data);

            }
            houseDic.Add(j, vecs.ToArray());
            // GUIDUtility.GUID is read once per ring, so ids[j] pairs with houseDic[j].
            ids.Add(GUIDUtility.GUID);
        }
        return new RingCallBack(ids.ToArray(), houseDic); ;
    }

    /// <summary>
    /// Same steps as GetRings(Graph) except that MaxSide is fixed at 200 whatever the edge count,
    /// allowing much longer rings.
    /// </summary>
    public static RingCallBack GetRings(Graph graph,bool isPaving)
    {
        //拷贝一份
        Graph _graph = (Graph)graph.Clone();
        _graph.InitVisited();
        //将整个矩阵拆成一个一个的联通图
        for (int i = 0; i < _graph.GetNumOfVertex(); i++)
        {
            if (!_graph.GetVertex(i).visited)
            {
                _DFS(_graph, i);
            }
        }

        //统计两点之间存在几条边,没存在一条记为一个对象
        List<MyVector2<int>> result = new List<MyVector2<int>>();
        for (int i = 0; i < _graph.GetNumOfVertex(); i++)
        {
            for (int j = i; j < _graph.GetNumOfVertex(); j++)
            {
                if (_graph.GetMatrix(i, j) == 1 && i != j)
                {
                    result.Add(new MyVector2<int>(i, j));
                }
            }
        }
        //将矩阵中值为-1的替换为1
        int num = result.Count;
        for (int i = 0; i < _graph.GetNumOfVertex(); i++)
        {
            for (int j = 0; j < _graph.GetNumOfVertex(); j++)
            {
                if (_graph.GetMatrix(i, j) == -1)
                {
                    _graph.SetMatrix(i, j, 1);
                }
            }
        }
        //相当于将点与点之间的边剪断,求解最小单元
        houseVIndexOfGraph = new List<List<int>>();
        for (int i = 0; i < num; i++)
        {
            _graph.InitVisited();
            List<List<int>> allPathOfGraph;
            _graph.SetMatrix(result[i].x, result[i].y, -1);
            MaxSide = 200;
            allPathOfGraph = GetMinWay(_graph, result, i);
            if (allPathOfGraph != null)
            {
                foreach (List<int> item in allPathOfGraph)
                {
                    if (!houseVIndexOfGraph.Contains(item))
                    {
                        houseVIndexOfGraph.Add(item);
                    }
                }
            }

            _graph.SetMatrix(result[i].x, result[i].y, 1);
        }

        //找出面积最小的单元
        List<List<int>> houseVIndexOfGraph_temp = new List<List<int>>();
        houseVIndexOfGraph_temp = GetMinArea(graph, num, houseVIndexOfGraph);

        if (houseVIndexOfGraph_temp.Count < num)
        {
            GetClosedRing(graph, houseVIndexOfGraph);
            foreach (var item in houseVIndexOfGraph)
            {
                if (!houseVIndexOfGraph_temp.Contains(item))
                {
                    houseVIndexOfGraph_temp.Add(item);
                }

            }
        }

        houseVIndexOfGraph = houseVIndexOfGraph_temp;

        //根据矩阵内容,返回相邻点
        houseDic = new Dictionary<int, Vector2[]>();
        List<string> ids = new List<string>();
        for (int j = 0; j < houseVIndexOfGraph.Count; j++)
        {
            List<Vector2> vecs = new List<Vector2>();
            for (int i = 0; i < houseVIndexOfGraph[j].Count; i++)
            {
                vecs.Add((Vector2)graph.GetVertex(houseVIndexOfGraph[j][i]).Data);

            }
            houseDic.Add(j, vecs.ToArray());
            ids.Add(GUIDUtility.GUID);
        }
        return new RingCallBack(ids.ToArray(), houseDic); ;
    }

    /// <summary>
    /// True when every element of small appears in big; an empty small gives true, and order or
    /// duplicates are not checked.
    /// </summary>
    private static bool PathsCheck(List<int> big, List<int> small)
    {
        foreach (var item in small)
        {
            if (!big.Contains(item))
            {
                return false;
            }
        }
        return true;
    }

    //检查里边不要包含内环
    private static bool HouseCheck(List<int> houseTest)
    {
        // True only when every vertex of houseTest is in a stored ring and houseTest has as many
        // entries as that ring. Example: stored [0,1,2,3] matches [3,2,1,0], but [0,1,2] reaches
        // count 3, not 4, and is kept.
        for (int i = 0; i < houseVIndexOfGraph.Count; i++)
        {
            List<int> houseable = houseVIndexOfGraph[i];
            int count = 0;
            for (int j = 0; j < houseTest.Count; j++)
            {

                if (houseable.Contains(houseTest[j]))
                {
                    count++;
                }

                else
                {
                    count = 0;
                    break;
                }

            }
            if (count == houseable.Count)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Visited flags stay set after the walk, which is why GetRings calls InitVisited before each
    /// path search.
    /// </summary>
    private static void _DFS(Graph graph, int position)
    {
        graph.GetVertex(position).visited = true;
        for (int i = 0; i < graph.GetNumOfVertex(); i++)
        {
            if (graph.GetMatrix(position, i) == 1)
            {
                if (!graph.GetVertex(i).visited)
                {
                    // Both directions are marked so the child does not walk back along this edge
                    // and later loops can tell tree edges from cycle edges.
                    graph.SetMatrix(position, i, -1);
                    graph.SetMatrix(i, position, -1);
                    _DFS(graph, i);
                }
            }
        }
    }

    /// <summary>
    /// Groups paths by float area, sorts the distinct areas ascending and appends the smallest
    /// paths not yet present until num have been added; equal areas share one dictionary entry in
    /// input order.
    /// </summary>
    private static void Supplement(Graph graph, List<List<int>> allPaths, int num, List<List<int>> houseVIndexOfGraph)
    {
        float area;
        List<float> areas = new List<float>();
        Dictionary<float, List<List<int>>> dic = new Dictionary<float, List<List<int>>>();
        for (int i = 0; i < allPaths.Count; i++)
        {
            area = Area(graph, allPaths[i]);
            if (!areas.Contains(area))
            {
                areas.Add(area);
                List<List<int>> temp = new List<List<int>>();
                temp.Add(allPaths[i]);
                dic.Add(area, temp);
            }
            else
            {
                dic[area].Add(allPaths[i]);
            }

        }
        areas.Sort();
        foreach (float item in areas)
        {
            foreach (var items in dic[item])
            {
                if (!houseVIndexOfGraph.Contains(items))
                {
                    houseVIndexOfGraph.Add(items);
                    num--;
                    if (num == 0)
                    {
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each edge i&lt;j of the original graph, collects rings in which i and j sit next to each
    /// other and keeps the one with the smallest Area, returning as soon as resultNum rings are
    /// collected.
    /// </summary>
    public static List<List<int>> GetMinArea(Graph graph, int resultNum, List<List<int>> allPaths)
    {
        List<List<int>> results = new List<List<int>>();
        List<List<int>> temp = new List<List<int>>();
        float minArea, area;
        int num = graph.GetNumOfVertex();
        for (int i = 0; i < num; i++)
        {
            for (int j = i + 1; j < num; j++)
            {
                if (graph.GetMatrix(i, j) == 1)
                {
                    temp.Clear();
                    for (int k = 0; k < allPaths.Count; k++)
                    {
                        if (allPaths[k].Count < 3)
                        {
                            break;
                        }
                        if (allPaths[k].Contains(i) && allPaths[k].Contains(j))
                        {
                            int indexI = allPaths[k].FindIndex(x => x == i);
                            int indexJ = allPaths[k].FindIndex(x => x == j);
                            // Example: in ring [4,7,2,9], edge (4,9) has index gap 3, which equals
                            // Count-1, so the closing pair counts as adjacent.
                            if (Mathf.Abs(indexI - indexJ) == 1 || Mathf.Abs(indexI - indexJ) == allPaths[k].Count - 1)
                            {
                                temp.Add(allPaths[k]);
                            }

                        }

                    }
                    if (temp.Count > 0)
                    {
                        minArea = Area(graph, temp[0]);
                        List<int> Path = temp[0];
                        for (int z = 0; z < temp.Count; z++)
                        {
                            area = Area(graph, temp[z]);
                            if (area < minArea)
                            {
                                minArea = area;
                                Path = temp[z];
                            }
                        }

                        // A ring chosen for several edges is the same list object each time, so it
                        // is added once; rings of fewer than three vertices are never kept.
                        if (!results.Contains(Path) && Path.Count > 2)
                        {
                            results.Add(Path);

                            if (results.Count == resultNum)
                                return results;
                        }

                    }
                }
            }
        }
        return results;
    }

    /// <summary>
    /// DFS starts at result[index].x with step 1, so that endpoint is the first path entry; null
    /// rather than an empty list means nothing was found.
    /// </summary>
    public static List<List<int>> GetMinWay(Graph graph, List<MyVector2<int>> result, int index)
    {
        int[] path = new int[graph.GetNumOfVertex()];
        List<List<int>> paths = new List<List<int>>();
        DFS(graph, result[index].x, result[index].y, path, paths, 1);
        if (paths.Count > 0)
        {
            return paths;
        }
        return null;
    }

    /// <summary>
    /// For each ordered pair of rings A and B, tests A's points against polygon B and, when A lies
    /// inside, removes B in place, so rings that enclose another ring are discarded.
    /// </summary>
    private static void GetClosedRing(Graph graph, List<List<int>> allPath)
    {
        int num = allPath.Count;
        List<Vector2> pointsA = new List<Vector2>();
        List<Vector2> pointsB = new List<Vector2>();
        int inside = 0;
        for (int i = 0; i < num; i++)
        {
            pointsA = GraphPoints(graph, allPath[i]);
            for (int j = 0; j < num; j++)
            {
                if (i != j)
                {
                    pointsB = GraphPoints(graph, allPath[j]);
                    int inner = 0;
                    inside = 0;
                    int pointLength = pointsA.Count;
                    for (int k = 0; k < pointLength; k++)
                    {
                        // inner counts points found inside B and the loop stops at the first point
                        // that is not.
                        if (MyMathf.PointInPolygon(pointsA[k], pointsB, ref inside))
                        {
                            inner++;
                        }

                        else
                        {
                            break;
                        }

                    }

                    // When the counter filled by PointInPolygon equals A's point count, the
                    // average of A's vertices must also fall inside B before B is removed.
                    if (inside == pointLength)
                    {
                        float x = 0;
                        float y = 0;
                        foreach (var item in pointsA)
                        {
                            x += item.x;
                            y += item.y;
                        }
                        if (MyMathf.PointInPolygon(new Vector2(x / pointLength, y / pointLength), pointsB, ref inside))
                        {
                            // After RemoveAt, j-- makes the next pass test the ring shifted into
                            // slot j, and i-- keeps i on ring A when the removed index was below
                            // it.
                            allPath.RemoveAt(j);
                            num--;
                            j--;
                            if (j < i)
                            {
                                i--;
                            }
                        }
                    }

                    else if (inner == pointLength)
                    {
                        allPath.RemoveAt(j);
                        num--;
                        j--;
                        if (j < i)
                        {
                            i--;
                        }
                    }

                }
            }
        }
    }

    private static List<Vector2> GraphPoints(Graph graph, List<int> path)
    {
        List<Vector2> results = new List<Vector2>();
        foreach (int item in path)
        {
            results.Add((Vector2)graph.GetVertex(item).Data);

        }
        return results;
    }
    /// <summary>
    /// The caller must clear visited flags first; depth is bounded by MaxSide from the latest
    /// GetRings call.
    /// </summary>
    public static List<List<int>> GetAllPath(Graph graph, int begin, int end)
    {
        int[] path = new int[graph.GetNumOfVertex()];
        List<List<int>> paths = new List<List<int>>();
        DFS(graph, begin, end, path, paths, 1);
        if (paths.Count > 0)
        {
            return paths;
        }
        return null;
    }

    private static void DFS(Graph graph, int begin, int end, int[] path, List<List<int>> paths, int step)
    {
        // A vertex already on the current path ends this branch, so every recorded path is simple.
        if (graph.GetVertex(begin).visited == true)
        {
            return;
        }

        path[step - 1] = begin;
        // Reaching end records path[0..step-1] without marking end visited, so other branches can
        // still finish there.
        if (begin == end)
        {
            List<int> temp = new List<int>();
            for (int i = 0; i < step; i++)
            {
                temp.Add(path[i]);
            }

            // Paths whose vertices match an already stored ring are dropped.
            if (!HouseCheck(temp))
            {
                paths.Add(temp);
            }
        }

        else
        {
            graph.GetVertex(begin).visited = true;

            for (int i = 0; i < graph.GetNumOfVertex(); i++)
            {
                if (graph.GetMatrix(begin, i) == 1)
                {
                    if (!graph.GetVertex(i).visited)
                    {
                        // The break leaves the whole neighbour loop, since step is the same for
                        // every neighbour.
                        if (step > MaxSide)
                        {
                            break;
                        }

                        DFS(graph, i, end, path, paths, step + 1);
                    }
                }
            }
            // Clearing the flag on the way back lets this vertex appear on other paths from the
            // same start.
            graph.GetVertex(begin).visited = false;
        }
    }

    /// <summary>
    /// GetMinArea and Supplement only compare these values, computed over the vertices in path
    /// order.
    /// </summary>
    private static float Area(Graph graph, List<int> list)
    {
        List<Vector2> temp = new List<Vector2>();
        for (int i = 0; i < list.Count; i++)
        {
            temp.Add((Vector2)graph.GetVertex(list[i]).Data);
        }
        return MyMathf.Ploygon_Area(temp.ToArray());
    }
}
