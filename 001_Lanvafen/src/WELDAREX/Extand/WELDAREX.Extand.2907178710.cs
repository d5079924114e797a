using UnityEngine;

namespace WELDAREX.Extand
{
	/// <summary>
	/// 具体的对家具物体的控制行为
	/// （用作围绕边线的保持家具在墙体以内）
	/// </summary>
	public class GameobjectKeepInsideBehavious : GameobjectBehavious
	{
		private Transform transform;
		private Vector3 boxpos;
		private Vector3 boxsize;


		private Vector3 oldpos;
		public EncircleFrame encircle;
		public Vector3 dir;
		public Vector3 boundsize;
		public Vector3 boundpos;

		public bool forbit;

		Vector3 bpos;
		bool istriggered;
		//DrawLine
		DrawBoundBox db;

		public GameobjectKeepInsideBehavious(Transform _trans)
		{
			transform = _trans;
			BB = new BehaviousBody(IsInside);
			Init();
		}

		void Init()
		{
			// Store values
			boxsize = transform.GetComponent<Collider>().bounds.size;
			encircle = new EncircleFrame();
		}

		public override void ExecuteBehavious()
		{
			if (forbit)
				return;
			BB();
		}

		// Check that we're inside the boundary
		public void IsInside()
		{
			// Clamps with the bound from the previous refresh (or ChangeObjParam) and only then
			// refreshes it, so a new bound first applies on the next call.
			transform.position = GetInsidepos();

			GetBound();
		}
		bool IsInside(Vector3 boundpos, Vector3 boundsize)
		{
			Vector3 newpos = GetInsidepos();
			transform.position = newpos;

			return false;
		}

		public Vector3 IsInside1()
		{

			// Refreshes the bound first and returns the clamped position without moving the
			// transform.
			GetBound();

			Vector3 newpos = GetInsidepos();
			return newpos;
		}

		public Vector3 GetInsidepos()
		{
			Vector3 overlap = Vector3.zero;

			Vector3 boxcenter = transform.GetComponent<Collider>().bounds.center;

			boxpos = transform.position;
			Vector3 poffset = boxpos - boundpos;
			// Example: bound x size 10, box x size 2, offset 5 gives relsize 6 > 5, so the offset
			// becomes maxoffset 4 and the box touches the wall.
			Vector3 relsize = ExVector.Abs(poffset) + boxsize * 0.5f;
			Vector3 maxoffset = (boundsize - boxsize) * 0.5f;

			if (relsize.x > boundsize.x * 0.5f)
			{
				// Each axis is clamped only for certain dir values, compared exactly: x for up or
				// right, z for up or forward, y for right or forward.
				if (dir == Vector3.up || dir == Vector3.right)
				{
					if (poffset.x > 0)
					{
						poffset.x = maxoffset.x;
					}
					else
					{
						poffset.x = -maxoffset.x;
					}
				}
			}

			if (relsize.z > boundsize.z * 0.5f)
			{
				if (dir == Vector3.up || dir == Vector3.forward)
				{
					if (poffset.z > 0)
					{
						poffset.z = maxoffset.z;
					}
					else
					{
						poffset.z = -maxoffset.z;
					}
				}
			}

			if (relsize.y > boundsize.y * 0.5f)
			{
				if (dir == Vector3.right || dir == Vector3.forward)
				{
					if (poffset.y > 0)
					{
						poffset.y = maxoffset.y;
					}
					else
					{
						poffset.y = -maxoffset.y;
					}
				}
			}

			return poffset + boundpos - overlap;
		}

		public void IsCollided(Vector3 pos)
		{
			bpos = pos;
			istriggered = true;
		}

		public void GetBound()
		{

			boxsize = transform.GetComponent<Collider>().bounds.size;

			// Only dir up pulls a new bound from the encircle frame; other dirs keep the last
			// bound.
			if (dir == Vector3.up)
			{
				Bound bd = UpdataBound();
				boundpos = bd.boundpos;
				boundsize = bd.boundsize;
			}
		}

		public Bound UpdataBound()
		{
			encircle.BoundBoxInit(transform.gameObject, 1);

			return encircle.GetBound();
		}

		public override void ChangeObjParam<T>(T t)
		{

		}

		public override void ChangeObjParam<U, V>(U u, V v)
		{
			// U and V must be Vector3, or the unboxing cast throws.
			boundpos = (Vector3)(object)u;
			boundsize = (Vector3)(object)v;
		}

		internal void DrawLine()
		{
			db.DrawLine(vxy(encircle.boxsides[0].vertex1), vxy(encircle.boxsides[0].vertex2));
			db.DrawLine(vxy(encircle.boxsides[1].vertex1), vxy(encircle.boxsides[1].vertex2));
		}

		Vector3 vxy(Vector3 v)
		{
			// Maps a 2D vertex onto the XZ plane, lifted 0.1 above the collider height.
			return new Vector3(v.x, transform.GetComponent<Collider>().bounds.size.y + 0.1f, v.y);
		}
	}
}
