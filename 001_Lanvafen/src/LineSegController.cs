/*
 * Builds and maintains the flat mesh for one paving line segment. It is drawn as a straight strip,
 * or as a full ring around the segment's midpoint when the model's Rad is nonzero. VertexUpdate is
 * the entry point: it reads both endpoints from PavingGenerator's vertex list, then takes either
 * the straight path (LineVertices, ResetPoint, CheckWallVertArray) or the ring path
 * (CheckCircleVertArray). Both paths end by rebuilding the MeshCollider. The six-slot
 * wallVertArray is shared by reference with the ChiCunController, and ShowChicun decides whether
 * that label gets the midpoint or GlobalValue.initVec2.
 */
using System;
using UnityEngine;
using Lanvafen.MelvoVio.Models;

public class LineSegController : ISelect
{
	public LineSeg Model;
	public GameObject Obj;
	private Mesh mesh;
	private Material mat;
	/// <summary>
	/// The six slots form a fan around slot 0: 0 is the start centre, 1 and 2 are the left-side
	/// corners at start and end, 3 is the end centre, and 4 and 5 are the other side's corners at
	/// end and start. The label holds this same array object, so in-place edits reach it and a
	/// newly assigned array would not.
	/// </summary>
	public Vector3[] wallVertArray;
    public Vector3[] Vert { get; private set; }
    private float height;
	public bool selected;

	public LineSegController(LineSeg wall, GameObject view, float pavingHeight, GameObject chicunObj)
	{
		Model = wall;
		Obj = view;
		Obj.layer = GlobalValue.layerToPH;
		height = pavingHeight;
		mesh = Obj.GetComponent<MeshFilter>().mesh = new Mesh();
		Obj.GetComponent<MeshRenderer>().enabled = false;
		wallVertArray = new Vector3[6];

		mat = Resources.Load<Material>("Line/Materials/helpline");
		view.GetComponent<MeshRenderer>().material = new Material(mat);


		// VertexUpdate runs before chicun is assigned, so the label updates inside
		// CheckWallVertArray are skipped on this first build. The ShowChicun assignment at the end
		// of the constructor is what sends the label its first values.
		VertexUpdate();
		if (DataController.executeEditor)
		{
			mesh = Obj.GetComponent<MeshFilter>().sharedMesh;
		}
		else
		{
			mesh = Obj.GetComponent<MeshFilter>().mesh;
		}

		chicunObj.name = "_" + chicunObj.name;
		chicun = chicunObj.GetComponent<ChiCunController>();
		chicun.wallVertArray = wallVertArray;
		chicun.chicunType = chicunType = ChiCunController.ChiCunType.LineSeg;
		ShowChicun = false;
	}
	void ISelect.Select()
	{

	}
	void ISelect.UnSelect()
	{

	}
    public void OnSelect()
    {
        ShowChicun = true;
    }

    public void OnUnSelect()
    {
        ShowChicun = false;
    }

    public float Angle_360 { get; private set; }
	public Vector2 MidVert2 { get; private set; }
	public Vector3 MidVert3 { get; private set; }
	private ChiCunController chicun;
	private ChiCunController.ChiCunType chicunType;
    private bool showchicun;

    /// <summary>
    /// Setting this pushes to the label at once: true sends the midpoint and angle, and false sends
    /// GlobalValue.initVec2 in place of the midpoint. Nothing is sent while chicun is still null.
    /// </summary>
    public bool ShowChicun
    {
        get
        {
            return showchicun;
        }
        set
        {
            showchicun = value;
            if (chicun != null)
            {
                if (showchicun)
                {
                    chicun.UpdateInfo2(MidVert2, Angle_360, chicunType);
                }
                else
                {
                    chicun.UpdateInfo2(GlobalValue.initVec2, Angle_360, chicunType);
                }
            }
        }
    }

