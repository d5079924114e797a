/*
 * Triangulates polygon outlines by growing a front of edges and returns vertex indices, three per
 * triangle. One lazily created instance keeps its lists between calls, and InitData clears them at
 * the start of each run. A run checks the polygons, loads their vertices and closed edges, and
 * picks a starting edge. It then pops front edges, lets FindDT choose the visible vertex that sees
 * the edge under the widest angle, records the triangle and pushes its new sides. The returned
 * list is the instance's own triangleIndex, so the next call clears and refills it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// デローニー分割
/// </summary>
public class Delaunay
{
    /// <summary>
    /// All polygon vertices in input order; the returned indices are positions in this list.
    /// </summary>
    public List<Vector2> vertexV;
    public List<Triangle> triangleV;

    private List<Polygon> polygonV;
    /// <summary>
    /// Polygon edges plus every side pushed during the run; a segment crossing any of them blocks
    /// visibility.
    /// </summary>
    private List<Line2D> edgeV;
    /// <summary>
    /// Vertex count of the first polygon, which limits how many edges GetInitOutEdge tries.
    /// </summary>
    private int outEdgeVecNmu;
    /// <summary>
    /// Stack of directed front edges still waiting for a triangle; the loop ends when it is empty.
    /// </summary>
    private List<Line2D> lineV;
    private List<int> triangleIndex;

    private static Delaunay instance;

    private Delaunay()
    {
        this.vertexV = new List<Vector2>();
        this.triangleV = new List<Triangle>();
        this.edgeV = new List<Line2D>();
        this.lineV = new List<Line2D>();
        this.triangleIndex = new List<int>();
    }

    /// <summary>
    /// Created on first access and then shared, so every caller works on the same lists.
    /// </summary>
    public static Delaunay Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Delaunay();
            }
            return instance;
        }

    }

    /// <summary>
    /// Triangulates one polygon. Edges are popped last in, first out. An edge with no visible
    /// vertex gets DelaunayHelper.initVec from FindDT and is dropped. A triangle already in
    /// triangleV, as judged by Triangle's equality, is skipped without pushing its sides.
    /// </summary>
    public List<int> CreateDelaunary(Polygon poly)
    {
        polygonV = new List<Polygon>() { poly };

        this.Check();

        this.InitData(this.polygonV);

        Line2D tVar = this.GetInitOutEdge();
        this.lineV.Add(tVar);

        do
        {
            Line2D tline = this.lineV[this.lineV.Count - 1];
            this.lineV.RemoveAt(this.lineV.Count - 1);

            Vector2 tvec = this.FindDT(tline);
            if (tvec == DelaunayHelper.initVec)
            {
                continue;
            }

            Line2D line1 = new Line2D(tline.A, tvec);
            Line2D line2 = new Line2D(tvec, tline.B);
            Triangle triangle = new Triangle(tline.A, tline.B, tvec);

            if (this.triangleV.Contains(triangle))
            {
                continue;
            }

            this.triangleV.Add(triangle);

            int lineIndex;
            // A side already in edgeV is not pushed. A side found in lineV is removed from it.
            // Otherwise the side is pushed and also added to edgeV, so later visibility tests
            // treat it as an obstacle.
            if (this.IndexOfVector(line1, this.edgeV) < 0)
            {
                lineIndex = this.IndexOfVector(line1, this.lineV);
                if (lineIndex > -1)// 存在
                {
                    this.lineV.RemoveAt(lineIndex);
                }
                else// 存在しない
                {
                    this.lineV.Add(line1);
                    this.edgeV.Add(line1);
                }
            }

            if (this.IndexOfVector(line2, this.edgeV) < 0)
            {
                lineIndex = this.IndexOfVector(line2, this.lineV);
                if (lineIndex > -1)// 存在
                {
                    this.lineV.RemoveAt(lineIndex);
                }
                else// 存在しない
                {
                    this.lineV.Add(line2);
                    this.edgeV.Add(line2);
                }
            }

        } while (this.lineV.Count > 0);


        this.triangleIndex.Clear();
        foreach (Triangle triangle in this.triangleV)
        {
            this.triangleIndex.AddRange(triangle.GetVertexIndex(this.vertexV));
        }

        return this.triangleIndex;
    }

    /// <summary>
    /// Same triangulation over several polygons. If midvert differs from GlobalValue.initVec3, it
    /// is the point used to orient the result.
    /// </summary>
    public List<int> CreateDelaunary(List<Polygon> poly, Vector3 midvert)
    {
        polygonV = poly;

        this.Check();

        this.InitData(this.polygonV);

        Line2D tVar = this.GetInitOutEdge();
        this.lineV.Add(tVar);

        do
        {
            Line2D tline = this.lineV[this.lineV.Count - 1];
            this.lineV.RemoveAt(this.lineV.Count - 1);

            Vector2 tvec = this.FindDT(tline);
            if (tvec == DelaunayHelper.initVec)
            {
                continue;
            }

            Line2D line1 = new Line2D(tline.A, tvec);
            Line2D line2 = new Line2D(tvec, tline.B);
            Triangle triangle = new Triangle(tline.A, tline.B, tvec);

            if (this.triangleV.Contains(triangle))
            {
                continue;
            }

            this.triangleV.Add(triangle);

            int lineIndex;
            if (this.IndexOfVector(line1, this.edgeV) < 0)
            {
                lineIndex = this.IndexOfVector(line1, this.lineV);
                if (lineIndex > -1)// 存在
                {
                    this.lineV.RemoveAt(lineIndex);
                }
                else// 存在しない
                {
                    this.lineV.Add(line1);
                    this.edgeV.Add(line1);
                }
            }

            if (this.IndexOfVector(line2, this.edgeV) < 0)
            {
                lineIndex = this.IndexOfVector(line2, this.lineV);
                if (lineIndex > -1)// 存在
                {
                    this.lineV.RemoveAt(lineIndex);
                }
                else// 存在しない
                {
                    this.lineV.Add(line2);
                    this.edgeV.Add(line2);
                }
            }

        } while (this.lineV.Count > 0);


        this.triangleIndex.Clear();
        foreach (Triangle triangle in this.triangleV)
        {
            this.triangleIndex.AddRange(triangle.GetVertexIndex(this.vertexV));
        }

        // 中央の点で法線チェック 2017/12/01
        if (midvert != GlobalValue.initVec3)
        {
            // The plane through the first three 3D vertices of poly[0] takes its normal from their
            // order. A midvert on the positive side means the winding must be reversed.
            Plane plane = new Plane(poly[0].vertex3[0], poly[0].vertex3[1], poly[0].vertex3[2]);
            float distance = plane.GetDistanceToPoint(midvert);
            if (distance > 0) // 法線が裏なので
            {
                int tmp = 0;
                // Swaps every index at a position that is 1 mod 3 with the index after it, so a
                // triple (0,1,2) becomes (0,2,1).
                for (int i = 0; i < this.triangleIndex.Count; i++)
                {
                    if (i % 3 == 1)
                    {
                        tmp = this.triangleIndex[i];
                        this.triangleIndex[i] = this.triangleIndex[i + 1];
                        this.triangleIndex[i + 1] = tmp;
                    }
                }
            }
        }


        return this.triangleIndex;
    }
    /// <summary>
    /// 2017/12/01 三角形の作成できないのを確認
    /// this.polygonV.Count == 1 を想定
    /// </summary>
    private void Check()
    {
        // Bounds of the first polygon: x runs from leftX to leftX+width and y from leftY-height to
        // leftY, so leftY is the top edge. Every other polygon is checked against this box in 2D,
        // and also against the range of vertex3 y values when the first polygon has 3D vertices.
        Polygon poly = this.polygonV[0];
        Rectangle rect = poly.Rectangle();

        float minx = rect.leftX;
        float miny = rect.leftY - rect.height;
        float maxx = rect.leftX + rect.width;
        float maxy = rect.leftY;

        for (int i = 1; i < this.polygonV.Count; i++)
        {
            this.polygonV[i].Check2D(minx, maxx, miny, maxy);
        }

        if (poly.vertex3 != null && poly.vertex3.Length > 0)
        {
            // min and max both start at the first y, so else-if is enough: a value below min
            // cannot also exceed max.
            float min = poly.vertex3[0].y;
            float max = min;
            foreach (Vector3 vec in poly.vertex3)
            {
                if (vec.y < min)
                {
                    min = vec.y;
                }
                else if (vec.y > max)
                {
                    max = vec.y;
                }
            }
            for (int i = 1; i < this.polygonV.Count; i++)
            {
                this.polygonV[i].Check3D(minx, maxx, min, max, miny, maxy);
            }
        }

    }

    /// <summary>
    /// Merges pairs of clockwise polygons from index 1 on, using Polygon.Union. When a union
    /// returns polygons, both inputs are removed and the results are appended. x is then set back
    /// to 1 and the inner loop is left, so scanning continues over the changed list.
    /// </summary>
    private void UnionAll()
    {
        for (int x = 1; x < this.polygonV.Count; ++x)
        {
            Polygon poly1 = this.polygonV[x];
            for (int y = 1; y < this.polygonV.Count; ++y)
            {
                Polygon poly2 = this.polygonV[y];
                if (poly1 != poly2)
                {
                    if (poly1.IsCW() && poly2.IsCW())
                    {
                        List<Polygon> ret = poly1.Union(poly2);
                        if (ret != null && ret.Count > 0)
                        {
                            this.polygonV.Remove(poly1);
                            this.polygonV.Remove(poly2);
                            foreach (Polygon p in ret)
                            {
                                this.polygonV.Add(p);
                            }
                            x = 1;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Vertices and edges go into the shared lists in polygon order, so the first polygon's edges
    /// lead edgeV when it has at least three vertices.
    /// </summary>
    private void InitData(List<Polygon> polyV)
    {
        this.vertexV.Clear();
        this.edgeV.Clear();

        foreach (Polygon poly in polyV)
        {
            this.PutVertex(this.vertexV, poly.vertexV);
            this.PutEdge(this.edgeV, poly.vertexV);
        }
        this.outEdgeVecNmu = polyV[0].vertexNmu;

        this.lineV.Clear();
        this.triangleV.Clear();
    }

    /// <summary>
    /// Walks edges from the front of edgeV, looking for one with no other vertex classified
    /// LEFT_SIDE, so that it can start the front. With outEdgeVecNmu 4, edges 0, 1 and 2 are tested
    /// in turn, and if all fail, edge 3 is returned untested.
    /// </summary>
    private Line2D GetInitOutEdge()
    {
        Line2D tline = this.edgeV[0];
        bool isNO;

        int i = 0;
        do
        {
            isNO = false;
            i += 1;
            foreach (Vector2 v in this.vertexV)
            {
                if (v == tline.A || v == tline.B)
                {
                    continue;
                }

                // 外側かどうか
                if (tline.ClassifyPoint(v) == PointClassification.LEFT_SIDE)
                {
                    isNO = true;
                    tline = this.edgeV[i];
                    break;
                }
            }
        } while (isNO && i < (this.outEdgeVecNmu - 1));

        return tline;
    }

    private void PutVertex(List<Vector2> dstV, Vector2[] srcV)
    {
        foreach (Vector2 v in srcV)
        {
            dstV.Add(v);
        }
    }

    /// <summary>
    /// Adds a closed ring of directed edges: vertices a, b, c give a to b, b to c and c to a. Fewer
    /// than three vertices add no edge.
    /// </summary>
    private void PutEdge(List<Line2D> dstV, Vector2[] srcV)
    {
        if (srcV.Length < 3)
        {
            return;
        }
        Vector2 v1;

        Vector2 v2 = srcV[0];
        for (int i = 1; i < srcV.Length; i++)
        {

            v1 = srcV[i];
            dstV.Add(new Line2D(v2, v1));

            v2 = v1;
        }
        v1 = srcV[0];

        dstV.Add(new Line2D(v2, v1));
    }
    private int IndexOfVector(Line2D line, List<Line2D> vector)
    {
        for (int i = 0; i < vector.Count; i++)
        {
            if (vector[i].Equals(line))
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Gathers the vertices that pass IsVisiblePointOfLine and starts from the first one. It
    /// replaces the current point with any candidate that sees A and B under a wider angle, which
    /// puts the candidate inside the current circumcircle, and repeats until none does. The
    /// circle's bounding rectangle cheaply filters candidates before the angle test.
    /// </summary>
    private Vector2 FindDT(Line2D line)
    {
        Vector2 A = line.A;
        Vector2 B = line.B;

        List<Vector2> tVertex2V = new List<Vector2>();
        foreach (Vector2 v in this.vertexV)
        {
            if (IsVisiblePointOfLine(v, line))
            {
                tVertex2V.Add(v);
            }
        }

        if (tVertex2V.Count == 0)
        {
            return DelaunayHelper.initVec;
        }

        Vector2 point = tVertex2V[0];
        bool isFind;
        do
        {
            isFind = false;

            Circle circle = DelaunayHelper.CircumCircle(A, B, point);
            Rectangle rect = DelaunayHelper.CircleBounds(circle);

            float firstAngle = Mathf.Abs(LineAngle(A, point, B));

            foreach (Vector2 v in tVertex2V)
            {
                if (v == A || v == B || v == point)
                {
                    continue;
                }

                if (rect.contains(v.x, v.y) == false)
                {
                    continue;
                }

                float angle = Mathf.Abs(LineAngle(A, v, B));
                if (angle > firstAngle)
                {
                    point = v;
                    isFind = true;
                    break;
                }
            }
        } while (isFind);

        return point;
    }

    /// <summary>
    /// Angle at o between o to s and o to e, taken from the normalized dot product, with the ends
    /// clamped to 0 and -π. It is positive when s turns counterclockwise to e. Example: s (1,0), o
    /// (0,0), e (0,1) gives cos 0, angle π/2 and cross product 1, so the result is π/2.
    /// </summary>
    public float LineAngle(Vector2 s, Vector2 o, Vector2 e)
    {
        float cosfi, fi, norm;
        float dsx = s.x - o.x;
        float dsy = s.y - o.y;
        float dex = e.x - o.x;
        float dey = e.y - o.y;

        cosfi = dsx * dex + dsy * dey;
        norm = (dsx * dsx + dsy * dsy) * (dex * dex + dey * dey);
        cosfi /= Mathf.Sqrt(norm);

        if (cosfi >= 1.0) return 0;
        if (cosfi <= -1.0) return -Mathf.PI;

        fi = Mathf.Acos(cosfi);
        if (dsx * dey - dsy * dex > 0) return fi; // 半時計方向

        return -fi; // 時計方向
    }

    /// <summary>
    /// 外積で右側にあるかチェック、境界上も含む
    /// </summary>
    /// <param name="vec"></param>
    /// <param name="line"></param>
    /// <returns></returns>
    private bool IsVisiblePointOfLine(Vector2 vec, Line2D line)
    {
        // Endpoints are rejected. The point must then be classified LEFT_SIDE, and both segments
        // from it to A and B must be unobstructed.
        if (vec == line.A || vec == line.B)
        {
            return false;
        }

        if (line.ClassifyPoint(vec) != PointClassification.LEFT_SIDE)
        {
            return false;
        }

        if (!this.IsVisibleIn2Point(line.A, vec))
        {
            return false;
        }

        if (!this.IsVisibleIn2Point(line.B, vec))
        {
            return false;
        }

        return true;
    }

    private bool IsVisibleIn2Point(Vector2 pa, Vector2 pb)
    {
        // A segment is blocked only when it intersects an edge at a point other than its own ends,
        // so touching at pa or pb, as at shared vertices, is allowed. Unity's Vector2 == tolerates
        // tiny float differences.
        Line2D line = new Line2D(pa, pb);
        Vector2 vec = Vector2.zero;
        foreach (Line2D edge in this.edgeV)
        {
            LineClassification lc = line.Intersection(edge, ref vec);
            if (lc == LineClassification.SEGMENTS_INTERSECT)
            {
                if (pa != vec && pb != vec)
                {
                    return false;
                }
            }
        }
        return true;
    }
}
