/*
 * Builds one room's floor mesh from outline vertices, parents it under the house's shared "Floor"
 * object, and sets its material and texture tiling. The static floor field is shared by every
 * instance, and each constructor reassigns it. FloorInit needs that field set first. The size-only
 * SetFloorTexture reuses the room size stored by the three-argument overload, so that overload
 * must run first.
 */
using UnityEngine;
using WELDAREX.Extand;
public class Floor
{
    public static GameObject floor;
    public GameObject mfloor;
    GameObject floor2;
    string shadername = "Mobile/Legacy/Lightmap/Lightmap Only";
    string mirrorshader = "FX/Mirrors/Bumped Specular";
    string texname = "Textures/VRay/db";
    float brightness = 0.8f;
    Renderer render;
    public string roomid;
    int curfloor;
    Vector3 areasize;
    float _refrate = 1.1f;
    
    public Floor()
    {
        floor = GameObject.Find(HouseType.House).transform.Find("Floor").gameObject;
        

        render = floor.GetComponent<Renderer>();
    }
    public Floor(GameObject fo)
    {
        floor = fo;
    }

    public Floor(Vector3[] vectors, string _roomid)
    {
        floor = GameObject.Find(HouseType.House).transform.Find("Floor").gameObject;
        FloorInit(vectors,_roomid);
    }

    public void FloorInit(Vector3[] vectors,string _roomid){
        // Re-running FloorInit first destroys the previous mesh and any floor2, so an instance
        // never keeps an older room mesh.
        if(mfloor){
            Destroy();
        }
        roomid = _roomid;
        mfloor =  new VertexToMesh(vectors).ManualCreadGameObject("floor_" + roomid,true);
        if (mfloor)
        {
            mfloor.transform.parent = floor.transform;
            mfloor.transform.localPosition = Vector3.zero;
            mfloor.layer = 10;
            mfloor.EXCreateComponent<MeshCollider>();
            SetMaterial(mfloor.GetComponent<Renderer>().material); 
            mfloor.AddComponent<FrameItem>().roomid = roomid;
            // The renderer is switched off, so the room floor is not drawn, while its MeshCollider
            // remains.
            mfloor.gameObject.GetComponent<MeshRenderer>().enabled = false;
        }
    }
    /// <summary>
    /// Works on the shared floor object's first material, not on a room mesh, and needs a
    /// constructor to have set the static floor.
    /// </summary>
    public static void SetFloor(Vector3 scale, Texture texture)
    {
        floor.GetComponent<Renderer>().materials[0].mainTextureScale = scale;
        floor.GetComponent<Renderer>().materials[0].mainTexture = texture;
    }

    internal void Destroy()
    {
        if (floor2 != null)
        {
            GameObject.Destroy(floor2);
            floor2 = null;
            curfloor = 0;
        }
        GameObject.Destroy(mfloor);
        mfloor = null;
    }

    public void SetMaterial(Material ma){
        mfloor.GetComponent<Renderer>().material = ma;
    }

    public void SetFloorTexture(Texture te, Vector3 size, Vector3 _roomsize)
    {
        areasize = _roomsize;
        // Example: room size (4, _, 3) and size (0.6, 1, 0.8). Because size.y is 1, x uses size.z:
        // 4 / 0.8 * 100 = 500. The y value is 3 / 0.6 * 100 = 500.
        var scaleTo = new Vector2(_roomsize.x / (size.y == 1 ? size.z : size.y), _roomsize.z / size.x) * 100;
        mfloor.transform.GetComponent<Renderer>().material.mainTextureScale = scaleTo;
        // A null texture keeps the current one and changes only the tiling.
        if (te != null)
        {
            mfloor.GetComponent<Renderer>().material.SetTexture("_MainTex", te);
        }
    }

    public void SetFloorTexture(Vector3 size)
    {
        // Uses areasize stored by the other overload; before that call it is zero, so the tiling
        // becomes zero.
        var scaleTo = new Vector2(areasize.x / (size.y == 1 ? size.z : size.y), areasize.z / size.x) * 100;
        mfloor.transform.GetComponent<Renderer>().material.mainTextureScale = scaleTo;
    }
}
