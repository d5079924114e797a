/*
 * Provides extension helpers for Vector3 (string round trip, per-component maths, plane
 * conversions, rotation, angles) and for wall midpoint and length, a singleton polygon
 * triangulator, and the Ceiling class that builds each room's ceiling mesh. The triangulator takes
 * 2D outline vertices and returns index triples into that array. It picks the winding from the
 * topmost vertex, then walks the unmarked vertices three at a time. It emits P1-P2-P3 and marks P2
 * whenever the diagonal P1-P3 lies inside the polygon, crosses no edge and does not run along an
 * edge. Its lists and indices are fields of one shared object, so each call resets and overwrites
 * the previous result.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;
using Object = UnityEngine.Object;
using UnityEngine.Rendering;
using UnityEngine.Events;

#region ExVector

namespace WELDAREX.Extand
{
    public static class ExVector
    {

        public static string Vec2Str(this Vector3 v3)
        {
            // Invariant culture keeps '.' as the decimal mark so the comma separators stay
            // unambiguous; (1, 2.5, -0.1234) becomes "1.000,2.500,-0.123".
            string vec = string.Format(CultureInfo.InvariantCulture, "{0:F3},{1:F3},{2:F3}", v3.x, v3.y, v3.z);
            return vec;
        }

        /// <summary>
        /// Parses the first three comma-separated parts with the invariant culture, matching
        /// Vec2Str. Fewer than three parts throws IndexOutOfRangeException, and extra parts are
        /// ignored.
        /// </summary>
        public static Vector3 Str2Vec(this Vector3 v3, string  v) {
            string[] strings = v.Split(',');
            v3 = new Vector3(float.Parse(strings[0], CultureInfo.InvariantCulture), float.Parse(strings[1], CultureInfo.InvariantCulture), float.Parse(strings[2], CultureInfo.InvariantCulture));
            return v3;
        }

        public static Vector3 Mul(this Vector3 v1, Vector3 v2)
        {
            return new Vector3(v1.x * v2.x, v1.y * v2.y, v1.z * v2.z);
        }

        /// <summary>
        /// A zero component in v2 yields infinity or NaN in that component, by float rules.
        /// </summary>
        public static Vector3 Div(this Vector3 v1, Vector3 v2)
        {
            return new Vector3(v1.x / v2.x, v1.y / v2.y, v1.z / v2.z);
        }

        /// <summary>
        /// Maps 2D x,y onto 3D x,z and keeps v1's height: (0,5,0).V2TV3((1,2)) gives (1,5,2).
        /// </summary>
        public static Vector3 V2TV3(this Vector3 v1, Vector2 v2)
        {
            return new Vector3(v2.x, v1.y, v2.y);
        }

        /// <summary>
        /// t 0 places v2 on the ground plane keeping v1.y, t 1 on a vertical plane keeping v1.z;
        /// any other t gives zero.
        /// </summary>
        public static Vector3 V2TV3(this Vector3 v1, Vector2 v2,int t)
        {
            if (t == 0)
            {
                return new Vector3(v2.x, v1.y, v2.y);
            }
            else if (t == 1) {
                return new Vector3(v2.x, v2.y, v1.z);
            }
            return Vector3.zero;
        }

        public static Vector2 V3TV2(this Vector3 v1)
        {
            return new Vector2(v1.x,v1.z);
        }

        public static Vector3 Abs(this Vector3 v1)
        {
            return new Vector3(Mathf.Abs(v1.x), Mathf.Abs(v1.y), Mathf.Abs(v1.z));
        }

        /// <summary>
        /// Returns the signed component with the largest magnitude: (1,-5,3) gives -5. On ties the
        /// later component wins, so (2,-2,1) gives -2.
        /// </summary>
        public static float Max(this Vector3 v1)
        {
            Vector3 v = v1.Abs();
            if (v.x > v.y) return v.x > v.z ? v1.x : v1.z;
            else return v.y > v.z ? v1.y : v1.z;
        }

        /// <summary>
        /// ax 1 lifts x,y to (x,0,y), ax 2 moves z into y as (x,z,0); any other ax gives zero.
        /// </summary>
        public static Vector3 XYZ(this Vector3 v1, int ax)
        {
            Vector3 vec = new Vector3();
            if (ax == 1){
                vec = new Vector3(v1.x, 0, v1.y);
            }
            else if (ax == 2){
                vec = new Vector3(v1.x, v1.z, 0);
            }
            else
               return Vector3.zero;
            return vec;
        }

        /// <summary>
        /// Rotates about the Y axis by A in radians, since Mathf.Sin and Mathf.Cos take radians;
        /// (1,0,0) rotated by π/2 becomes about (0,0,1).
        /// </summary>
        public static Vector3 Rotate(this Vector3 Vec, float A)
        {
            Vec = new Vector3(Vec.x * Mathf.Cos(A) - Vec.z * Mathf.Sin(A), Vec.y, Vec.x * Mathf.Sin(A) + Vec.z * Mathf.Cos(A));
            return Vec;
        }

        public static float Angle(this Vector3 v1, Vector3 v2)
        {
            // Vector3.Angle is unsigned, 0 to 180. Mirroring it when v2 points to negative z or y
            // spreads the result over 0 to 360, so v1 (1,0,0) with v2 (0,0,-1) gives 270.
            float angle = Vector3.Angle(v1, v2);
            if (v2.z < 0 || v2.y < 0)//右手坐标系
                angle = 360 - angle;
            return angle;
        }

    }
   
}
#endregion

#region Area

public static class ExWall
{

    public static Vector3 GetPos(this Lanvafen.MelvoVio.Models.Wall wall)
    {
        // Midpoint of the wall's two end vertices.
        return ((wall.StartVertex.Data.ToV3() + wall.EndVertex.Data.ToV3()) * 0.5f);
    }

    public static float GetLength(this Lanvafen.MelvoVio.Models.Wall wall)
    {
        return (wall.StartVertex.Data.ToV3() - wall.EndVertex.Data.ToV3()).magnitude;
    }
}
#endregion

#region MeshTriangles.cs

namespace WELDAREX.Extand
{
    internal class MeshTriangles
    {
        /// <summary>
        /// One shared instance created lazily on first access; all triangulation state below lives
        /// on it.
        /// </summary>
        private static MeshTriangles instance;
        /// <summary>
        /// Set by GetPolygonDir; chooses whether GetTriangle appends triangles or inserts them at
        /// the front.
        /// </summary>
        public bool Dir;
        List<Point> points = new List<Point>();
        List<int> TrianglesList = new List<int>();
        private int Length;
        private int P1;
        private int P2;
        private int P3;
        /// <summary>
        /// Counts passes of the main loop; IsMarkedAll stops once it exceeds the vertex count plus
        /// 20.
        /// </summary>
        private int item;
        private int unmarkcound;
        private MeshTriangles()
        {

        }

        public static MeshTriangles Instance {
            get {
                if (instance == null)
                {
                    instance = new MeshTriangles();
                }
                return MeshTriangles.instance;}
        }

        /// <summary>
        /// Square (0,0),(1,0),(1,1),(0,1): the first pass emits 0,1,2 and marks 1, the second emits
        /// 2,3,0 and marks 3. Two unmarked vertices then remain, so the result is [0,1,2,2,3,0].
        /// </summary>
        public int[] TriangulatePolygon(Vector2[] Vertices)
        {
            InitData(Vertices);
            while (IsMarkedAll())
            {
                if (P1P3IsInside())
                {
                    // A rejected diagonal emits nothing; the next pass shifts the triple forward.
                    if (P1P3IsIntersect() || IsCollinearToSide())  continue;
                    else GetTriangle();
                }
            }
            return TrianglesList.ToArray();
        }

        /// <summary>
        /// Reversing the whole index list flips every triangle's winding and their order; the
        /// square above gives [0,3,2,2,1,0].
        /// </summary>
        public int[] AntiTrianglesList(Vector2[] Vertices) {
            TriangulatePolygon(Vertices);
            int[] anti = new int[TrianglesList.Count];
            for (int i = 0; i < TrianglesList.Count; i++)
            {
                anti[i] = TrianglesList[TrianglesList.Count - i - 1];   
            }
            return anti;
        }

        /// <summary>
        /// Returns false to stop when the unmarked vertices are collinear, two or fewer remain, or
        /// the pass cap is hit; otherwise it advances the triple and returns true.
        /// </summary>
        bool IsMarkedAll(){
            item++;
            if (IsCollinear() || unmarkcound <= 2 || item > points.Count + 20)
            {
                return false;
            }
            GetNext(); return true;
        }

        bool P1P3IsInside(){
            // The midpoint of P1-P3 stands in for the whole diagonal when testing that it lies
            // inside.
            Vector2 mid = (points[P3].v + points[P1].v) / 2;
            return IsInside(mid);
        }

        /// <summary>
        /// Checks the diagonal against every outline edge, marked vertices included. Each segment
        /// must split the other's endpoints strictly, so edges that only touch P1 or P3 don't
        /// count.
        /// </summary>
        bool P1P3IsIntersect()
        {
            int i, j;
            j = Length - 1;
            for (i = 0; i < Length; i++)
            {
                Vector2 A, B;
                A = points[i].v; B = points[j].v;
                if(lineIntersectSide(A, B, points[P1].v, points[P3].v))
                {
                    if (lineIntersectSide(points[P1].v, points[P3].v, A, B))
                    {
                        return true;
                    }   
                }
                j = i;
            }
            return false;
        }



        bool IsCollinearToSide()
        {
            // With only three vertices there is no diagonal that could lie along an edge.
            if (Length == 3)
            {
                return false;
            }
            int i, j;
            j = Length - 1;
            for (i = 0; i < Length; i++)
            {
                // An edge parallel to the diagonal that shares endpoint P1 or P3 and points the
                // same way (angle exactly 0) means the diagonal overlaps that edge.
                if (Vector3.Cross(points[i].v - points[j].v,points[P1].v - points[P3].v) == Vector3.zero)
                {
                    if (i == P1) 
                    {
                        if (Vector3.Angle(points[P3].v - points[P1].v, points[j].v - points[i].v) == 0)
                        {
                            return true;
                        }
                    }
                    if (i == P3)
                    {
                        if (Vector3.Angle(points[P1].v - points[P3].v, points[j].v - points[i].v) == 0)
                        {
                            return true;
                        }
                    }
                    if (j == P1)
                    {
                        if (Vector3.Angle(points[P3].v - points[P1].v, points[i].v - points[j].v) == 0)
                        {
                            return true;
                        }
                    }
                    if (j == P3)
                    {
                        if (Vector3.Angle(points[P1].v - points[P3].v, points[i].v - points[j].v) == 0)
                        {
                            return true;
                        }
                    }
                }
                j = i;
            }
            return false;
        }

        void GetTriangle()
        {
            if (Dir)
            {
                TrianglesList.Add(P1);
                TrianglesList.Add(P2);
                TrianglesList.Add(P3);
            }
            else
            {
                // Inserting each index at position 0 stores this triangle as P3,P2,P1 ahead of
                // earlier ones, the opposite winding to the Dir branch.
                TrianglesList.Insert(0, P1);
                TrianglesList.Insert(0, P2);
                TrianglesList.Insert(0, P3);
            }
            // Point is a struct and the list indexer returns a copy, so the marked copy must be
            // written back.
            Point p = points[P2];
            p.ismarked = true;
            points[P2] = p;
            P2 = P3;
            P3 = FindNext(P2+1);
        }
         
        private void Test(Point point) {
            Debug.Log(Dir);
            CommonTest.TestGameobject(Vector3.zero.V2TV3(point.v), 0.1f).name = P2.ToString();
        }

        void InitData(Vector2[] Vertices){
            points.Clear();
            TrianglesList.Clear();
            // Keeps the first vertex with the largest y; if every y is at or below -1000, index 0
            // is used.
            float MaxY = -1000f;
            int it = 0;
            for (int i = 0; i < Vertices.Length; i++)
            {
                Point p = new Point();
                p.v = new Vector2(Vertices[i].x, Vertices[i].y);
                points.Add(p);
                if (Vertices[i].y > MaxY)
                {
                    MaxY = Vertices[i].y;
                    it = i;
                }
            }
            Length = points.Count;
            GetPolygonDir(Vertices, it);
            InitPoint();
            item = 0;
        }

        void GetPolygonDir(Vector2[] Vertices, int maxy){
            int p1 = maxy - 1;
            if (p1 < 0)
            {
                p1 = Length - 1;
            }
            int p2 = maxy + 1;
            if (p2 == Length)
            {
                p2 = 0;
            }
            Vector3 a = Vertices[p1] - Vertices[maxy];
            Vector3 b = Vertices[maxy] - Vertices[p2];
            // Sign of the z of the cross product of the two edges meeting at the topmost vertex;
            // the square above gives a = (0,-1), b = (1,0), z = 1, so Dir is true.
            if (Vector3.Cross(a,b).z > 0)
            {
                Dir = true;
            }
            else
                Dir = false;
        }

        void InitPoint()
        {
            P2 = 0;
            P3 = 1;
        }

        void GetNext()
        {
            // P1 takes the slot after the last clip, then P2 and P3 follow as the next unmarked
            // vertices.
            P1 = FindNext(P2);
            P2 = FindNext(P3);
            P3 = FindNext(P2 + 1);
            // An exactly horizontal or vertical triple cannot form a triangle. With three unmarked
            // left, P1 is marked so IsCollinear ends the loop; otherwise the triple shifts forward
            // by recursion.
            if (points[P1].v.y == points[P2].v.y && points[P2].v.y == points[P3].v.y || 
                (points[P1].v.x == points[P2].v.x && points[P2].v.x == points[P3].v.x))
            {
                if (GetNonMarkedCound() == 3)
                {
                    Point point = points[P1];
                    point.ismarked = true;
                    points[P1] = point;
                    return;
                }
                GetNext();
            }
        }

        /// <summary>
        /// Returns the first unmarked index at or after start. It wraps to the beginning while more
        /// than two unmarked remain, and returns 0 if none is found.
        /// </summary>
        int FindNext(int start)
        {            
            if (start >= Length)
            {
                start = 0;
            }
            for (int i = start; i < Length; i++)
            {
                if (!points[i].ismarked)
                {
                    return i;
                }
                else if (i == Length - 1 && GetNonMarkedCound() > 2)
                {
                    i = -1;
                    continue;
                }
            }
            return 0;
        }

        bool IsCollinear()
        {
            bool flagtrue = true;
            bool flagfalse = true;
            int[] temp = GetNonMarkedCound1();
            // Also refreshes unmarkcound, which IsMarkedAll checks right after this call.
            unmarkcound = temp.Length;
            for (int m = 1; m < temp.Length; m++)
            {
                if (points[temp[m - 1]].v.y != points[temp[m]].v.y)
                {
                    flagtrue = false;
                    break;
                }
            }
            for (int m = 1; m < temp.Length; m++)
            {
                if (points[temp[m - 1]].v.x != points[temp[m]].v.x)
                {
                    flagfalse = false;
                    break;
                }
            }
            // True when all unmarked vertices share one exact y or one exact x; with one or none
            // left both flags stay true.
            return flagtrue || flagfalse;
        }

        bool IsOnLine()
        {
            foreach (int m in GetNonMarkedCound1())
            {
                if (m != P1 && m != P2 && m != P3)
                {
                    if (Isonline(m, P1, P2)) return true;
                    if (Isonline(m, P2, P3)) return true;
                    if (Isonline(m, P3, P1)) return true;
                }
            }
            return false;
        }

        bool Isonline(int m, int p1, int p2)
        {
            float AM = Vector2.Distance(points[p1].v, points[m].v);
            float MB = Vector2.Distance(points[p2].v, points[m].v);
            float AB = Vector2.Distance(points[p1].v, points[p2].v);
            // Exact float equality, so only distances that sum precisely count as on the segment.
            return (AM + MB == AB);
        }

        bool IsInside(Vector2 mid)
        {
            int j;
            j = Length - 1;
            bool oddNodes = false;
            for(int i = 0; i < Length; i++)
            {
                // Half-open y ranges keep a vertex shared by two edges from being counted twice.
                if ((points[i].v.y < mid.y && mid.y <= points[j].v.y ||
                 points[j].v.y < mid.y && mid.y <= points[i].v.y))
                {
                    float ix = points[i].v.x + (mid.y - points[i].v.y) / (points[j].v.y - points[i].v.y) * (points[j].v.x - points[i].v.x);
                    // A point within 0.000002 of an edge crossing counts as inside at once.
                    if (Mathf.Abs(ix - mid.x) < 0.000002f) return true;
                    // Even-odd rule on crossings left of the point: in the square, (0.5,0.5)
                    // crosses only the x=0 edge, so it is inside.
                    if (ix < mid.x) oddNodes = !oddNodes;
                }
                j = i;
            }
            return oddNodes;
        }

        //判断线段AB是否与线段CD相交
        bool lineIntersectSide(Vector2 A, Vector2 B, Vector2 C, Vector2 D) {
            // The two cross products have opposite signs only when C and D lie strictly on
            // opposite sides of line AB; a zero product gives false.
            float DcCopA = (C.y - A.y) * (A.x - B.x) - (C.x - A.x) * (A.y - B.y);
            float DcCopB = (D.y - A.y) * (A.x - B.x) - (D.x - A.x) * (A.y - B.y);
            if (DcCopA * DcCopB >= 0) return false;
            else return true;
        }


        int GetNonMarkedCound(){
            int i = 0;
            for (int item = 0; item < points.Count; item++)
            {
                if (!points[item].ismarked)
                {
                    i++;
                }
            }
            return i;
        }

        int[] GetNonMarkedCound1()
        {
            List<int> list = new List<int>();
            for (int item = 0; item < points.Count; item++)
            {
                if (!points[item].ismarked)
                {
                    list.Add(item);
                }
            }
            return list.ToArray();
        }

        struct Point
        {
            public Vector2 v;
            public bool ismarked;
        }

    }
}
#endregion

/// <summary>
/// Builds or reuses one room's ceiling mesh under the house's "Ceiling" object, raised to
/// HouseType.Height.
/// </summary>
public class Ceiling
{
    public static GameObject ceiling;
    public GameObject mceiling;
    Vector3 roomsize;

    public Ceiling()
    {
    }
    
    public Ceiling(Vector3[] vectors,string roomid){
        ceiling = GameObject.Find(HouseType.House).transform.Find("Ceiling").gameObject;
        CeilingInit(vectors,roomid);
    }

    public void CeilingInit(Vector3[] vectors,string roomid){
        Material mate = null;
        // On re-initialisation the current material is saved so it survives the rebuild below.
        if (mceiling) {
            mate = mceiling.GetComponent<Renderer>().material;
        }
        else {
            mceiling = new GameObject("ceiling_" + roomid);
            mceiling.AddComponent<MeshFilter>();
            mceiling.AddComponent<MeshRenderer>();
        }

        mceiling.GetComponent<MeshFilter>().mesh = new VertexToMesh(vectors).ManualCreadMesh("ceiling_"+roomid,false);
        // A fresh Standard material goes on first; SetMaterial then either restores the saved one
        // or tints this one.
        mceiling.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        mceiling.GetComponent<MeshRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
        WELDAREX.Extand.ExGameObject.ExRenewComponent<MeshCollider>(mceiling);
        // Assigning transform.parent keeps world position, so the ceiling stays at world height
        // HouseType.Height.
        mceiling.transform.position = new Vector3(0,HouseType.Height,0);
        mceiling.transform.parent = ceiling.transform;
        mceiling.layer = 14;
        SetMaterial(mate);
        // Added only when missing, so repeated initialisation doesn't stack FrameItem components.
        if(!mceiling.GetComponent<FrameItem>()){
            mceiling.AddComponent<FrameItem>().roomid = roomid;
        }
    }

    public void Destroy(){
        GameObject.Destroy(mceiling);
        mceiling = null;
    }

    public void SetMaterial(Material ma){
        if(ma == null){
            mceiling.GetComponent<Renderer>().material.shader = Shader.Find("Standard");
            // Color times a float scales all four channels, so white (1,1,1,1) becomes
            // (0.9,0.9,0.9,0.9).
            mceiling.GetComponent<Renderer>().material.color *= 0.9f;
        }
        else
        mceiling.GetComponent<Renderer>().material = ma;
    }

    public void SetFloorTexture(Texture te, Vector3 size, Vector3 _roomsize)
    {
        roomsize = _roomsize;
        // Axes are paired the other way from Floor's: room (4,_,3) with size (0.6,1,0.8) gives
        // 4/0.6*100 ≈ 666.7 and 3/0.8*100 = 375.
        var scaleTo = new Vector2(roomsize.x / size.x, roomsize.z / (size.y == 1 ? size.z : size.y)) * 100;
        mceiling.transform.GetComponent<Renderer>().material.mainTextureScale = scaleTo;
        if (te != null)
        {
            mceiling.GetComponent<Renderer>().material.SetTexture("_MainTex", te);
        }
    }

    public void SetFloorTexture(Vector3 size)
    {
        // Reuses roomsize stored by the three-argument overload; zero until then.
        var scaleTo = new Vector2(roomsize.x / size.x, roomsize.z / (size.y == 1 ? size.z : size.y)) * 100;
        mceiling.transform.GetComponent<Renderer>().material.mainTextureScale = scaleTo;
    }
}
