using System.Collections.Generic;
using UnityEngine;

namespace WELDAREX.Extand
{
	public class GameobjectKeepoutBehavious : GameobjectBehavious
	{
		private List<Bound> bounds = new List<Bound>();
		private List<GameObject> gobjs = new List<GameObject>();

		internal bool forbit;
		Vector3 opos = Vector3.zero;
		private Transform transform;
		private Bound bound;
		Bound itembound;
		internal Vector3 dir;
		Vector3 temv;
		internal bool isctrl;

		DecorateItem deitem;
		//Project
		Bound vbound;
		Vector3 itemcenter;
		Vector3 dir1;

		public GameobjectKeepoutBehavious()
		{

		}
		public GameobjectKeepoutBehavious(Transform _trans)
		{
			transform = _trans;
			Init();
		}

		void Init()
		{
			// Starts disabled; ExecuteBehavious does nothing until forbit is cleared.
			forbit = true;
			deitem = transform.GetComponent<BaseItemComponent>().decitem;

			itembound = GetBound1(transform.gameObject);
			itemcenter = itembound.boundpos;
			float temf = (transform.position - GetMeshCenter()).magnitude;
			opos = transform.position;
			// Wall decor, ceiling items and items whose pivot lies within 0.01 of the mesh center
			// start from x and z zero at the current height.
			if (deitem.itemtype == ItemType.im_walldecor || temf <= 0.01f)
			{
				opos = new Vector3(0, transform.position.y, 0);
			}
			else if (deitem.itemtype == ItemType.im_ceiling)
			{
				opos = new Vector3(0, transform.position.y, 0);
			}

			GetRoomJiaJu();
		}
      

		Vector3 GetMeshCenter()
		{
			if (transform.GetComponent<MeshRenderer>())
				return transform.GetComponent<MeshRenderer>().bounds.center;
			return transform.position;
		}

		void GetRoomJiaJu()
		{
			gobjs.Clear();
			DecoratePlan decpl = deitem.decorateplan;
			// Other items are collected only while Ctrl is held; floor and ceiling are always
			// added last.
			if (InputManager.IsCtrl)
			{
				foreach (var item in decpl.decorateitems)
				{
					if (item.itemtype == ItemType.im_jiaju || item.itemtype == ItemType.im_ceiling || item.itemtype == ItemType.im_walldecor)
					{
						if (item.itemgameobj.layer != 22 && item != deitem)
						{
							gobjs.Add(item.itemgameobj);
						}
					}
				}
			}
			gobjs.Add(decpl.room.mfloor.mfloor);
			gobjs.Add(decpl.room.mceiling.mceiling);
		}

		public override void ExecuteBehavious()
		{
			if (forbit)
				return;
			if (InputManager.IsCtrl)
			{
				GetBound2();
				transform.position = GetInsidepos2();
			}
			else
			{
				GetBound();
				transform.position = GetInsidepos();
			}
			itembound = GetBound1(transform.gameObject);
			itemcenter = itembound.boundpos;
		}
		private void GetBound2()
		{
			itembound = GetBound1(transform.gameObject);
			// Half-height offset from the center, e.g. height 0.8 gives (0,0.4,0); negated for
			// ceiling items, zero for wall decor.
			temv = new Vector3(0, itembound.boundsize.y * 0.5f, 0);

			switch (deitem.itemtype)
			{
				case ItemType.im_walldecor:
					temv = Vector3.zero;
					break;
				case ItemType.im_ceiling:
					temv *= -1;
					break;
			}

			dir1 = ExVector.Abs(dir);
			Vector3 pos = transform.position;

			// The ray points the negative way if the item moved below opos on any axis.
			if (pos.x < opos.x || pos.y < opos.y || pos.z < opos.z)
			{
				dir1 *= -1;
			}

			int layer = transform.gameObject.layer;
			// Layer 2 is excluded by the mask, so the ray skips the item itself; the layer is
			// restored right after.
			transform.gameObject.layer = 2;
			PickerManager.RayHit(~((1 << 2) | (1 << 9) | (1 << 22) | (1 << 28)), itemcenter, dir1);
			transform.gameObject.layer = layer;

			// With no hit, vbound keeps its previous value.
			if (PickerManager.HitObj != null)
			{
				Vector3 center = PickerManager.Hitpoint;
				// For a unit axis dir1, this is a unit cube whose near face sits on the hit point.
				vbound = new Bound
				{
					boundpos = center + dir1 * 0.5f,
					boundsize = Vector3.one
				};
			}
		}