    public void VertexUpdate()
	{
        Vector2 v1 = StartData;
		Vector2 v2 = EndData;
		MidVert2 = new Vector2((v1.x + v2.x) * .5f, (v1.y + v2.y) * .5f);
		MidVert3 = new Vector3(MidVert2.x, height, MidVert2.y);
		Angle_360 = MyMathf.GetDegree_360(v1, v2, Vector2.right);
		// A nonzero Rad switches to the ring. Center is moved to the midpoint, so the ring's
		// distance from Center is half the segment length.
		if (Model.Rad != 0)
		{
			Model.Center = (v1 + v2) * .5f;
			CheckCircleVertArray();
		}
		else
		{
			// Slots 0 and 3 get the raw endpoints here, but CheckWallVertArray later overwrites
			// both with the midpoints of the corner pairs.
			wallVertArray[0] = Helper.Vec2ToVec3(v1, height);
			wallVertArray[3] = Helper.Vec2ToVec3(v2, height);
			Vert = MyMesh.LineVertices(v1, v2,height,.05f);
			ResetPoint(true, true);
			CheckWallVertArray();
		}
    }
    public Vector2 StartData
    {
        get
        {
			return (Vector2)Singleton<PavingGenerator>.Instance.AllVertex.Find(a => a.Id == Model.Start).Data;
        }
    }
    public Vector2 EndData
    {
        get
        {
			return(Vector2)Singleton<PavingGenerator>.Instance.AllVertex.Find(a => a.Id == Model.End).Data;
        }
    }
	/// <summary>
	/// Makes slots 1 and 2 lie left of the start-to-end line by swapping each with its partner (5
	/// and 4). It then recentres slots 0 and 3 between the two sides, so the fan from slot 0 spans
	/// the whole strip.
	/// </summary>
	private void CheckWallVertArray()
	{
        Vector2 v1 = StartData;
		Vector2 v2 = EndData;

		//调换顺序
		if (!MyMathf.PointLeftSideLine(v1, v2, Helper.Vec3ToVec2(wallVertArray[1])))
		{
			Vector3 tempv3_1 = wallVertArray[1];
			wallVertArray[1] = wallVertArray[5];
			wallVertArray[5] = tempv3_1;
		}
		if (!MyMathf.PointLeftSideLine(v1, v2, Helper.Vec3ToVec2(wallVertArray[2])))
		{
			Vector3 tempv3_2 = wallVertArray[2];
			wallVertArray[2] = wallVertArray[4];
			wallVertArray[4] = tempv3_2;
		}
		wallVertArray[0] = (wallVertArray[1] + wallVertArray[5]) / 2;
		wallVertArray[3] = (wallVertArray[2] + wallVertArray[4]) / 2;

        if (wallVertArray.Length == 6)
		{
			mesh.vertices = wallVertArray;
			mesh.uv = MyMesh.PloygonUV(wallVertArray);
			mesh.uv2 = mesh.uv;
			// These four triangles fan out from slot 0: (0,1,2), (0,2,3), (0,3,4), (0,4,5). They
			// only cover the strip properly when the slots are in the order fixed above.
			mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 5 };
			mesh.RecalculateNormals();
			mesh.RecalculateBounds();
        }

