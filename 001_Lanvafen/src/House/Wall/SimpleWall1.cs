/*
 * Binds a wall GameObject, named by the wall id under the house's "Walls" object, to this wall
 * model and sets up its front and back faces. The Map_Side constructor runs InitWallParm, then
 * InstantiateWall. InstantiateWall creates or reuses the wall object, attaches a WallItem pointing
 * back here, and finds the matching face object wall1. CreateWall passes through InitWall and
 * SetWall to SetWallFace, which reads wall1, so InstantiateWall must come first.
 */
using System.Collections.Generic;
using UnityEngine;
namespace House.Wall
{
	public class SimpleWall1:WALL
	{
        private string roomid;
		public List<string> closewallids = new List<string>();
        public SimpleWall1(){            
        }
        private GameObject wall1;
        public SimpleWall1(Map_Side ms){
            InitWallParm(ms);
            InstantiateWall();
        }
        public string Roomid
        {
            get
            {
                return roomid;
            }

            set
            {
                roomid = value;
                // The setter writes through to the WallItem, so wall must already exist with that
                // component, as InstantiateWall leaves it.
                wall.GetComponent<WallItem>().roomid = roomid;
            }
        }
        public void InstantiateWall(){            
            // An existing child with the same id is reused instead of adding a second object.
            if(!GameObject.Find(HouseType.House + "/Walls").transform.Find(wpm.id)){  
                wall = new GameObject(wpm.id);
            }
            else{
                wall = GameObject.Find(HouseType.House + "/Walls").transform.Find(wpm.id).gameObject;
            }
            wall.transform.parent = GameObject.Find(HouseType.House + "/Walls").transform;
            wall1 = DataManager.FindWallface(wpm.id).gameObject;
            wall.transform.position = wall1.transform.position;
            if (wall.GetComponent<WallItem>())
            {
                wall.GetComponent<WallItem>().wall = this;
            }
            else {
                wall.AddComponent<WallItem>().wall = this;
            }
            wall.layer = 12; 
        }

        private void AddCollider(){
            BoxCollider bx = wall1.AddComponent<BoxCollider>();
            Vector3 a = bx.center;
            Vector3 b = bx.size;
            // The box spans the wall's full height from its base: center y at half height, size y
            // at full height.
            a.y =  wallheight * 0.5f;
            b.y = wallheight;
            // Only one thin side under 0.5 is narrowed, x checked before z; a size x of 0.2
            // becomes 0.16.
            if(b.x < 0.5f){
                b.x -= 0.04f;
            }
            else if(b.z < 0.5f){
                b.z -= 0.04f;
            }
            bx.center = a;
            bx.size = b;
        }

        public override void CreateWall()
        {
            InitWall();
        }
        private void InitWall()
        {
            SetWall();
        }

        private void SetWall()
        {
            SetWallFace();
        }

        public  void SetWallFace()
        {
            f_face.Init1(this,wall1.transform.Find("fr").gameObject, WallFaceType.FR);
            b_face.Init1(this,wall1.transform.Find("bk").gameObject, WallFaceType.BK);
            // Both faces are initialised before either GetNormal call, because each call receives
            // the other face's facecenter.
            f_face.GetNormal(b_face.facecenter);
            b_face.GetNormal(f_face.facecenter);
        }

        public WallFace GetWallFace(string name){
            if(name == "fr"){
                return f_face;
            }
            else if(name == "bk"){
                return b_face;
            }
            return null;
        }

        public void CloseWall(List<Map_Side> _sides){
            // The list is rebuilt from the given sides on each call rather than added to.
            closewallids.Clear();
            foreach (var s in _sides)
            {
                closewallids.Add(s.wpm.id);
            }
        }
	}
}
