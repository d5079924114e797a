/*
 * Extends SimpleWall1 with the door and window openings stored in wpm.doorways. It keeps one
 * DoorWay per opening in doors and a fill light beside window openings. CreateWall builds the base
 * wall, creates a DoorWay for every stored DoorFrame and works out walltype; on walls with
 * openings it then shapes each box and places its light. The doorframe field is shared state:
 * InitDoorway, CreateDoorway and ChangeDoorWay set it right before a DoorWay reads it back, so
 * each DoorWay sees only the opening being handled. Openings are added from a Doorway model or by
 * copying an existing DoorWay, and are removed by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.MelvoVio.Models;
namespace House.Wall
{
    public class WinDoorWall : SimpleWall1
    {
        /// <summary>
        /// Fixed sill used when placing fill lights, regardless of each opening's own sillheight.
        /// </summary>
        public const float SillHeight = 0.9f;
        public const float WinHeader = 0.5f;
        public const float DoorHeight = 2.2f;
        public int doorwayindex;
        public int doortype;
        public string doorid;

        public float doorangle;
        public bool doormirror;
        /// <summary>
        /// One DoorWay per opening in creation order; the CreateDoorway overloads rely on the
        /// newest one being last.
        /// </summary>
        public List<DoorWay> doors = new List<DoorWay>();
        public WinDoorType walltype= WinDoorType.Wall;
        public DoorFrame doorframe;

        public WinDoorWall() { }
        /// <summary>
        /// A "doors" child is made here only when the stored data already has openings; the
        /// CreateDoorway methods create it on demand otherwise.
        /// </summary>
        public WinDoorWall(Map_Side ms):base()
        {
            InitWallParm(ms);
            InstantiateWall();
            if (wpm.doorways.Count > 0 && !wall.transform.Find("doors"))
            {
                GameObject doors = new GameObject("doors");
                doors.transform.parent = wall.transform;
            }
        }
        public override void CreateWall()
        {
            base.CreateWall();
            //判断是否有门窗数据
            if(wpm.doorways.Count>0)
                foreach (DoorFrame doorway in wpm.doorways)
                    InitDoorway(doorway);
            //设置墙体类型
            SetWalltype();
            // Boxes are shaped and lit only after walltype is known; a wall left as Wall has no
            // openings to shape.
            if (walltype!=WinDoorType.Wall)
            {
                foreach (var d in doors)
                {
                    d.InitDoorWay();
                    SetAddslight(d);
                }
            }
        }
        public override void Destroy()
        {
            // The wall object goes first, then each opening's box and light; DeleteDoor skips
            // boxes that are already gone.
            base.Destroy();
            foreach (var d in doors)
                d.DeleteDoor();
            doors.Clear();
        }
  
        /// <summary>
        /// 创建门窗
        /// </summary>
        /// <param name="doorway"></param>
        internal void InitDoorway(DoorFrame doorway)
        {
            // doorid and doorframe must be set before the DoorWay constructor, which reads both
            // through this wall.
            doorid = doorway.id;
            doorframe = doorway;
            DoorWay dr= new DoorWay(this);
            doors.Add(dr);
            
            // A door-type opening marks the wall as a door wall; window openings leave walltype
            // unchanged here, and SetWalltype settles it later.
            if (doorframe.doortype < (int)DoorType.PXWin)
            {
                walltype = WinDoorType.WallDoor;
            }
        }
        internal void CreateDoorway(Doorway doorway1)
        {
            // An id already present on this wall is ignored, so repeated calls do not add the same
            // opening twice.
            if(FindDoorway("doorbox_"+doorway1.Id)!=null)
                    return;
            if (!wall.transform.Find("doors"))
            {
                GameObject doorgo = new GameObject("doors");
                doorgo.transform.parent = wall.transform;
            }
            doorframe = DataManager.Doorway2Frame(doorway1);
            // The frame goes onto the map side's list, and also onto this wall's list when
            // wpm.doorways is a different list, so the two stay in step.
            mside.wpm.doorways.Add(doorframe);
            if (wpm.doorways != mside.wpm.doorways)
                wpm.doorways.Add(doorframe);
            InitDoorway(doorframe);
            // InitDoorway appends, so the last entry is the new opening; it is shaped and lit at
            // once rather than waiting for CreateWall.
            doors[doors.Count - 1].InitDoorWay();
            SetAddslight(doors[doors.Count - 1]);
        }
        internal void CreateDoorway(DoorWay doorway1)
        {
            if (!wall.transform.Find("doors"))
            {
                GameObject doorgo = new GameObject("doors");
                doorgo.transform.parent = wall.transform;
            }
            // Copies an existing DoorWay's data into a new frame on this wall and carries its room
            // id across.
            doorframe = DoorWay2Frame(doorway1);
            mside.wpm.doorways.Add(doorframe);
            if (wpm.doorways != mside.wpm.doorways)
                wpm.doorways.Add(doorframe);
            InitDoorway(doorframe);
            doors[doors.Count - 1].InitDoorWay();
            SetAddslight(doors[doors.Count - 1]);
            // Set after shaping; the setter forwards the id to the opening's DoorHead.
            doors[doors.Count - 1].Roomid = doorway1.Roomid;
        }
        internal void RemoveDoorWay(string id)
        {
            //删除管理类中的数据
            var dw = doors.Find(d=> { return d.doorwayid.Contains(id); });
            if (dw != null)
            {
                doors.Remove(dw);
                // wpm.doorways is then pointed at the side's list, so the two share one list from
                // here on.
                mside.wpm.doorways.Remove(mside.wpm.doorways.Find(sd => sd.id == id));
                wpm.doorways = mside.wpm.doorways;
                SetWalltype();
            }
            //删除场景中的数据
            else if (wall.transform.Find("doors") && wall.transform.Find("doors").Find("doorbox_" + id))
            {
                var s = "doorbox_" + id + "door"; //Find Ldoor at upper wall
                var bd = wall.transform.Find("doors").Find(s).GetChild(0);
                if (bd)
                {
                    var watmp = ((WinDoorItem)bd.GetComponent<DoorItem>().decitem).wall as WinDoorWall;
                    dw = watmp.FindDoorway(s);
                }
            }
            // Whichever DoorWay was found loses its box and light; the scene-only branch leaves
            // doors and the stored frames untouched.
            if (dw != null)
                dw.DeleteDoor();
        }

        internal DoorWay ChangeDoorWay(Doorway doorway1)
        {
            // Matches by substring of the id; doorframe is replaced before DoorWay.ChangeDoorWay
            // reads it back from this wall.
            var dr = doors.Find(d => { return d.doorwayid.Contains(doorway1.Id); });
            doorframe = DataManager.Doorway2Frame(doorway1);
            dr.ChangeDoorWay(this);
            // An existing light is moved to the new centre and re-ranged without changing its
            // rotation; otherwise SetAddslight decides whether to create one.
            if (dr.addslight)
            {
                var pos = dr.doorpos + ((int)dr.doortype >= (int)DoorType.PXWin && dr.doortype != DoorType.LDWin ?
                    new Vector3(0, SillHeight, 0) : Vector3.zero);
                pos += new Vector3(0, dr.doorheight*0.5f, 0f);
                Vector3 d = -GetWallFace("bk").Normal;
                d = d.normalized;
                dr.addslight.transform.position = pos;
                SetAddslight(dr.addslight, pos, d);
            }
            else
                SetAddslight(dr);
            return dr;
        }
        /// <summary>
        /// Exact match on the full doorwayid, unlike the substring matches in RemoveDoorWay and
        /// ChangeDoorWay.
        /// </summary>
        internal DoorWay FindDoorway(string id)
        {
            foreach (var door in doors)
                if (door.doorwayid == id)
                    return door;
            return null;
        }
        internal GameObject FindDoorwayObj(string id)
        {
            var d = WELDAREX.Extand.ExGameObject.FindChild(WELDAREX.Extand.ExGameObject.Child(wall, "doors"), id);
            return d; ;
        }

        internal void SetRoomid(string roomid)
        {
            // Sets the wall's own room id, then copies it to every opening and, through them, to
            // each DoorHead.
            Roomid = roomid;
            foreach (var d in doors)
                d.Roomid = Roomid;
        }

        void SetWalltype()
        {
            // Any door-type opening gives WallDoor, otherwise WallWin; no openings give Wall.
            if (doors.Count > 0)
            {
                walltype = WinDoorType.WallWin;
                foreach (var d in doors)
                {
                    if (d.doortype < DoorType.PXWin)
                        walltype = WinDoorType.WallDoor;
                }
                if (walltype != WinDoorType.WallDoor)
                    walltype = WinDoorType.WallWin;
            }
            else
                walltype = WinDoorType.Wall;
        }


        void SetAddslight(DoorWay door)
        {
            // Door types get no fill light.
            if (door.doortype < DoorType.PXWin)
                return;
            var file = "/Lights/FilllightSFX";
            // The light sits at mid-height of the opening, counted from the fixed SillHeight:
            // doorpos y 0 and height 1.2 give 0.9 + 0.6 = 1.5. LDWin counts from doorpos itself.
            var pos = door.doorpos + ((int)door.doortype>=(int)DoorType.PXWin && door.doortype!= DoorType.LDWin ?
                new Vector3(0, SillHeight, 0) : Vector3.zero);
            pos += new Vector3(0, door.doorheight * 0.5f, 0f);
            Vector3 d = -GetWallFace("bk").Normal;
            d = d.normalized;
            // A light is placed only when the object found below a point one wall width along d,
            // on layer mask 1<<10, is named "floor".
            if (GetNearby(1<<10, pos + d*WallWidth) == "floor")
            {
                var path = Global.FilllightPath;
                GameObject go;
                // Takes the part of doorwayid between its first and second underscores, so
                // "doorbox_12" gives "12".
                var lightid = door.doorwayid.Split('_')[1];
                // The light is named by the opening's own id. An existing one is moved and
                // re-aimed instead of duplicated.
                if (!GameObject.Find(HouseType.House + file).transform.Find(lightid))
                {
                    go = Common.Instantiate(path);
                    go.name = lightid;
                    go.transform.position = pos;
                    float angle = WELDAREX.Extand.ExVector.Angle(go.transform.forward, d);
                    // Yaw is the angle from the prefab's forward axis to d, plus a quarter turn.
                    go.transform.localEulerAngles = new Vector3(0, angle + 90, 0);
                    go.transform.parent = GameObject.Find(HouseType.House + file).transform;
                    door.addslight = go;
                }
                else
                {
                    go = GameObject.Find(HouseType.House + file).transform.Find(lightid).gameObject;
                    go.transform.position = pos;
                    float angle = WELDAREX.Extand.ExVector.Angle(go.transform.forward, d);
                    go.transform.localEulerAngles = new Vector3(0, angle + 90, 0);
                }
                SetAddslight(go, pos, d);
            }
        }
        void SetAddslight(GameObject Addslight, Vector3 ori, Vector3 dir)
        {
            // The probe starts at wall-top height above the given floor position.
            ori.y = wallheight;
            // The value is the hit distance on layer mask 1<<12 going against dir, capped at 10,
            // and it becomes the spotlight range.
            float angle = GetOppositeDistance(ori, dir);
            if (angle > 10)
                angle = 10;
            Addslight.transform.Find("Spotlight").GetComponent<Light>().range = angle;
            Addslight.transform.Find("Spotlight").GetComponent<Light>().spotAngle = 175;
            Addslight.transform.Find("Spotlight").GetComponent<Light>().intensity = 1f * 1.1f;
            Addslight.transform.Find("Spotlight").GetComponent<Light>().shadowNearPlane = 0.45f;
        }
        float GetOppositeDistance(Vector3 ori, Vector3 dir)
        {
            int layer = 1 << 12;
            RaycastHit hit;
            PickerManager.RayHit(layer, ori, -dir,out hit);
            return hit.distance;
        }
        string GetNearby(int layer, Vector3 ori)
        {
            var go = PickerManager.Instance.GetNearby(layer, ori, new Vector3(0, -100f, 0));
            return go.name;
        }
        /// <summary>
        /// Rebuilds a DoorFrame from a live DoorWay, taking the id from doorwayid after its prefix.
        /// </summary>
        DoorFrame DoorWay2Frame(DoorWay doorway1)
        {
            return new DoorFrame()
            {
                id = doorway1.doorwayid.Split('_')[1],
                doorpos = doorway1.doorpos,
                doorwidth = doorway1.doorwidth,
                doorheight = doorway1.doorheight,
                sillheight = doorway1.sillheight,
                doortype = (int)doorway1.doortype,
                doorangle = doorway1.doorangle,
                doormirror = doorway1.mirror
            };
        }
    }
}