		Vector3 GetInsidepos2()
		{
			Vector3 offset = transform.position - vbound.boundpos + temv;
			// Minimum center distance per axis, e.g. hit cube 1 and item 2 give 1.5.
			Vector3 size = (vbound.boundsize + itembound.boundsize) * 0.5f;

			/// 处理 y轴
			/// 
			if (dir1.y > 0)
			{
				// Moving back past the last accepted position returns that position unchanged.
				if (transform.position.y < opos.y)
				{
					return opos;
				}

				if (offset.y > -size.y)
					offset.y = -size.y;
			}
			else if (dir1.y < 0)
			{
				if (transform.position.y > opos.y)
				{
					return opos;
				}
				if (offset.y < size.y)
					offset.y = size.y;
			}

			/// 处理x轴

			if (dir1.x < 0)
			{
				if (transform.position.x > opos.x)
				{
					return opos;
				}
				if (offset.x < size.x)
					offset.x = size.x;
			}
			else if (dir1.x > 0)
			{
				if (transform.position.x < opos.x)
				{
					return opos;
				}
				if (offset.x > -size.x)
					offset.x = -size.x;
			}
			/// 处理z 轴

			if (dir1.z > 0)
			{
				if (transform.position.z < opos.z)
				{
					return opos;
				}
				if (offset.z > -size.z)
					offset.z = -size.z;
			}
			else if (dir1.z < 0)
			{
				if (transform.position.z > opos.z)
				{
					return opos;
				}
				if (offset.z < size.z)
					offset.z = size.z;
			}
			// Stored as the reference for the next frame.
			opos = offset - temv + vbound.boundpos;
			return opos;
		}
		private Vector3 GetInsidepos()
		{
			// Nothing overlaps, so the move is accepted as it is.
			if (bound == null)
			{
				opos = transform.position;
				return opos;
			}


			Vector3 offset = transform.position - bound.boundpos + temv;
			Vector3 size = (bound.boundsize + itembound.boundsize) * 0.5f;

			if (dir.y > 0)
			{
				if (opos.y - transform.position.y > 0.0001f)
				{
					return opos;
				}


				if (offset.y > -size.y)
					offset.y = -size.y;
			}
			else if (dir.y < 0)
			{
				///上下不能超出边界
				if (transform.position.y - opos.y > 0.0001f)
				{
					return opos;
				}
				if (offset.y < size.y)
					offset.y = size.y;
			}
			else if (dir.x != 0 || dir.z != 0)
			{
				// Moving sideways with Ctrl sets the item on top of the bound.
				if (InputManager.IsCtrl)
					offset.y = size.y;
			}
			opos = offset - temv + bound.boundpos;
			return opos;
		}

		private Vector3 GetMaxpos(Vector3 dir, Vector3 maxpos)
		{
			if (dir.y != 0)
			{
				PickerManager.RayHit(~((1 << 2) | (1 << 9) | (1 << 22) | (1 << 28)), itembound.boundpos, dir);
				if (PickerManager.HitObj != null)
				{
					maxpos.y = PickerManager.Hitpoint.y;
				}

			}
			return maxpos;
		}

		void GetBound()
		{
			GetRoomJiaJu();

			itembound = GetBound1(transform.gameObject);
			temv = new Vector3(0, itembound.boundsize.y * 0.5f, 0);

			switch (deitem.itemtype)
			{
				case ItemType.im_walldecor:
					temv = Vector3.zero;
					break;
				case ItemType.im_ceiling:
					temv *= -1;
					break;
			}


			bounds.Clear();
			foreach (var item in gobjs)
			{
				// Every object here, floor and ceiling included, needs a BaseItemComponent, or
				// this throws.
				ItemType itype = item.GetComponent<BaseItemComponent>().decitem.itemtype;

				if (dir.y > 0)
				{
					/// 物体放在另外一个物体的顶部
					if (itype == ItemType.im_jiaju || itype == default(ItemType))
						continue;
				}
				if (dir.y < 0 || dir.x != 0 || dir.z != 0)
				{
					/// 物体放在地板上 或者左右
					if (itype == ItemType.im_ceiling || itype == ItemType.it_hungceiling)
						continue;
				}
				bound = GetBound1(item);

				if (IsProjectionOverlap(bound, itembound, transform.position + temv))
				{
					bounds.Add(bound);
					// Keeps only the first overlapping bound in gobjs order.
					break;
				}
			}

			if (bounds.Count == 0)
			{
				bound = null;
			}
			else
			{
				// Sorted by top face height: moving up picks the lowest, other dirs the highest.
				bounds.Sort((Bound a, Bound b) =>
				{
					float fa = a.boundpos.y + a.boundsize.y * 0.5f;
					float fb = b.boundpos.y + b.boundsize.y * 0.5f;
					return fa.CompareTo(fb);
				});

				if (dir.y > 0)
				{
					bound = bounds[0];
				}
				else if (dir.y < 0 || dir.x != 0 || dir.z != 0)
				{
					bound = bounds[bounds.Count - 1];
				}
			}

		}
		bool IsProjectionOverlap(Bound bound, Bound itembound, Vector3 pos)
		{
			Vector3 offset = pos - bound.boundpos;
			offset = ExVector.Abs(offset);
			Vector3 boundsize = (bound.boundsize + itembound.boundsize) * 0.5f;
			// Only the XZ footprint counts, with strict bounds; e.g. widths 2 and 1 overlap only
			// while the center gap is under 1.5.
			if (offset.x < boundsize.x && offset.z < boundsize.z)
			{
				return true;
			}
			return false;
		}

		Bound GetBound1(GameObject gameObject)
		{
			return new Bound
			{
				boundpos = gameObject.GetComponent<Collider>().bounds.center,
				boundsize = gameObject.GetComponent<Collider>().bounds.size
			};
		}

	}
}
