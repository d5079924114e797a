/*
 * Keeps a registry of doorway controllers for each plan and turns doorway records into scene
 * objects. Each doorway gets a flat 2D marker under the doorway parent. For 3D it also gets a box
 * under the door-box parent, plus front and back cut-out polygons on its wall and the wall
 * surfaces it crosses. ExecuteAdd and ExecuteDelete pair CreateDoorway with DeleteDoorway as
 * undo/redo steps, and those two keep the plan data, the registry and the operation log in step.
 * Lookups index by the current plan id, so each plan's inner dictionaries must already exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;

public class DoorwayManager : Singleton<DoorwayManager> {
	/// <summary>
	/// Outer key is the plan id and inner key is the doorway id; DoorwayView relies on the scene
	/// object's name matching the inner key.
	/// </summary>
	public Dictionary<string, Dictionary<string, DoorwayController>> doorways;
	/// <summary>
	/// Maps a wall face id to the wall id of the doorway most recently deleted from that face; a
	/// later deletion on the same face overwrites the entry.
	/// </summary>
	public Dictionary<string, string> deleteToCreate;

	private GameObject door_prefab;
	private GameObject cubeObj;

	public DoorwayManager() {

	}

	protected override void Init() {
		door_prefab = Resources.Load<GameObject>("Line/Prefabs/doorway");
		cubeObj = Resources.Load<GameObject>("Line/Prefabs/box");
		doorways = new Dictionary<string, Dictionary<string, DoorwayController>>();
		deleteToCreate = new Dictionary<string, string>();
	}

	/// <summary>
	/// Takes pos.x and pos.y as the plan's 2D coordinates, starts Size at zero and records the add
	/// as an undoable step.
	/// </summary>
	public void CreateDoorway(string id, DoorwayType type, Vector3 pos) {
		Doorway doorway = new Doorway() {
			Id = id,
			Type = (int)type,
			Position = new IVector2(pos.x, pos.y),
			Size = Vector3.zero
		};
		ExecuteAdd(doorway);
		// Passes the enum name of the type and a code chosen by type: "CK" for 10 and up, "MD"
		// below, so type 11 gives "CK".
		Singleton<DefaultDecorateManager>.Instance.AddDefaultRoomDecorate(string.Empty, id, Enum.GetName(typeof(DoorwayType), doorway.Type), doorway.Type >= 10 ? "CK" : "MD");
	}

	/// <summary>
	/// Also serves as a step callback; an id already in the plan is ignored, so a replayed create
	/// does not duplicate the doorway.
	/// </summary>
	public void CreateDoorway(Doorway doorway) {
		Doorway temp = HousePlanHelper.Plan.Doorways.Find(dw => dw.Id == doorway.Id);
		if (temp != null) return;

		HousePlanHelper.AddDoorway(doorway);
		InstantiateDoorway(doorway);
		Singleton<OperationHandler>.Instance.AddHandleDic(doorway.Id, new OperationHandler.Param(doorway, OperationHandler.HouseStruct.Doorway, OperationHandler.Operation.Create));
	}

	public void DeleteDoorway(Doorway doorway) {
		if ((!string.IsNullOrEmpty(doorway.WallId)) && Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(doorway.WallId)) {
			WallController wall = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][doorway.WallId];
			wall.RemoveWidget(doorway.Id);
		}
		// The doorway's WallId is overwritten with its wall face id, and the old wall id survives
		// only in deleteToCreate; a step that later re-creates this same object sees the face id.
		string wallFaceId = HousePlanHelper.GetWallFaceId(doorway.WallId);
		if (wallFaceId != null) {
			if (deleteToCreate.ContainsKey(wallFaceId)) {
				deleteToCreate[wallFaceId] = doorway.WallId;
			} else {
				deleteToCreate.Add(wallFaceId, doorway.WallId);
			}
			doorway.WallId = wallFaceId;
		}
		
		// Reconciles the operation log. If the first entry for this id is a Create, it appends a
		// Structural delete. If there is another entry, it raises Delete2DItem and drops the
		// entry. With no entry it only raises the event. In all three cases a Doorway Delete is
		// appended afterwards.
		if (DeleteDepend.addOperation) {
        	if (Singleton<OperationHandler>.Instance.HandleDic[HousePlanHelper.PlanInfo.Id].ContainsKey(doorway.Id)) {
        		if (Singleton<OperationHandler>.Instance.HandleDic[HousePlanHelper.PlanInfo.Id][doorway.Id][0].operation == OperationHandler.Operation.Create) {
        			Singleton<OperationHandler>.Instance.AddHandleDic(doorway.Id, new OperationHandler.Param(doorway, OperationHandler.HouseStruct.Structural, OperationHandler.Operation.Delete));
        		} else {
        			EventDispatcher.TriggerEvent<string, int>(MyEventType.Delete2DItem, doorway.Id, 0);
        			Singleton<OperationHandler>.Instance.HandleDic[HousePlanHelper.PlanInfo.Id].Remove(doorway.Id);
        		}
        	} else {
        		EventDispatcher.TriggerEvent<string, int>(MyEventType.Delete2DItem, doorway.Id, 0);
	        }
	        Singleton<OperationHandler>.Instance.AddHandleDic(doorway.Id, new OperationHandler.Param(doorway, OperationHandler.HouseStruct.Doorway, OperationHandler.Operation.Delete));
        }

		HousePlanHelper.RemoveDoorway(doorway);
		// Both objects are found by name, which InstantiateDoorway and CutOpen set to the doorway
		// id.
		Transform door = Singleton<DataController>.Instance.DoorwayParent.Find(doorway.Id);
		if (door != null) {
			GameObject.Destroy(door.gameObject);
		}
		door = Singleton<DataController>.Instance.DoorboxParent.Find(doorway.Id);
		if (door != null) {
			GameObject.Destroy(door.gameObject);
		}

		// The outer index throws if the plan has no entry; a missing doorway id only makes Remove
		// return false.
		doorways[HousePlanHelper.PlanInfo.Id].Remove(doorway.Id);
	}

	/// <summary>
	/// Dictionary.Add throws on a duplicate id, so the registry entry must be gone before a doorway
	/// is instantiated again.
	/// </summary>
	public void InstantiateDoorway(Doorway dorway) {
		GameObject obj = null;
		obj = GameObject.Instantiate<GameObject>(door_prefab, Vector3.zero, Quaternion.Euler(new Vector3(90, 0, 0)));
		doorways[HousePlanHelper.PlanInfo.Id].Add(dorway.Id, new DoorwayController(dorway, obj));
		// The name must equal the id, because DoorwayView and DeleteDoorway find the doorway by
		// name.
		obj.name = dorway.Id;
		obj.layer = GlobalValue.layerTo2D;
		obj.transform.parent = Singleton<DataController>.Instance.DoorwayParent;
		obj.AddComponent<DoorwayView>();
	}

	/// <summary>
	/// Types 0 to 3 are built as doors and 10 to 13 as windows; any other type creates nothing.
	/// </summary>
	public void Instantiate3DDoorway(Doorway doorway) {
		switch (doorway.Type) {
			case 0:
			case 1:
			case 2:
			case 3:
				Instantiate3DDoor(doorway);
				break;
			case 10:
			case 11:
			case 12:
			case 13:
				Instantiate3DWindow(doorway);
				break;
		}
	}

	private void Instantiate3DDoor(Doorway doorway) {
		// Doors stand on the floor, so the centre height is half the door height.
		float y = doorway.Size.Y * 0.5f;
		string wallFaceId = HousePlanHelper.Plan.Walls.Find(v => v.Id == doorway.WallId)?.WallFaceId;
		if (wallFaceId != null && Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id].ContainsKey(wallFaceId) && Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(doorway.WallId)) {
			WallController wall = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][doorway.WallId];
			WallSurfacesController line = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][wallFaceId];
			// The ray starts at the plan position, with X and Y mapped to world x and z, and runs
			// along the face normal. With a wall width of 0.24, the opening's centre lands 0.12
			// along it, or 0.115 when OldWall is set.
			Ray ray = new Ray(new Vector3(doorway.Position.X, y, doorway.Position.Y), line.normal);
			if (!HousePlanHelper.OldWall) {
				CutOpen(wall, line, doorway.Id, doorway.Type, ray.GetPoint(line.WallWidth * 0.5f), doorway.Size);
			} else {
				CutOpen(wall, line, doorway.Id, doorway.Type, ray.GetPoint(line.WallWidth * 0.5f - 0.005f), doorway.Size);
			}
			CheckOther(doorway, ray, line.normal, y, doorway.WallId, wallFaceId);
		}
	}

	private void Instantiate3DWindow(Doorway doorway) {
		// Type 11 sits on the floor like a door; the other window types are lifted by Distance, so
		// Size.Y 1.5 with Distance 0.9 gives a centre height of 1.65.
		float y = 0;
		if (doorway.Type == 11) {
			y = doorway.Size.Y * 0.5f;
		} else {
			y = doorway.Size.Y * 0.5f + doorway.Distance;
		}
		Wall temp = HousePlanHelper.Plan.Walls.Find(v => v.Id == doorway.WallId);
		// A window whose wall is no longer in the plan is removed without recording an undo step.
		if (temp == null) {
			DeleteDoorway(doorway);
			return;
		}
		string wallFaceId = temp.WallFaceId;
		if (Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id].ContainsKey(wallFaceId) && Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id].ContainsKey(doorway.WallId)) {
			WallController wall = Singleton<WallManager>.Instance.walls[HousePlanHelper.PlanInfo.Id][doorway.WallId];
			WallSurfacesController line = Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id][wallFaceId];
			Ray ray = new Ray(new Vector3(doorway.Position.X, y, doorway.Position.Y), line.normal);
			if (!HousePlanHelper.OldWall) {
				CutOpen(wall, line, doorway.Id, doorway.Type, ray.GetPoint(line.WallWidth * 0.5f), doorway.Size);
			} else {
				CutOpen(wall, line, doorway.Id, doorway.Type, ray.GetPoint(line.WallWidth * 0.5f - 0.005f), doorway.Size);
			}
			CheckOther(doorway, ray, line.normal, y, doorway.WallId, wallFaceId);
		}
	}

	/// <summary>
	/// Cuts an opening through both faces of a wall. The box's XY outline at center becomes the
	/// front polygon. Stepping one wall width against the "fr" plane's normal gives the back centre
	/// and the back polygon. Both polygons go to the wall and the surface. The door box is then
	/// placed at the midpoint between the two centres, and the faces are rebuilt.
	/// </summary>
	public void CutOpen(WallController wall, WallSurfacesController line, string id, int type, Vector3 center, Vector3 size) {
		GameObject obj = line.Obj.transform.Find("fr").gameObject;
		Cube c = new Cube(center, size, line.Model.Angle);
		Vector3 c1 = c.Center;
		Polygon pf1 = new Polygon(c.CutXY());
		MyPlane plane = obj.GetComponent<MyPlane>();
		Ray ray = new Ray(c1, -plane.normal);
		Vector3 c2;
		if (!HousePlanHelper.OldWall) {
			c2 = ray.GetPoint(line.WallWidth);
		} else {
			c2 = ray.GetPoint(line.WallWidth - 0.005f);
		}
		c = new Cube(c2, size, line.Model.Angle);
		Polygon pb1 = new Polygon(c.CutXY());
		wall.polygon_fr.Add(pf1);
		line.polygon_fr.Add(pf1);
		wall.polygon_bk.Add(pb1);
		line.polygon_bk.Add(pb1);
		
		// An empty id, as CheckOther passes, cuts the polygons without creating or moving a box.
		if (!string.IsNullOrEmpty(id)) {
			Transform temp = Singleton<DataController>.Instance.DoorboxParent.Find(id);
			if (temp) {
				temp.position = new Vector3((c1.x + c2.x) * 0.5f, (c1.y + c2.y) * 0.5f, (c1.z + c2.z) * 0.5f);
            	temp.rotation = Quaternion.Euler(new Vector3(0, -line.Model.Angle, 0));
				temp.localScale = c.Size;
			} else {
				GameObject g2 = GameObject.Instantiate<GameObject>(cubeObj, new Vector3((c1.x + c2.x) * 0.5f, (c1.y + c2.y) * 0.5f, (c1.z + c2.z) * 0.5f), Quaternion.Euler(new Vector3(0, -line.Model.Angle, 0)));
				g2.name = id;
				g2.transform.localScale = c.Size;
				g2.transform.parent = Singleton<DataController>.Instance.DoorboxParent;
				// For doors and type 11 the box's bottom face is hidden and lifted 0.002.
				if (type < 10 || type == 11) {
					Transform buttom = g2.transform.Find("box/Buttom");
					buttom.GetComponent<MeshRenderer>().enabled = false;
					buttom.localPosition = new Vector3(buttom.localPosition.x, buttom.localPosition.y + 0.002f, buttom.localPosition.z);  
				}
			}
		}
		// The wall's own face is rebuilt only when OldWall is false; the surface is rebuilt in
		// every case.
		if (!HousePlanHelper.OldWall) {
			wall.CreateWallFace();
		}
		line.CreateWallFace();
	}

	/// <summary>
	/// Same cut as the overload above, but only the wall surface receives the polygons and is
	/// rebuilt.
	/// </summary>
	public void CutOpen(WallSurfacesController line, string id, int type, Vector3 center, Vector3 size) {
		GameObject obj = line.Obj.transform.Find("fr").gameObject;
		Cube c = new Cube(center, size, line.Model.Angle);
		Vector3 c1 = c.Center;
		Polygon pf1 = new Polygon(c.CutXY());
		MyPlane plane = obj.GetComponent<MyPlane>();
		Ray ray = new Ray(c1, -plane.normal);
		Vector3 c2;
		if (!HousePlanHelper.OldWall) {
			c2 = ray.GetPoint(line.WallWidth);
		} else {
			c2 = ray.GetPoint(line.WallWidth - 0.005f);
		}
		c = new Cube(c2, size, line.Model.Angle);
		Polygon pb1 = new Polygon(c.CutXY());
		line.polygon_fr.Add(pf1);
		line.polygon_bk.Add(pb1);
		
		if (!string.IsNullOrEmpty(id)) {
			Transform temp = Singleton<DataController>.Instance.DoorboxParent.Find(id);
			if (temp) {
				temp.position = new Vector3((c1.x + c2.x) * 0.5f, (c1.y + c2.y) * 0.5f, (c1.z + c2.z) * 0.5f);
            	temp.rotation = Quaternion.Euler(new Vector3(0, -line.Model.Angle, 0));
				temp.localScale = c.Size;
			} else {
				GameObject g2 = GameObject.Instantiate<GameObject>(cubeObj, new Vector3((c1.x + c2.x) * 0.5f, (c1.y + c2.y) * 0.5f, (c1.z + c2.z) * 0.5f), Quaternion.Euler(new Vector3(0, -line.Model.Angle, 0)));
				g2.name = id;
				g2.transform.localScale = c.Size;
				g2.transform.parent = Singleton<DataController>.Instance.DoorboxParent;
				if (type < 10 || type == 11) {
					Transform buttom = g2.transform.Find("box/Buttom");
					buttom.GetComponent<MeshRenderer>().enabled = false;
					buttom.localPosition = new Vector3(buttom.localPosition.x, buttom.localPosition.y + 0.002f, buttom.localPosition.z);  
				}
			}
		}
		line.CreateWallFace();
	}

	/// <summary>
	/// Repeats the cut on every other wall surface that contains the doorway's position. The centre
	/// is placed half of that surface's width behind the ray origin, against the normal.
	/// </summary>
	private void CheckOther(Doorway doorway, Ray ray, Vector3 normal, float y, string wallId, string wallFaceId) {
		foreach (var item in Singleton<WallManager>.Instance.wallSurfaces[HousePlanHelper.PlanInfo.Id])
		{
			if (item.Value.Model.Id != wallFaceId && item.Value.PointInWall(doorway.Position)) {
				if (!HousePlanHelper.OldWall) {
					CutOpen(item.Value, string.Empty, -1, ray.GetPoint(-item.Value.WallWidth * 0.5f), doorway.Size);
				} else {
					CutOpen(item.Value, string.Empty, -1, ray.GetPoint(-item.Value.WallWidth * 0.5f + 0.005f), doorway.Size);
				}
			}
		}
	}

	/// <summary>
	/// Serves as the apply callback of modify steps; a null doorway or an unregistered id is
	/// ignored.
	/// </summary>
	public void Modify(Doorway doorway) {
		if (doorway == null) {
			return;
		}
		if (doorways[HousePlanHelper.PlanInfo.Id].ContainsKey(doorway.Id)) {
			doorways[HousePlanHelper.PlanInfo.Id][doorway.Id].Modity(doorway);
		}
	}

	/// <summary>
	/// The create runs before its step is recorded, while ExecuteDelete records its step before
	/// deleting.
	/// </summary>
	public void ExecuteAdd(Doorway doorway) {
		CreateDoorway(doorway);
		Step<Doorway> step = new Step<Doorway>(doorway, CreateDoorway, DeleteDoorway, false);
		HousePlanHelper.UndoRedo.AddStep(step);
		HousePlanHelper.Plan.Changed = true;
	}

	public void ExecuteDelete(Doorway doorway) {
		Step<Doorway> step = new Step<Doorway>(doorway, DeleteDoorway, CreateDoorway, false);
		HousePlanHelper.UndoRedo.AddStep(step);
		DeleteDoorway(doorway);
		HousePlanHelper.Plan.Changed = true;
	}

	/// <summary>
	/// Applies nothing itself; it only records source and expect in a step, logs a Modify and marks
	/// the plan changed.
	/// </summary>
	public void ExecuteModify(Doorway source, Doorway expect) {
		HousePlanHelper.UndoRedo.AddStep(new Step<Doorway>(source, expect, Modify, true));
		Singleton<OperationHandler>.Instance.AddHandleDic(expect.Id, new OperationHandler.Param(expect, OperationHandler.HouseStruct.Doorway, OperationHandler.Operation.Modify));
		HousePlanHelper.Plan.Changed = true;
	}

	public string DoorwayGetRoomId(string doorwayId) {
		// The indexer throws for an id not in the registry.
		Doorway doorway = doorways[HousePlanHelper.PlanInfo.Id][doorwayId].Model;
		if (doorway != null) {
			return DoorwayGetRoomId(doorway);
		} else {
			return string.Empty;
		}
	}

	/// <summary>
	/// Returns the first non-empty result of IsRoomWall in the rooms dictionary's enumeration
	/// order, or an empty string when no room claims the wall.
	/// </summary>
	public string DoorwayGetRoomId(Doorway doorway) {
		if (doorway.WallId == null) {
			return string.Empty;
		}
		string id = string.Empty;
		foreach (KeyValuePair<string, RoomController> room in Singleton<RoomManager>.Instance.rooms[HousePlanHelper.PlanInfo.Id]) {
			id = room.Value.IsRoomWall(doorway.WallId);
			if (!string.IsNullOrEmpty(id)) {
				break;
			}
		}
		return id;
	}
	
	/// <summary>
	/// May move a door onto the other wall that shares the same two endpoints. Windows and unshared
	/// walls are skipped, and the listed room names of both sides decide whether the door moves.
	/// When it moves, it is rotated unless AngleRotate % 2 is 1, and a Modify is logged unless
	/// loadBool is set.
	/// </summary>
	public void DoorwayDepend(Doorway d) {
    	if (d.Type >= 10) {
			return;
		}
		Wall wall = HousePlanHelper.Plan.Walls.Find(w => w.Id == d.WallId);
		List<Wall> walls = DataController.GetWall(new MyVector2<Vector2>(wall.StartVertex.Data, wall.EndVertex.Data));
		if (walls.Count == 1) {
			return;
		}
		Wall wall2;
		string roomName = HousePlanHelper.Plan.Rooms.Find(r => r.Walls.Contains(wall)).Name;
		if (roomName == "卫生间" || roomName == "阳台") {
			return;
		}
		string roomName2;
		if (walls[0] != wall) {
			wall2 = walls[0];
			roomName2 = HousePlanHelper.Plan.Rooms.Find(r => r.Walls.Contains(walls[0])).Name;
		} else {
			wall2 = walls[1];
			roomName2 = HousePlanHelper.Plan.Rooms.Find(r => r.Walls.Contains(walls[1])).Name;
		}
		if (roomName2 == "未命名" || roomName2 == "客餐厅" || roomName2 == "客厅") {
			return;
		}
		if (roomName2 == "卫生间" || roomName2 == "阳台" || roomName == "客餐厅" || roomName == "客厅") {
			// The flag is true when both walls start at the same vertex.
			doorways[HousePlanHelper.PlanInfo.Id][d.Id].ChangeWallId(wall2.Id, wall.StartVertex.Data == wall2.StartVertex.Data);
			if (d.AngleRotate % 2 != 1) {
				doorways[HousePlanHelper.PlanInfo.Id][d.Id].Rotate();
			}
			if (!Singleton<DataGenerator>.Instance.loadBool) {
				Singleton<OperationHandler>.Instance.AddHandleDic(d.Id, new OperationHandler.Param(d,OperationHandler.HouseStruct.Doorway,OperationHandler.Operation.Modify));
			}
		}
	}
}

/// <summary>
/// Forwards collision callbacks to the controller registered under this object's name in the
/// current plan.
/// </summary>
public class DoorwayView : MonoBehaviour {
	private void OnCollisionStay(Collision other) {
		Singleton<DoorwayManager>.Instance.doorways[HousePlanHelper.PlanInfo.Id][name].OnCollisionStay(other);
	}
}
