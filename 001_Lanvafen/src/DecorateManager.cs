/*
 * Places catalogue goods into the rooms of a house model from drag-and-drop and menu actions, and
 * runs room-wide decorating passes. A drop starts with a ray cast through PickerManager under a
 * layer mask chosen from the goods' layer. The hit object and the room are then narrowed by layer,
 * by name ("doorbox", "bk", "floor") and by structural-part id. The result becomes either a
 * DecoData (DecorateItemGenerator) or a DecorateItem (DecorateCreator), and the room's
 * decorateplan turns it into a Command, which is pushed on the plan's command manager. curhitpoint
 * is shared state: each ray writes it, and DecorateCreator, GetInitPos and the progress view read
 * it afterwards, so it must be set before they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using House;
using House.Wall;
using Lanvafen.MelvoVio.Models;
using Room = XM.Room;
using UnityEngine;
using WELDAREX.Extand;

public class DecorateManager
{
	public bool isreadconfig;
	/// <summary>
	/// Indexed by layer number minus 10, giving the surface named in the drop hint; for example,
	/// layer 12 reads entry 2. It covers layers 10 through 21, and entries 5 and 11 are empty.
	/// </summary>
	public string[] layername = new string[]
	{
		"地面",
		"门洞",
		"墙面",
		"窗框",
		"天花板",
		string.Empty,
		"顶角线",
		"踢脚线",
		"阳台",
		"窗台",
		"窗帘",
		string.Empty
	};
	private HouseType housetype;
	private RoomsManager roomsmanager;
	public static bool AKeyDecorate;
	/// <summary>
	/// Last hit point from PickerManager. Each ray in this class overwrites it, and CreateCopy adds
	/// an offset to it.
	/// </summary>
	public Vector3 curhitpoint;
	/// <summary>
	/// Set only by SampleRoomDataUpgrade. PlanDataUpgrade reads sroomcenter and sroomsize to
	/// convert saved positions.
	/// </summary>
	public static float sversion;
	public static Vector3 sroomsize;
	public static Vector3 sroomcenter;

	public DecorateManager()
	{
	}

	public DecorateManager(HouseType ht, RoomsManager rm)
	{
		this.housetype = ht;
		this.roomsmanager = rm;
	}

	/// <summary>
	/// Coroutine over all rooms. A room marked Isfirst gets its default goods applied at once,
	/// without yielding. Any other room waits one frame before RoomDecorate rebuilds it. Isfirst is
	/// then cleared for every room, so a second run rebuilds each room by name.
	/// </summary>
	public IEnumerator IEStartDecorate()
	{
		foreach (Room room in this.roomsmanager.Rooms)
		{
			if (room.Isfirst)
			{
				List<Goods> defaultGoods = DefaultDecorateData.GetDefaultGoods(room);
				foreach (Goods decitem in defaultGoods)
				{
					room.decorateplan.DefauleDecorate(decitem);
				}
			}
			else
			{
				yield return null;
				room.RoomDecorate(room.roomname);
			}
			room.Isfirst = false;
		}
		yield break;
	}

	/// <summary>
	/// Waits a frame, applies default goods if the room has never been decorated, then has
	/// RenewRoom rebuild every item in it.
	/// </summary>
	public IEnumerator UpdateRoomDecorate(string roomid)
	{
		yield return null;
		PickerManager.LayerMask = -513;
		Room room = this.roomsmanager.FindRoom(roomid);
		if (room.Isfirst)
		{
			List<Goods> list = DefaultDecorateData.GetDefaultGoods(room);
			foreach (Goods decitem in list)
			{
				room.decorateplan.DefauleDecorate(decitem);
			}
			room.Isfirst = false;
		}
		this.RenewRoom(roomid);
		yield break;
	}

	/// <summary>
	/// Handles a catalogue drag released along the ray. It returns "error" when the layer name
	/// resolves to 0 or the drop misses a required surface. It returns an empty string when the
	/// floor re-cast lands on bare floor or misses, and "sucess" when a command was made for the
	/// room containing the hit point.
	/// </summary>
	public string UIDragToDecorate1(GoodsItem arg1, Ray ray)
	{
		int num = LayerMask.NameToLayer(arg1.Layer);
		if (num == 0)
		{
			return "error";
		}
		PickerManager.LayerInit();
		if (num == 11 || num == 13 || num == 19 || num == 20 || (arg1.ResType < 10 && num == 10))
		{
			PickerManager.LayerMask = -268435969;
		}
		else
		{
			PickerManager.LayerMask = -268446209;
		}
		PickerManager.RayHit(ray);
		Transform transform = PickerManager.HitTram;
		this.curhitpoint = PickerManager.Hitpoint;
		// Model goods (ResType above 10) are checked against another layer than their own: TJ, DJ
		// and CL against 12, YT against 10, CT against 13. Later checks compare the hit object's
		// layer with this remapped num.
		if (arg1.ResType > 10)
		{
			if (arg1.Layer == "TJ" || arg1.Layer == "DJ" || arg1.Layer == "CL")
			{
				num = 12;
			}
			if (arg1.Layer == "YT")
			{
				num = 10;
			}
			if (arg1.Layer == "CT")
			{
				num = 13;
			}
		}
		else if (transform && arg1.Layer == "DD" && transform.gameObject.layer != 14)
		{
			// Texture goods on layer DD keep a hit only when it lies on layer 14; any other hit
			// counts as a miss.
			transform = null;
		}
		string text = string.Empty;
		if (transform)
		{
			string structuralPartId = HousePlanHelper.GetStructuralPartId(transform.gameObject);
			if (structuralPartId != null)
			{
				text = HousePlanHelper.GetStructuralPartAttachId(structuralPartId);
			}
			// Texture goods (ResType 3 or less) dropped on a doorbox keep the hit whatever its
			// layer.
			if (arg1.ResType <= 3 && transform.name.Contains("doorbox"))
			{
				text = this.GetRoomname(transform);
			}
			else if (transform.gameObject.layer != num && arg1.Layer != "DD" && arg1.Layer != "CL")
			{
				// A hit on the wrong layer is dropped unless it is a structural part. DD and CL
				// goods skip this layer test.
				if (structuralPartId == null)
				{
					transform = null;
				}
			}
			else if (num == 11 || num == 13)
			{
				text = this.GetRoomname(transform);
			}
			else if (num == 12)
			{
				// Layer-12 goods need a wall id. On a doorbox, that is the doorbox's own wall if
				// the hit normal equals its b_face normal, otherwise the adjoining wall the
				// doorbox lies on. Any other object uses its parent's name. With no id the drop
				// misses; otherwise, unless a structural part was hit, the target becomes the
				// house's Walls/<id> child.
				string text2 = string.Empty;
				if (transform.name.Contains("doorbox"))
				{
					WALL wall = (transform.parent.parent.GetComponent<BaseItemComponent>() as WallItem).wall;
					// Unity's Vector3 == treats vectors within a tiny distance as equal, so small
					// float noise in the normal still matches.
					if (wall.b_face.Normal == PickerManager.Hitnormal)
					{
						text2 = wall.wpm.id;
					}
					else
					{
						// When several adjoining walls pass IsBelongToWall, the last one in
						// closewallids wins.
						foreach (string wallid in (wall as SimpleWall1).closewallids)
						{
							Map_Side mside = this.housetype.FindWall(wallid).mside;
							if (DecorateManager.IsBelongToWall(transform.position, mside))
							{
								text2 = wallid;
							}
						}
					}
				}
				else
				{
					text2 = transform.parent.name;
				}
				if (text2 == string.Empty)
				{
					transform = null;
				}
				else if (structuralPartId == null)
				{
					// Transform.Find returns null when no child has that path, which turns the
					// drop into a miss below.
					transform = this.housetype.HouseObj.transform.Find("Walls/" + text2);
				}
			}
			if (transform && transform.GetComponent<BaseItemComponent>() != null)
			{
				text = this.GetRoomname(transform);
			}
		}
		// For layers above 10 a miss ends the drop with a hint naming layername[num - 10].
		// Layer-10 goods instead re-cast 10 units straight down, on layer 10 only, to find the
		// floor item beneath.
		if (!transform)
		{
			if (num > 10)
			{
				DataManager.ShowInfo(string.Format("请将该商品拖放到{0}上!", this.layername[num - 10]));
				return "error";
			}
			if (num == 10)
			{
				PickerManager.RayHit(1024, this.curhitpoint, Vector3.down * 10f);
				this.curhitpoint = PickerManager.Hitpoint;
				transform = PickerManager.HitTram;
				// A miss leaves HitTram null, and like the bare floor it places nothing.
				if (!transform || transform.name == "floor")
				{
					return string.Empty;
				}
				text = transform.GetComponent<BaseItemComponent>().decitem.itemroomname;
			}
		}
		// The room comes from the hit point here, not from text.
		this.DecorateCommandGenerator(arg1, transform.gameObject, this.roomsmanager.FindRoomByPoint(this.curhitpoint), false);
		return "sucess";
	}

	/// <summary>
	/// Same selection as UIDragToDecorate1, with three differences. Holding Ctrl also picks the
	/// wider mask. The room name starts from the hit point and is overridden by the hit object's
	/// room. A name that FindRoom cannot resolve returns "error".
	/// </summary>
	public string UIDragToDecorate2(GoodsItem arg1, Ray ray)
	{
		int num = LayerMask.NameToLayer(arg1.Layer);
		if (num == 0)
		{
			return "error";
		}
		PickerManager.LayerInit();
		int num2 = 272630276;
		if (num == 11 || num == 13 || num == 19 || num == 20 || InputManager.IsCtrl)
		{
			PickerManager.LayerMask = ~num2;
		}
		else
		{
			// Unless the goods go on layer 11, 13, 19 or 20 or Ctrl is held, bits 2048 and 8192
			// (layers 11 and 13) are also removed, so the ray passes through those layers.
			PickerManager.LayerMask = ~(num2 | 2048 | 8192);
		}
		PickerManager.RayHit(ray);
		Transform transform = PickerManager.HitTram;
		this.curhitpoint = PickerManager.Hitpoint;
		if (transform)
		{
			Debug.Log(transform.name);
		}
		if (arg1.ResType > 10)
		{
			if (arg1.Layer == "TJ" || arg1.Layer == "DJ" || arg1.Layer == "CL")
			{
				num = 12;
			}
			if (arg1.Layer == "YT")
			{
				num = 10;
			}
			if (arg1.Layer == "CT")
			{
				num = 13;
			}
		}
		else if (transform && arg1.Layer == "DD" && transform.gameObject.layer != 14)
		{
			transform = null;
		}
		string text = string.Empty;
		Room room = this.roomsmanager.FindRoomByPoint(this.curhitpoint);
		if (room != null)
		{
			text = room.roomname;
		}
		if (transform)
		{
			string structuralPartId = HousePlanHelper.GetStructuralPartId(transform.gameObject);
			if (arg1.ResType <= 3 && transform.name.Contains("doorbox"))
			{
				text = this.GetRoomname(transform);
			}
			else if (transform.gameObject.layer != num && arg1.Layer != "DD" && arg1.Layer != "CL")
			{
				if (structuralPartId == null)
				{
					transform = null;
				}
			}
			else if (num == 11 || num == 13)
			{
				text = this.GetRoomname(transform);
			}
			else if (num == 12)
			{
				string text2 = string.Empty;
				if (transform.name.Contains("doorbox"))
				{
					WALL wall = (transform.parent.parent.GetComponent<BaseItemComponent>() as WallItem).wall;
					if (wall.b_face.Normal == PickerManager.Hitnormal)
					{
						text2 = wall.wpm.id;
					}
					else
					{
						foreach (string wallid in (wall as SimpleWall1).closewallids)
						{
							Map_Side mside = this.housetype.FindWall(wallid).mside;
							if (DecorateManager.IsBelongToWall(transform.position, mside))
							{
								text2 = wallid;
							}
						}
					}
				}
				else
				{
					text2 = transform.parent.name;
				}
				if (text2 == string.Empty)
				{
					transform = null;
				}
				else if (structuralPartId == null)
				{
					transform = this.housetype.HouseObj.transform.Find("Walls/" + text2);
				}
			}
		}
		if (!transform)
		{
			if (num > 10)
			{
				DataManager.ShowInfo(string.Format("请将该商品拖放到{0}上!", this.layername[num - 10]));
				return "error";
			}
			if (num == 10)
			{
				PickerManager.RayHit(1024, this.curhitpoint, Vector3.down * 10f);
				this.curhitpoint = PickerManager.Hitpoint;
				transform = PickerManager.HitTram;
				if (!transform || transform.name == "floor")
				{
					return string.Empty;
				}
				text = transform.GetComponent<BaseItemComponent>().decitem.itemroomname;
			}
		}
		// The final text decides the room, so a name that matches no room stops here with "error".
		room = this.roomsmanager.FindRoom(text);
		if (room == null)
		{
			return "error";
		}
		this.DecorateCommandGenerator(arg1, transform.gameObject, room, false);
		return "sucess";
	}

	/// <summary>
	/// Casts with the Ctrl- or layer-dependent mask, applies the same model-goods layer remap and
	/// hands the hit object to UIDragToDecorate3. It makes no hit-layer checks of its own; PreBuild
	/// inside DecorateCreator decides whether the object is acceptable. It returns an empty string
	/// in every case, so the placement outcome is not reported to the caller.
	/// </summary>
	public string DragPicked(GoodsItem arg1, Ray ray)
	{
		int num = LayerMask.NameToLayer(arg1.Layer);
		if (num == 0)
		{
			return "error";
		}
		int num2 = -1874853372;
		PickerManager.LayerInit();
		if (num == 11 || num == 13 || num == 19 || num == 20 || InputManager.IsCtrl)
		{
			PickerManager.LayerMask = ~num2;
		}
		else
		{
			PickerManager.LayerMask = ~(num2 | 2048 | 8192);
		}
		PickerManager.RayHit(ray);
		Transform transform = PickerManager.HitTram;
		this.curhitpoint = PickerManager.Hitpoint;
		if (!transform)
		{
			return string.Empty;
		}
		if (arg1.ResType > 10)
		{
			if (arg1.Layer == "TJ" || arg1.Layer == "DJ" || arg1.Layer == "CL")
			{
				num = 12;
			}
			if (arg1.Layer == "YT")
			{
				num = 10;
			}
			if (arg1.Layer == "CT")
			{
				num = 13;
			}
		}
		this.UIDragToDecorate3(arg1, transform.gameObject, num, false);
		return string.Empty;
	}

	/// <summary>
	/// Builds the item, then produces its command; goodslayer only feeds the hint message. With
	/// Global.OperationScheme at 1, a preview box is placed first and command creation is handed to
	/// Common.Coroutine(300, ...). In that case "sucess" is returned before the command exists.
	/// </summary>
	public string UIDragToDecorate3(GoodsItem arg1, GameObject attchob, int goodslayer, bool replace)
	{
		DecorateItem decorateItem = this.DecorateCreator(arg1, attchob, replace);
		if (decorateItem == null)
		{
			DataManager.ShowInfo(string.Format("请将该商品拖放到{0}上!", this.layername[goodslayer - 10]));
			return "error";
		}
		Room room = this.roomsmanager.FindRoom(decorateItem.itemroomname);
		if (room == null)
		{
			return "error";
		}
		if (Global.OperationScheme == 1)
		{
			DecorateManager.NewPickedObj.PickTest(arg1, this.curhitpoint, room);
			Common.Coroutine(300, delegate()
			{
				this.DecorateCommandGenerator1(decorateItem, attchob, replace);
			});
		}
		else
		{
			this.DecorateCommandGenerator1(decorateItem, attchob, replace);
		}
		return "sucess";
	}

	/// <summary>
	/// Maps the goods layer, then lets GetLayer rewrite the attach object, the layer and the face
	/// tag (default "bk"). DecoratePlan.DecorateFactory builds the item from the goods type. The
	/// item is then filled with the room at curhitpoint, the face tag and the goods data.
	/// Non-texture items also get relativepos from GetInitPos.
	/// </summary>
	private DecorateItem DecorateCreator(GoodsItem goods, GameObject attchob, bool replace)
	{
		int num = DecorateManager.LayerMaping(goods.Layer);
		string itemwf = "bk";
		DecorateManager.GetLayer(goods, ref attchob, ref num, ref itemwf);
		DecorateItem decorateItem = DecoratePlan.DecorateFactory(DecorateManager.GetGoodstype(goods.ResType), num);
		// A true PreBuild means attchob is not acceptable. Only floor goods (layer 10) recover, by
		// re-casting down onto the floor; all others, and a re-cast that misses, yield null.
		if (decorateItem.PreBuild(attchob, num))
		{
			if (num != 10)
			{
				return null;
			}
			PickerManager.RayHit(1024, this.curhitpoint, Vector3.down * 10f);
			this.curhitpoint = PickerManager.Hitpoint;
			if (!PickerManager.HitTram)
			{
				return null;
			}
			attchob = PickerManager.HitTram.gameObject;
		}
		// PointInRoom never returns null; outside every room it gives a new Room, and that Room's
		// roomname is used.
		decorateItem.itemroomname = this.PointInRoom(this.curhitpoint).roomname;
		decorateItem.itemwf = itemwf;
		decorateItem.InitItemData(goods, attchob, num, replace);
		if (!(decorateItem is TextureItem))
		{
			decorateItem.relativepos = this.GetInitPos(attchob, decorateItem.itemroomname, replace, decorateItem.itemlayer);
		}
		return decorateItem;
	}

	/// <summary>
	/// With Ctrl held, wall textures (layer 12, objtype 3 or less) dropped anywhere but a doorbox
	/// go onto every wall face of the room as one macro command. A null command pushes nothing and
	/// shows no progress.
	/// </summary>
	private void DecorateCommandGenerator1(DecorateItem item, GameObject attchob, bool replace)
	{
		Room room = this.roomsmanager.FindRoom(item.itemroomname);
		Command command = new Command();
		if (InputManager.IsCtrl && item.itemlayer == 12 && item.itemobjtype <= 3 && !attchob.name.Contains("doorbox"))
		{
			command = this.BatchDecorate1(item, room);
		}
		else
		{
			command = this.DecorateItemGenerator1(item, attchob, room, replace);
		}
		if (command == null)
		{
			return;
		}
		Common.GetPlan(this.housetype.houseid).commandmanager.OnPush(command);
		BundleProgressView.Show(this.curhitpoint, ConfigHelper.WebConfig.BundlePath + item.itempath);
	}

	/// <summary>
	/// Makes one item per wall face. The face whose wall id equals the item's frame reuses the item
	/// itself; every other face gets a Clone. Each item gets a fresh id from Common.SetID and its
	/// frame set to the face's wall, then adds one sub-command.
	/// </summary>
	private Command BatchDecorate1(DecorateItem item, Room room)
	{
		MacroCommand macroCommand = new MacroCommand();
		foreach (WallFace wallFace in room.WallFaces)
		{
			DecorateItem decorateItem = new DecorateItem();
			if (item.itemframe != wallFace.ownwall.wpm.id)
			{
				decorateItem = (DecorateItem)item.Clone();
			}
			else
			{
				decorateItem = item;
			}
			decorateItem.itemid = Common.SetID();
			decorateItem.itemframe = wallFace.ownwall.wpm.id;
			macroCommand.AddCommand(this.DecorateItemGenerator1(decorateItem, wallFace.ownwall.wall, room, false));
		}
		return macroCommand;
	}

	/// <summary>
	/// attchob is not passed on; the room's plan builds the command from the item alone.
	/// </summary>
	private Command DecorateItemGenerator1(DecorateItem item, GameObject attchob, Room room, bool replace)
	{
		return room.decorateplan.DecorateItemGenerator2(item, true, replace);
	}

	/// <summary>
	/// Casts against the goods layer alone (1 &lt;&lt; num), treating TJ, DJ and CL as 12 and YT as
	/// 10. ResType-3 textures re-cast with 10240, adding 1024 for DM and 4096 for QM.
	/// </summary>
	public void UIGragToDecorate(GoodsItem arg1, Ray ray)
	{
		int num = LayerMask.NameToLayer(arg1.Layer);
		if (arg1.Layer == "TJ" || arg1.Layer == "DJ" || arg1.Layer == "CL")
		{
			num = 12;
		}
		if (arg1.Layer == "YT")
		{
			num = 10;
		}
		PickerManager.RayHit(1 << num, ray);
		this.curhitpoint = PickerManager.Hitpoint;
		Transform transform = PickerManager.HitTram;
		Debug.Log(arg1.ResType);
		if (arg1.ResType == 3)
		{
			int mask = 10240;
			if (arg1.Layer == "DM")
			{
				mask = 1024 | mask;
			}
			if (arg1.Layer == "QM")
			{
				mask = 4096 | mask;
			}
			PickerManager.RayHit(mask, ray);
			transform = PickerManager.HitTram;
		}
		if (arg1.Layer == "DM" && arg1.ResType == 11)
		{
			// When a DM model's ray first meets layer 11 or 12, the drop is refused and num
			// becomes 10, so the hint reads layername[0].
			int mask2 = 7168;
			PickerManager.RayHit(mask2, ray);
			if (PickerManager.HitTram && (PickerManager.HitObj.layer == 12 || PickerManager.HitObj.layer == 11))
			{
				transform = null;
				num = 10;
			}
		}
		if (!transform)
		{
			// Layers below 10 have no layername entry, so those misses end silently.
			if (num >= 10)
			{
				DataManager.ShowInfo(string.Format("请将该商品拖放到{0}上!", this.layername[num - 10]));
			}
			return;
		}
		// Goods other than DM and DD find their room by casting 100 units straight down on layer
		// 10, from 0.1 in front of the hit surface. If that lands on the plain "floor" object, it
		// retries from 0.5 behind the surface.
		if (arg1.Layer != "DM" && arg1.Layer != "DD")
		{
			Vector3 hitpoint = PickerManager.Hitpoint;
			Vector3 hitnormal = PickerManager.Hitnormal;
			Vector3 origin = hitpoint + hitnormal * 0.1f;
			num = 1024;
			PickerManager.RayHit(num, origin, 100f * Vector3.down);
			if (PickerManager.HitObj.name == "floor")
			{
				origin = hitpoint + hitnormal * -0.5f;
				PickerManager.RayHit(num, origin, 100f * Vector3.down);
			}
		}
		string name = PickerManager.HitObj.name;
		Debug.Log(name);
		// The room name is the text after the first '_'; for example, "floor_kitchen" gives
		// FindRoom("kitchen"). Hits on any other name place nothing.
		if (name.Contains("floor_") || name.Contains("ceiling_"))
		{
			this.DecorateCommandGenerator(arg1, transform.gameObject, this.roomsmanager.FindRoom(name.Split(new char[]
			{
				'_'
			})[1]), false);
		}
	}

	/// <summary>
	/// GoodsItem counterpart of DecorateCommandGenerator1. With Ctrl held, QM textures (ResType 3
	/// or less) not on a doorbox go to every wall face; the progress view loads goods.Bundle.
	/// </summary>
	private void DecorateCommandGenerator(GoodsItem goods, GameObject attchob, Room room, bool replace)
	{
		Command command = new Command();
		if (InputManager.IsCtrl && goods.Layer == "QM" && goods.ResType <= 3 && !attchob.name.Contains("doorbox"))
		{
			command = this.BatchDecorate(goods, room);
		}
		else
		{
			command = this.DecorateItemGenerator(goods, attchob, room, replace);
		}
		if (command == null)
		{
			return;
		}
		Common.GetPlan(this.housetype.houseid).commandmanager.OnPush(command);
		BundleProgressView.Show(this.curhitpoint, ConfigHelper.WebConfig.BundlePath + goods.Bundle);
	}

	/// <summary>
	/// Each wall face builds its own DecoData, attached to that face's wall object.
	/// </summary>
	private Command BatchDecorate(GoodsItem goods, Room room)
	{
		MacroCommand macroCommand = new MacroCommand();
		foreach (WallFace wallFace in room.WallFaces)
		{
			macroCommand.AddCommand(this.DecorateItemGenerator(goods, wallFace.ownwall.wall, room, false));
		}
		return macroCommand;
	}

	/// <summary>
	/// Returns null for goods without a layer name, and the caller then pushes nothing. initPos is
	/// computed before GetLayer, so it uses the original attach object and layer. GetLayer may then
	/// swap attchob for a structural part and move the hit object's name into wf.
	/// </summary>
	private Command DecorateItemGenerator(GoodsItem goods, GameObject attchob, Room room, bool replace)
	{
		int num = DecorateManager.LayerMaping(goods.Layer);
		if (num == 0)
		{
			return null;
		}
		string wf = "bk";
		Vector3 initPos = this.GetInitPos(attchob, room.roomname, replace, num);
		DecorateManager.GetLayer(goods, ref attchob, ref num, ref wf);
		string text = DecorateManager.FittingProc(goods);
		DecoData decoData = new DecoData();
		decoData.CreateItem(goods.Id.ToString(), num, goods.ResType, goods.Bundle, string.Empty, attchob.name, wf, room.roomname, goods.Size, Vector3.one, initPos, Vector3.zero, goods.StyleId, goods.ModelConfig, goods.SortId, text);
		return room.decorateplan.DecorateItemGenerator1(decoData, DecorateManager.GetGoodstype(goods.ResType), true, replace);
	}

	/// <summary>
	/// Serialises parts as "id,styleId;" each; for example, parts 5/2 and 7/1 give "5,2;7,1;". The
	/// parts are also cached through GlobalValue.CacheAddOns. No parts gives an empty string.
	/// </summary>
	public static string FittingProc(GoodsItem goods)
	{
		string text = string.Empty;
		if (goods.Parts.Count != 0)
		{
			foreach (GoodsItem goodsItem in goods.Parts)
			{
				text = text + goodsItem.Id + ",";
				text = text + goodsItem.StyleId + ";";
			}
			GlobalValue.CacheAddOns(goods.Parts);
		}
		return text;
	}

	/// <summary>
	/// Uses curhitpoint, or the picked object's position when replacing. Layer 11 uses the attach
	/// object's own position either way. The point is then converted by the room's plan. An unknown
	/// room gives Vector3.zero.
	/// </summary>
	public Vector3 GetInitPos(GameObject attchob, string roomid, bool replace, int layer)
	{
		Room room = this.roomsmanager.FindRoom(roomid);
		if (room == null)
		{
			return Vector3.zero;
		}
		Vector3 rpos = (!replace) ? this.curhitpoint : GameobjectManager.Curpickedobj.transform.position;
		rpos = ((layer != 11) ? rpos : attchob.transform.position);
		return DecorateManager.GetInitPos(room, rpos);
	}

	public static Vector3 GetInitPos(Room room, Vector3 pos)
	{
		return room.decorateplan.InCaculateRealPos(pos);
	}

	/// <summary>
	/// Textures (ResType 3 or less) on a doorbox, or under an object named box, move to layer 100
	/// if they were on 10 and to 102 otherwise. A structural part overrides this with 104, keeps
	/// the hit object's name in wf and switches attchob to the part. For other goods, the
	/// virtuallight name gives 110, and the sort-id aliases MBS and CBS give 121 and 122; the alias
	/// check runs last and wins.
	/// </summary>
	private static void GetLayer(GoodsItem goods, ref GameObject attchob, ref int layer, ref string wf)
	{
		if (goods.ResType <= 3)
		{
			if (attchob.name.Contains("doorbox") || WELDAREX.Extand.ExGameObject.GetParentWithName(attchob, "box"))
			{
				layer = ((layer == 10) ? 100 : 102);
			}
			string structuralPartId = HousePlanHelper.GetStructuralPartId(attchob.gameObject);
			if (structuralPartId != null)
			{
				wf = attchob.name;
				attchob = HousePlanHelper.GetStructuralPart(structuralPartId).gameObject;
				layer = 104;
			}
		}
		else
		{
			if (goods.Name == "virtuallight")
			{
				layer = 110;
			}
			string aliasBySortId = ConfigHelper.GetAliasBySortId(goods.SortId);
			if (!string.IsNullOrEmpty(aliasBySortId))
			{
				if (aliasBySortId == "MBS")
				{
					layer = 121;
				}
				if (aliasBySortId == "CBS")
				{
					layer = 122;
				}
			}
		}
	}

	public void OneKeyDecorate(string roomid, float version, Vector2 roomsize)
	{
		Room room = this.roomsmanager.FindRoom(roomid);
		room.OneKeyDecorate(roomid, roomsize);
	}

	/// <summary>
	/// An empty name shows an info prompt and changes nothing.
	/// </summary>
	public void RotateRoomDecorate(string roomname)
	{
		if (string.IsNullOrEmpty(roomname))
		{
			DataManager.ShowInfo("请选择房间");
			return;
		}
		this.roomsmanager.FindRoom(roomname).DecorateRotate();
	}

	/// <summary>
	/// Builds a transient goods record for a light: lighttype 0 uses the point-light bundle,
	/// anything else the spot-light bundle. ResType 11 sends it down the model path, and its Name
	/// makes GetLayer choose layer 110. It returns the new item's id, or null when the camera ray
	/// hits nothing.
	/// </summary>
	public string VirtualLight(int lighttype)
	{
		GoodsItem goods = new GoodsItem
		{
			Id = -1001,
			Layer = "DD",
			ResType = 11,
			Bundle = ((lighttype != 0) ? "Re:Perfab/spotlight/spot" : "Re:Perfab/pointlight/point"),
			Name = "virtuallight",
			Size = Vector3.one,
			Parts = new List<GoodsItem>()
		};
		// Lights are placed where the main camera's ray lands, on the object it hits. PointInRoom
		// is called before the hit check and does not depend on it.
		PickerManager.HitObj = PickerManager.RayHit(Camera.main, -268435969);
		Room room = this.PointInRoom(PickerManager.Hitpoint);
		this.curhitpoint = PickerManager.Hitpoint;
		if (!PickerManager.HitObj)
		{
			return null;
		}
		DecorateItem item = this.DecorateCreator(goods, PickerManager.HitObj, false);
		return this.DecorateItemGenerator1(item, null, room, false).Decitem.itemid;
	}

	/// <summary>
	/// Creates the fitting on attch and returns the item taken from the generated command. The
	/// command is not pushed to the command manager.
	/// </summary>
	internal DecorateItem CreateFitting(Room room, GameObject attch, string item)
	{
		GoodsItem fittingGoods = DataManager.GetFittingGoods(item);
		Debug.Log(item + ",,," + attch.name);
		DecorateItem item2 = this.DecorateCreator(fittingGoods, attch, false);
		return this.DecorateItemGenerator1(item2, attch, room, false).Decitem;
	}

	/// <summary>
	/// curhitpoint is shifted by pos before DecorateCreator, so the copy's room and relative
	/// position come from the shifted point. The attach object is whatever the camera ray hit.
	/// </summary>
	internal DecorateItem CreateCopy(GoodsItem goods, string item, Vector3 pos)
	{
		PickerManager.HitObj = PickerManager.RayHit(Camera.main, -268435969);
		Room room = this.PointInRoom(PickerManager.Hitpoint);
		this.curhitpoint = PickerManager.Hitpoint + pos;
		DecorateItem item2 = this.DecorateCreator(goods, PickerManager.HitObj, false);
		return this.DecorateItemGenerator1(item2, null, this.roomsmanager.FindRoom(item2.itemroomname), false).Decitem;
	}

	/// <summary>
	/// Returns the first room, in Rooms order, whose roomvectors polygon contains the point.
	/// </summary>
	private Room PointInRoom(Vector3 point)
	{
		Room result = new Room();
		foreach (Room room in this.roomsmanager.Rooms)
		{
			if (Common.IsInsidePolygon(point, room.roomvectors))
			{
				result = room;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// A null or empty id clears every room; otherwise only the named room. An unknown id falls
	/// through ClearDecorate's null check.
	/// </summary>
	public void ClearDecorates(string roomid)
	{
		if (string.IsNullOrEmpty(roomid))
		{
			foreach (Room room in this.roomsmanager.Rooms)
			{
				this.ClearDecorate(this.roomsmanager.FindRoom(room.roomname));
			}
		}
		else
		{
			this.ClearDecorate(this.roomsmanager.FindRoom(roomid));
		}
	}

	private void ClearDecorate(Room room)
	{
		if (room != null)
		{
			room.ClearDecorate();
		}
	}

	public void RemoveAItem(string itemid)
	{
		this.FindAItem(itemid).itemgameobj.GetComponent<BaseItemComponent>().Remove();
	}

	/// <summary>
	/// Linear search over every room's items by itemid. The first match in room order wins, and
	/// null means no match.
	/// </summary>
	public DecorateItem FindAItem(string itemname)
	{
		foreach (Room room in this.roomsmanager.Rooms)
		{
			foreach (DecorateItem decorateItem in room.decorateplan.decorateitems)
			{
				if (decorateItem.itemid == itemname)
				{
					return decorateItem;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the "door" child of the first wall's doorway with this id, or null.
	/// </summary>
	public GameObject FindADoor(string doorwayid)
	{
		foreach (WinDoorWall winDoorWall in this.housetype.walls)
		{
			if (winDoorWall.FindDoorway(doorwayid) != null)
			{
				return winDoorWall.FindDoorway(doorwayid).doorwinbox.FindChild("door");
			}
		}
		return null;
	}

	public DoorWay FindADoorWay(string doorwayid)
	{
		foreach (WinDoorWall winDoorWall in this.housetype.walls)
		{
			if (winDoorWall.FindDoorway(doorwayid) != null)
			{
				return winDoorWall.FindDoorway(doorwayid);
			}
		}
		return null;
	}

	/// <summary>
	/// Acts only while GameobjectManager.Furniture is set. A non-empty oldid first makes that item
	/// the current furniture and picked object. The goods are then placed in replace mode on the
	/// object named by the item's frame, so GetInitPos uses the picked object's position.
	/// </summary>
	public void ReplaceDecorateItem(GoodsItem arg1, string oldid)
	{
		if (GameobjectManager.Furniture)
		{
			if (oldid != string.Empty)
			{
				GameobjectManager.Furniture.decitem = this.FindAItem(oldid);
				GameobjectManager.Curpickedobj = this.FindAItem(oldid).itemgameobj;
			}
			this.UIDragToDecorate3(arg1, GameObject.Find(GameobjectManager.Furniture.decitem.itemframe), LayerMask.NameToLayer(arg1.Layer), true);
		}
	}

	/// <summary>
	/// Stores the new centre and size, with the height set to the storey height. Each direct child
	/// on layer 8 then recomputes its position, so the size must be set before ResetPos runs.
	/// </summary>
	public void DragSide(string roomid, Vector2 center, Vector2 size)
	{
		Room room = this.roomsmanager.FindRoom(roomid);
		room.center = Common.V2ToV3(center);
		room.roomsize = Common.V2ToV3(size);
		room.roomsize.y = this.housetype.storeyheight;
		foreach (object obj in room.room.transform)
		{
			Transform transform = (Transform)obj;
			if (transform.gameObject.layer == 8)
			{
				transform.GetComponent<FurnitureItem>().decitem.ResetPos();
			}
		}
	}

	public void RenewRoom(string roomid)
	{
		Room room = this.roomsmanager.FindRoom(roomid);
		if (room == null)
		{
			return;
		}
		// Walks the items from last to first, so the loop indices stay valid if an item leaves the
		// list while it is renewed.
		for (int i = room.decorateplan.decorateitems.Count - 1; i >= 0; i--)
		{
			room.decorateplan.decorateitems[i].RenewDecorate();
		}
		room.isrenew = false;
	}

	private void EndDecorate()
	{
		if (Main.CurState == ViewState.VTopView)
		{
			this.housetype.PreDestroy();
		}
	}

	/// <summary>
	/// A doorbox gives the room id of the WallItem two levels up. A "bk" face on layer 12 resolves
	/// recursively through Walls/&lt;parent name&gt;. Anything else uses its own BaseItemComponent.
	/// </summary>
	private string GetRoomname(Transform attchob)
	{
		if (attchob.name.Contains("doorbox"))
		{
			return (attchob.parent.parent.GetComponent<BaseItemComponent>() as WallItem).roomid;
		}
		if (attchob.name == "bk" && attchob.gameObject.layer == 12)
		{
			return this.GetRoomname(this.housetype.HouseObj.transform.Find("Walls/" + attchob.parent.name));
		}
		return attchob.GetComponent<BaseItemComponent>().roomid;
	}

	/// <summary>
	/// Initialises the PolygonWithRect singleton from the sides and calls GetMaxRect. It then reads
	/// centre and size from its A, with the height set to the house height, and stores them with
	/// the version in the static fields. PlanDataUpgrade reads those fields, so they must be set
	/// before it runs, as here.
	/// </summary>
	public static Vector3 SampleRoomDataUpgrade(List<Map_Side> sides, string currenroomid, float version, List<Vector3> _vectors)
	{
		ISingleton<PolygonWithRect>.Instance.Init(sides);
		ISingleton<PolygonWithRect>.Instance.GetMaxRect();
		ISingleton<PolygonWithRect>.Instance.A._size.y = DataManager.GetHouseHeight();
		DecorateManager.sroomcenter = ISingleton<PolygonWithRect>.Instance.A._center;
		DecorateManager.sroomsize = ISingleton<PolygonWithRect>.Instance.A._size;
		DecorateManager.sversion = version;
		if (version == 1f)
		{
			DecorateManager.PlanDataUpgrade(currenroomid, _vectors.ToArray());
		}
		return ISingleton<PolygonWithRect>.Instance.A._size;
	}

	/// <summary>
	/// Rewrites each saved item position of the room. The position is scaled with half the polygon
	/// size, offset by the polygon centre, converted against sroomcenter and sroomsize, and saved.
	/// </summary>
	public static void PlanDataUpgrade(string id, Vector3[] vectors)
	{
		foreach (Goods goods in ((List<Goods>)DataManager.GetData("GetRoomItems", new object[]
		{
			id
		})))
		{
			Vector3 position = goods.Position;
			position = ExVector.Mul(position, Common.GetSize(vectors) * 0.5f);
			position = Common.GetCenter(vectors) + position;
			position = Common.InCaculateRealPos(position, DecorateManager.sroomcenter, DecorateManager.sroomsize);
			DataManager.SaveItem(goods.Id, position);
		}
	}

	/// <summary>
	/// 0 gives null, 11 and above gives GameObject, and everything else gives Texture2D; for
	/// example, 3 gives Texture2D and 11 gives GameObject.
	/// </summary>
	public static Type GetGoodstype(int type)
	{
		if (type == 0)
		{
			return null;
		}
		if (type >= 11)
		{
			return typeof(GameObject);
		}
		return typeof(Texture2D);
	}

	/// <summary>
	/// A null or empty name gives 0, which callers read as no layer; otherwise Unity's NameToLayer
	/// is used, which returns -1 for undefined names.
	/// </summary>
	public static int LayerMaping(string layer)
	{
		if (string.IsNullOrEmpty(layer))
		{
			return 0;
		}
		return LayerMask.NameToLayer(layer);
	}

	/// <summary>
	/// Measures the angle at doorpos between the two wall ends, rounded up to whole degrees. A
	/// point on the segment gives 180; 169.2 rounds to 170 and still counts as on the wall.
	/// </summary>
	public static bool IsBelongToWall(Vector3 doorpos, Map_Side side)
	{
		Vector3 a = side.vertex1.XYZ(1);
		Vector3 a2 = side.vertex2.XYZ(1);
		a -= doorpos;
		a2 -= doorpos;
		float num = Mathf.CeilToInt(Vector3.Angle(a, a2));
		return num >= 170f;
	}

	/// <summary>
	/// Calls SwitchApi on the first BaseItemComponent in the hit object or its children.
	/// </summary>
	internal void RightClick()
	{
		int num = 272630276;
		PickerManager.RayHit(~num);
		GameObject hitObj = PickerManager.HitObj;
		if (hitObj)
		{
			hitObj.GetComponentInChildren<BaseItemComponent>().SwitchApi();
		}
	}

	/// <summary>
	/// Holds one preview box in static fields. PickTest creates it, and Destroy removes it and
	/// reports its room-relative position.
	/// </summary>
	internal class NewPickedObj
	{
		private static GameObject go;

		private static Room room;

		/// <summary>
		/// Only goods with ResType above 3 get a preview. The prefab mesh is stretched to the goods
		/// size times 0.01: x and y vertices move to plus or minus half size by sign. Vertices with
		/// z above 0.5 move to full depth, and those at exactly 0.5 move to 0. For example, Size
		/// (200,100,50) gives x ±1, y ±0.5 and far z 0.5.
		/// </summary>
		public static void PickTest(GoodsItem arg1, Vector3 curpoint, Room _room)
		{
			if (arg1.ResType > 3)
			{
				DecorateManager.NewPickedObj.go = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Perfab/000"));
				// MeshFilter.mesh returns this instance's own mesh copy, so the prefab's shared
				// mesh is not reshaped.
				Vector3[] vertices = DecorateManager.NewPickedObj.go.GetComponent<MeshFilter>().mesh.vertices;
				Vector3 vector = arg1.Size;
				vector *= 0.01f;
				Vector3 vector2 = new Vector3(0f, 0f, 0.5f);
				for (int i = 0; i < vertices.Length; i++)
				{
					if (vertices[i].x - vector2.x > 0f)
					{
						vertices[i].x = vector.x * 0.5f;
					}
					if (vertices[i].x - vector2.x < 0f)
					{
						vertices[i].x = -vector.x * 0.5f;
					}
					if (vertices[i].y - vector2.y > 0f)
					{
						vertices[i].y = vector.y * 0.5f;
					}
					if (vertices[i].y - vector2.y < 0f)
					{
						vertices[i].y = -vector.y * 0.5f;
					}
					if (vertices[i].z - vector2.z > 0f)
					{
						vertices[i].z = vector.z;
					}
					if (vertices[i].z - vector2.z == 0f)
					{
						vertices[i].z = 0f;
					}
				}
				DecorateManager.NewPickedObj.go.GetComponent<MeshFilter>().mesh.vertices = vertices;
				DecorateManager.NewPickedObj.go.transform.position = curpoint;
				DecorateManager.NewPickedObj.go.AddComponent<TestItemComponent>().roomid = _room.roomname;
				DecorateManager.NewPickedObj.go.transform.parent = GameObject.Find("Main").transform;
				DecorateManager.NewPickedObj.room = _room;
				Global.OperationScheme = 1;
			}
		}

		/// <summary>
		/// When a preview exists, returns its position converted by its room's plan, then disables
		/// its component and destroys it. Otherwise rpos comes back unchanged.
		/// </summary>
		public static Vector3 Destroy(Vector3 rpos)
		{
			Vector3 result = rpos;
			if (DecorateManager.NewPickedObj.go)
			{
				result = DecorateManager.GetInitPos(DecorateManager.NewPickedObj.room, DecorateManager.NewPickedObj.go.transform.position);
				DecorateManager.NewPickedObj.go.GetComponent<TestItemComponent>().OnDisable();
				UnityEngine.Object.Destroy(DecorateManager.NewPickedObj.go);
			}
			return result;
		}
	}
}