		// The label is refreshed only on this straight path; CheckCircleVertArray never calls it.
		if (chicun != null)
        {
            if (ShowChicun)
            {
                chicun.UpdateInfo2(MidVert2, Angle_360, chicunType);
            }
            else
            {
                chicun.UpdateInfo2(GlobalValue.initVec2, Angle_360, chicunType);
            }
        }
		UpdateCollider(Obj.transform);

	}
	private void CheckCircleVertArray()
	{
		// The band is 0.15 wide and centred on the distance from start to Center. A segment of
		// length 4 gives distance 2, an outer radius of 2.075 and an inner radius of 1.925.
		float radius = Vector2.Distance(StartData, Model.Center) + .075f;
		float radius2 = radius - .15f;
		int eachSeg = 50;
		if(radius<=0)
            radius = 1;
		if (radius <= radius2)
			radius2 = 0f;
		float rad = Mathf.PI;
		// Fifty steps need 51 inner/outer pairs, so there are 102 vertices. The angle starts at π
		// and steps down by 2π/50 to end at -π, so the last pair lands on the first pair's
		// position and closes the ring with its own UVs.
		int newSegment = 2 * (eachSeg + 1);
		float dRad = 2 * rad / eachSeg;
		Vector3[] newVerts = new Vector3[newSegment];
		for (int segment = 0; segment < newSegment; segment += 2)
		{
			float cos = Mathf.Cos(rad);
			float sin = Mathf.Sin(rad);
			newVerts[segment] = Vec2ToVec3(new Vector2(cos * radius2, sin * radius2));
			newVerts[segment + 1] = Vec2ToVec3(new Vector2(cos * radius, sin * radius));
			rad -= dRad;
		}
		// Each step from pair ns to pair ns+2 gets two triangles, giving 100 triangles and 300
		// indices.
		int[] newTris = new int[(newSegment - 2) * 3];
		for (int j = 0, ns = 0; j < newTris.Length; j += 6, ns += 2)
		{
			newTris[j] = ns + 1;
			newTris[j + 1] = ns + 2;
			newTris[j + 2] = ns;
			newTris[j + 3] = ns + 1;
			newTris[j + 4] = ns + 3;
			newTris[j + 5] = ns + 2;
		}

		Vector2[] newUVs = new Vector2[newSegment];
		float uv_x1 = 0;
		float uv_x2 = 0;
		float uvLenth = .1f;
		// Inner (even) vertices get v = 0 and outer (odd) vertices get v = 1. The u value rises by
		// 0.1 per pair, so it runs from 0 to 5 around the ring.
		for (int i = 0; i < newSegment; i++)
		{
			if (i % 2 == 0)
			{
				newUVs[i] = new Vector2(uv_x1, 0);
				uv_x1 += uvLenth;
			}
			else
			{
				newUVs[i] = new Vector2(uv_x2, 1);
				uv_x2 += uvLenth;
			}
		}
		mesh.Clear();
		mesh.vertices = newVerts;
		mesh.triangles = newTris;
		mesh.uv = newUVs;
		mesh.uv2 = mesh.uv;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		UpdateCollider(Obj.transform);
	}
	/// <summary>
	/// Replaces the MeshCollider rather than editing it. A newly added MeshCollider takes the
	/// object's current mesh, so the collider matches the geometry just written.
	/// </summary>
	private void UpdateCollider(Transform trf)
	{
		UnityEngine.Object.DestroyImmediate(trf.GetComponent<MeshCollider>());
		if (trf != null)
			trf.gameObject.AddComponent<MeshCollider>();
	}

    private int leftIndex;
	/// <summary>
	/// Sorts the four LineVertices corners into slots 1, 2, 4 and 5. Within the pair
	/// Vert[0]/Vert[2], and likewise Vert[1]/Vert[3], the corner nearer the start point goes to a
	/// start slot (1 or 5) and the other to an end slot (2 or 4). leftIndex picks which pair
	/// becomes the left side in slots 1 and 2. updateStart guards slots 1 and 5, and updateEnd
	/// guards slots 2 and 4.
	/// </summary>
	public void ResetPoint(bool updateStart, bool updateEnd)
	{
		leftIndex = 0;
        if (MyMathf.PointLeftSideLine(StartData, EndData, Helper.Vec3ToVec2(Vert[0])))
		{
			leftIndex = 0;
		}
		else
		{
			leftIndex = 1;
		}
		Vector2 startPoint = StartData;
		float distance1_0 = Vector2.Distance(startPoint, Helper.Vec3ToVec2(Vert[0]));
		float distance1_1 = Vector2.Distance(startPoint, Helper.Vec3ToVec2(Vert[2]));
		float distance2_0 = Vector2.Distance(startPoint, Helper.Vec3ToVec2(Vert[1]));
		float distance2_1 = Vector2.Distance(startPoint, Helper.Vec3ToVec2(Vert[3]));

        if(leftIndex==0)
        {
            if (distance1_0 < distance1_1)
			{
				if (updateStart)
				{
					wallVertArray[1] = Vert[0];
				}
				if (updateEnd)
				{
					wallVertArray[2] = Vert[2];
				}
			}
			else
			{
				if (updateStart)
				{
					wallVertArray[1] = Vert[2];
				}
				if (updateEnd)
				{
					wallVertArray[2] = Vert[0];
				}
			}

			if (distance2_0 < distance2_1)
			{
				if (updateEnd)
				{
					wallVertArray[4] = Vert[3];
				}
				if (updateStart)
				{
					wallVertArray[5] = Vert[1];
				}
			}
			else
			{
				if (updateEnd)
				{
					wallVertArray[4] = Vert[1];
				}
				if (updateStart)
				{
					wallVertArray[5] = Vert[3];
				}
			}
        }
        else
        {
            if (distance2_0 < distance2_1)
			{
				if (updateStart)
				{
					wallVertArray[1] = Vert[1];
				}
				if (updateEnd)
				{
					wallVertArray[2] = Vert[3];
				}
			}
			else
			{
				if (updateStart)
				{
					wallVertArray[1] = Vert[3];
				}
				if (updateEnd)
				{
					wallVertArray[2] = Vert[1];
				}
			}

			if (distance1_0 < distance1_1)
			{
				if (updateEnd)
				{
					wallVertArray[4] = Vert[2];
				}
				if (updateStart)
				{
					wallVertArray[5] = Vert[0];
				}
			}
			else
			{
				if (updateEnd)
				{
					wallVertArray[4] = Vert[0];
				}
				if (updateStart)
				{
					wallVertArray[5] = Vert[2];
				}
			}
        }

	}


	/// <summary>
	/// Ring points are built around the origin; this shifts them by Model.Center and lifts them to
	/// y = height.
	/// </summary>
	private Vector3 Vec2ToVec3(Vector2 v2)
	{
	    return new Vector3(v2.x + Model.Center.X, height, v2.y + Model.Center.Y);
	}
}
