/*
 * Wraps one door or window opening as a box mesh placed inside a wall. The constructor reuses or
 * instantiates the box object and parents it under the wall's "doors" child. It then sorts the
 * mesh vertices into left/right, top/bottom and front/back index lists against the collider
 * centre. InitDoorData copies size, type and placement from the owning WinDoorWall's current
 * doorframe. InitDoorWay then snaps each vertex group to half the width, half the wall thickness
 * and the height rule for the opening type, writes the mesh back, resizes the box collider, and
 * places and rotates the box. The vertices are grouped only once, so later resizes only move
 * vertices that already exist.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
namespace House.Wall
{
    public class DoorWay
    {
        public bool mirror;
        public DoorType doortype;
        //门窗盒子
        public GameObject doorwinbox;
        public GameObject addslight;
        public string doorwayid;

        public Vector3 doorpos;
        public float doorwidth, doorthickness;
        public float doorheight = 2.1f, sillheight = 0.9f, doorheader = 0.5f;

        public float angle, doorangle;
        public int rotatecount;//以绕着y轴(0,1,0)旋转四分之一圈所需旋转次数

        public DoorFrame doorframe;

        private string roomid;
        internal string wallid;
        /// <summary>
        /// isdeleded is set by DeleteDoor once the box object is destroyed, and nothing in this
        /// class clears it.
        /// </summary>
        internal bool isouthome, isdeleded;
        private Mesh mesh;
        /// <summary>
        /// Working copy of the box mesh vertices, edited in place by InitDoorWay and written back
        /// by SetDoor; it stays null when the box has no MeshFilter.
        /// </summary>
        private Vector3[] doorVertices;
        private Vector3[] vertices;

        private DoorHead dh ;

        /// <summary>
        /// Collider bounds centre in the box's local space, taken before any resize; it is the
        /// split point for the six vertex index lists.
        /// </summary>
        private Vector3 localcenter;
        /// <summary>
        /// Index lists into doorVertices. Each vertex lands in exactly one list of each pair, and a
        /// coordinate equal to the centre counts as left, bottom or back.
        /// </summary>
        List<int> doortop = new List<int>();
        List<int> doorbottom = new List<int>();
        List<int> doorfront = new List<int>();
        List<int> doorback = new List<int>();
        List<int> doorleft = new List<int>();
        List<int> doorright = new List<int>();

        public DoorWay() { }
        public DoorWay(WinDoorWall wdwall)
        {
            //创建门窗盒子
            doorwayid = "doorbox_" + wdwall.doorid;
            wallid = wdwall.wpm.id;
            if (wdwall.FindDoorwayObj(doorwayid) != null)
            {
                doorwinbox = wdwall.FindDoorwayObj(doorwayid);
                localcenter = doorwinbox.transform.InverseTransformPoint(doorwinbox.GetComponent<Collider>().bounds.center);
            }
            else
            {
                doorwinbox = MonoBehaviour.Instantiate<GameObject>(Resources.Load<GameObject>(Global.DoorWayPath));
                localcenter = doorwinbox.transform.InverseTransformPoint(doorwinbox.GetComponent<Collider>().bounds.center);
            }
            // Named by doorwayid, so FindDoorwayObj on the wall can find the same box again under
            // "doors".
            doorwinbox.transform.parent = wdwall.wall.transform.Find("doors");
            doorwinbox.name = doorwayid;
            // Grouping reads the mesh before any resize; the constructor itself does not reshape
            // the box, which is left to InitDoorWay.
            GetVertices();
            InitDoorData(wdwall);
            // Created last, so the Roomid setter can forward to it; until then dh is null and the
            // setter only stores the value.
            dh = new DoorHead(wdwall.doorid);
        }

        internal string Roomid
        {
            get => roomid;
            set
            {
                roomid = value;
                if (dh != null)
                    dh.SetPamrm(roomid);
            }
        }


        /// <summary>
        /// Re-reads dimensions from the wall's doorframe field, so the caller must set it to the
        /// new data first; then it reshapes and repositions the box.
        /// </summary>
        internal void ChangeDoorWay(WinDoorWall winDoorWall)
        {
            InitDoorData(winDoorWall);
            InitDoorWay();
        }
        void GetVertices()
        {
            // Without a MeshFilter the index lists stay empty and doorVertices stays null.
            if (doorwinbox.GetComponent<MeshFilter>() == null)
                return;
            doorVertices = doorwinbox.GetComponent<MeshFilter>().mesh.vertices;
            for (int i = 0; i < doorVertices.Length; i++)
            {
                // For a unit cube centred on localcenter at the origin, vertex (0.5, -0.5, 0.5)
                // goes to right, bottom and front.
                if (doorVertices[i].x > localcenter.x)//right
                    doorright.Add(i);
                else // left
                    doorleft.Add(i);
                if (doorVertices[i].y > localcenter.y)//top
                    doortop.Add(i);
                else
                    doorbottom.Add(i);
                if (doorVertices[i].z > localcenter.z)//front
                    doorfront.Add(i);
                else
                    doorback.Add(i);
            }
        }        
        /// <summary>
        /// Reads from wdwall.doorframe rather than from a frame argument, so that field must point
        /// at this opening when this is called.
        /// </summary>
        void InitDoorData(WinDoorWall wdwall)
        {
            doorframe = wdwall.doorframe;
            doorpos = wdwall.doorframe.doorpos;
            doorwidth = wdwall.doorframe.doorwidth;
            doorheight = wdwall.doorframe.doorheight;
            sillheight = wdwall.doorframe.sillheight;
            doortype = (DoorType)wdwall.doorframe.doortype;
            doorangle = wdwall.doorframe.doorangle;
            mirror = wdwall.doorframe.doormirror ;
            // Box depth follows the wall's width, so the box spans the full wall thickness.
            doorthickness = wdwall.wpm.width;
            angle = wdwall.angle;
            // With wallheight 2.9, sill 0.9 and height 1.5, doorheader comes out as 0.5.
            doorheader = wdwall.wallheight - sillheight - doorheight;
            // Types from PXWin upward in DoorType order are treated as windows here, and their
            // boxes go to layer 13.
            if ((int)doortype >= (int)DoorType.PXWin)
                doorwinbox.layer = 13;
        }
        public void InitDoorWay()
        {
            // The box is centred on its origin in x and z: width 0.9 and thickness 0.2 put the
            // sides at ±0.45 and the faces at ±0.1.
            foreach (int i in doorfront)
            {
                doorVertices[i].z = doorthickness * 0.5f;
            }
            foreach (int i in doorback)
            {
                doorVertices[i].z = -doorthickness * 0.5f;
            }
            foreach (int i in doorright)
            {
                doorVertices[i].x = doorwidth * 0.5f;
            }
            foreach (int i in doorleft)
            {
                doorVertices[i].x = -doorwidth * 0.5f;
            }
            SetDoorHeight();
            SetDoor();
        }
        void SetDoorHeight()
        {
            // Window types other than LDWin start at the sill: sill 0.9 and height 1.5 give y from
            // 0.9 to 2.4. LDWin and door types run from 0 up to doorheight.
            if ((int)doortype >= (int)DoorType.PXWin && doortype != DoorType.LDWin)//平窗
            {
                foreach (int i in doortop)
                {
                    doorVertices[i].y = sillheight + doorheight;
                }
                foreach (int i in doorbottom)
                {
                    doorVertices[i].y = sillheight;
                }
            }
            else if (doortype == DoorType.LDWin)//落地
            {
                foreach (int i in doortop) { doorVertices[i].y = doorheight; }
                foreach (int i in doorbottom) { doorVertices[i].y = 0f; }
            }
            else
            {
                foreach (int i in doortop) { doorVertices[i].y = doorheight; }
                foreach (int i in doorbottom) { doorVertices[i].y = 0f; }
            }
        }
        //设置门窗盒子
        void SetDoor()
        {
            // Unity's mesh.vertices returns a copy, so the edited array has to be assigned back as
            // a whole before bounds are recalculated.
            doorwinbox.GetComponent<MeshFilter>().mesh.vertices = doorVertices;
            doorwinbox.GetComponent<MeshFilter>().mesh.RecalculateBounds();
            SetDoorCollider();
            SetDoorPosition();
        }

        void SetDoorCollider()
        {
            // The centre comes from the x/y extent of the front vertices: x in [-0.45, 0.45] and y
            // in [0.9, 2.4] give centre (0, 1.65, 0). The size adds 0.01 of depth beyond the wall
            // thickness.
            Vector2[] vs = GetMinMaxXY(doorVertices, doorfront.ToArray());
            float w = vs[1].x - vs[0].x;
            float h = vs[1].y - vs[0].y;
            float cy = vs[0].y + h / 2f;
            float cx = vs[0].x + w / 2f;
            doorwinbox.GetComponent<BoxCollider>().center = new Vector3(cx, cy, 0f);
            doorwinbox.GetComponent<BoxCollider>().size = new Vector3(doorwidth, doorheight, doorthickness + 0.01f);
        }
        private void SetDoorPosition()
        {
            // Angles strictly between 90 and 180 use 180 - angle instead of -angle; 120 gives yaw
            // 60 instead of -120, half a turn apart on the same line.
            if (angle > 90 && angle < 180)
            {
                doorwinbox.transform.eulerAngles = new Vector3(0, 180 - angle, 0);
            }
            else
            {
                doorwinbox.transform.eulerAngles = new Vector3(0, -angle, 0);
            }
            // doorpos is applied as a world position after the rotation is set.
            doorwinbox.transform.position = doorpos;
        }
        internal void DeleteDoor()
        {
            // Unity's bool check also fails for an object already destroyed, so repeated calls
            // skip straight to the light.
            if (doorwinbox)
            {
                isdeleded = true;
                if (doorwinbox.transform.childCount > 0)
                {
                    // A placed door or window model sits as a child; its DoorItem is removed
                    // before the box and its children are destroyed immediately.
                    doorwinbox.GetComponentInChildren<DoorItem>().Remove();
                }
                GameObject.DestroyImmediate(doorwinbox);
            }
            // The fill light is not under the box, so it is destroyed separately, deferred to the
            // end of the frame.
            if (addslight)
                GameObject.Destroy(addslight);
        }
        internal string FindRoomOfDoor()
        {
            // Returns the room name from the decoration on the attached DoorItem, or an empty
            // string when nothing is attached.
            if (doorwinbox && doorwinbox.GetComponentInChildren<DoorItem>())
                return doorwinbox.GetComponentInChildren<DoorItem>().decitem.decorateplan.room.roomname;
            return string.Empty;
        }

        /// <summary>
        /// IA needs at least two entries. Seeding from the first two does not bias the result,
        /// because every listed entry, those two included, is compared.
        /// </summary>
        internal Vector2[] GetMinMaxXY(Vector3[] VA, int[] IA)
        {
            Vector2[] MinMax = new Vector2[2];
            MinMax[0] = VA[IA[0]];
            MinMax[1] = VA[IA[1]];
            //计算最小值和最大值
            for (int i = 0; i < IA.Length; i++)
            {
                MinMax[0].x = VA[IA[i]].x < MinMax[0].x ? VA[IA[i]].x : MinMax[0].x;
                MinMax[0].y = VA[IA[i]].y < MinMax[0].y ? VA[IA[i]].y : MinMax[0].y;
                MinMax[1].x = VA[IA[i]].x > MinMax[1].x ? VA[IA[i]].x : MinMax[1].x;
                MinMax[1].y = VA[IA[i]].y > MinMax[1].y ? VA[IA[i]].y : MinMax[1].y;
            }
            return MinMax;
        }
    }
}
