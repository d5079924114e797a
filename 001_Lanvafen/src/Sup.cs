/*
 * Three small data holders and a Unity component that resizes a skinned model without stretching
 * it. Awake records the rest pose of specially named children. Start bakes them at zero offset and
 * collects the "_A." parts. When the scale changes, LateUpdate calls RefreshSkinnedMesh, which
 * turns the scale into bone offsets, resets the scale and calls UpdataBakeMesh to move the
 * anchors, rebake static copies through BakeMesh and resize the collider. PlayAnimation then
 * tweens the "_A." parts out or back by the half-growth oldAxis saved in the last refresh.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
#pragma warning disable 0649
/// <summary>
/// Pairs a GoodsDetail with an integer Exis that starts at 1 for each new instance; both are plain
/// get/set properties.
/// </summary>
public class SupGoodsDetail
{
    GoodsDetail goodsDetail;

    int exis = 1;

    public GoodsDetail GoodsDetail
    {
        get { return goodsDetail; }
        set { goodsDetail = value; }
    }

    public int Exis { get => exis; set => exis = value; }
}

/// <summary>
/// Bundles a texture with its name, a path string and an IsUpdata flag; it only stores them.
/// </summary>
public class Texture2DInfo
{
    string name;

    Texture2D tex;

    bool isUpdata;

    string path;


    public string Name
    {
        get
        {
            return name;
        }

        set
        {
            name = value;
        }
    }

    public Texture2D Tex
    {
        get
        {
            return tex;
        }

        set
        {
            tex = value;
        }
    }

    public bool IsUpdata
    {
        get
        {
            return isUpdata;
        }

        set
        {
            isUpdata = value;
        }
    }

    public string Path
    {
        get
        {
            return path;
        }

        set
        {
            path = value;
        }
    }
}

/// <summary>
/// Extends ThirdLevel with a string Seletx and an int SecondId, held as plain properties.
/// </summary>
public class ThirdLevelDto : ThirdLevel
{
    string seletx;

    int secondId;

    public string Seletx
    {
        get
        {
            return seletx;
        }

        set
        {
            seletx = value;
        }
    }

    public int SecondId
    {
        get
        {
            return secondId;
        }

        set
        {
            secondId = value;
        }
    }
}

public class ModelScaleTool : MonoBehaviour
{
    /// <summary>
    /// Half the growth per axis from the last RefreshSkinnedMesh, read by PlayAnimation and
    /// UpdateCollider.
    /// </summary>
    private Vector3 oldAxis;

    /// <summary>
    /// True while the "_A." parts are moved out; each accepted PlayAnimation call flips it.
    /// </summary>
    private bool isAnimation = false;

    /// <summary>
    /// Collider center captured while size is still zero, so later sizes are offset from this rest
    /// center and repeated refreshes do not add up.
    /// </summary>
    private Vector3 oldColliderPos;

    /// <summary>
    /// Rest local positions keyed by child name, filled once in Awake. Every later placement is
    /// rest plus an offset, so names must be unique (Add throws on a duplicate), and any bone or
    /// anchor looked up later must be recorded here or the lookup throws KeyNotFoundException.
    /// </summary>
    private Dictionary<string, Vector3> oldPos = new Dictionary<string, Vector3>();
    private Dictionary<string, Vector3> oldEulerAngles = new Dictionary<string, Vector3>();

    /// <summary>
    /// The "_A." parts gathered by UpdataBakeMesh; these are the transforms PlayAnimation moves.
    /// </summary>
    private List<Transform> animationObjs = new List<Transform>();

    /// <summary>
    /// Stays zero until the first scale refresh; UpdateCollider treats zero as "not resized yet".
    /// </summary>
    private Vector3 size = Vector3.zero;

    public float speed =1;

    /// <summary>
    /// Gate that blocks PlayAnimation while its tweens run; a tween's completion sets it back.
    /// </summary>
    private bool animationIsOk = true;
    private void Awake()
    {
        // Runs before Start's first bake, so rest poses come from the unscaled hierarchy; "A"
        // anchors also keep their rotation because UpdataBakeMesh restores it, while plain bones
        // and "_A." parts keep only position.
        Transform[] children = this.gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < children.Length; i++)
        {
            string name = children[i].name;
            if (name.Equals("_LA"))
            {
                oldEulerAngles.Add(name, children[i].localEulerAngles);
                oldPos.Add(name, children[i].localPosition);
            }
            else if (name.Equals("_RA"))
            {
                oldEulerAngles.Add(name, children[i].localEulerAngles);
                oldPos.Add(name, children[i].localPosition);
            }
            else if (name.Equals("_UA"))
            {
                oldEulerAngles.Add(name, children[i].localEulerAngles);
                oldPos.Add(name, children[i].localPosition);
            }
            else if (name.Equals("_DA"))
            {
                oldEulerAngles.Add(name, children[i].localEulerAngles);
                oldPos.Add(name, children[i].localPosition);
            }
            else if (name.Equals("_FA"))
            {
                oldEulerAngles.Add(name, children[i].localEulerAngles);
                oldPos.Add(name, children[i].localPosition);
            }
            else if (name.Equals("_BA"))
            {
                oldEulerAngles.Add(name, children[i].localEulerAngles);
                oldPos.Add(name, children[i].localPosition);
            }
            else if (name.Equals("_L"))
            {
                oldPos.Add(name, children[i].localPosition);
            }
            else if (name.Equals("_R"))
            {
                oldPos.Add(name, children[i].localPosition);
            }
            else if (name.Equals("_U"))
            {
                oldPos.Add(name, children[i].localPosition);
            }
            else if (name.Equals("_D"))
            {
                oldPos.Add(name, children[i].localPosition);
            }
            else if (name.Equals("_F"))
            {
                oldPos.Add(name, children[i].localPosition);
            }
            else if (name.Equals("_B"))
            {
                oldPos.Add(name, children[i].localPosition);
            }
            else if(name.StartsWith("_A."))
            {
                oldPos.Add(name, children[i].localPosition);
            }
        }
    }

    /// <summary>
    /// True once UpdataBakeMesh has collected at least one "_A." part for PlayAnimation to move.
    /// </summary>
    public bool GetCodeAnimation() {
        if (animationObjs.Count==0) {
            return false;
        }
        return true;
    } 

    private void UpdateCollider()
    {
        BoxCollider boxCollider = this.gameObject.GetComponent<BoxCollider>();
        // The first call, from Start, comes before any resize, so it only records the rest center.
        if (size.Equals(Vector3.zero))
        {
            if (boxCollider)
            {
                oldColliderPos = boxCollider.center;
            }
            return;
        }
        if (boxCollider)
        {
            // Center shifts on z by oldAxis.y, and size swaps y and z: a size of (2,0.5,3) gives a
            // collider size of (2,3,0.5).
            boxCollider.center = new Vector3(oldColliderPos.x, oldColliderPos.y, oldColliderPos.z + oldAxis.y);
            boxCollider.size = new Vector3(size.x, size.z, size.y);
        }
    }

    private void LateUpdate()
    {
        // RefreshSkinnedMesh ends by setting the scale back to one or (-1,1,1), so this fires once
        // per scale change, not every frame. For example, a scale of (2,1,1) triggers one refresh
        // and is then reset to one.
        if (this.transform.localScale != Vector3.one&&this.transform.localScale!=new Vector3(-1,1,1))
        {
            RefreshSkinnedMesh(this.gameObject);
        }
    }

    public void PlayAnimation()
    {
        if (!animationIsOk)
        {
            return;
        }
        // Closed before the loop and reopened only by a tween's OnComplete.
        animationIsOk = false;
        isAnimation = !isAnimation;
        
        // Opening offsets by +oldAxis and closing by -oldAxis with a negated speed, so closing
        // exactly undoes the opening.
        Vector3 axis = oldAxis;
        if (!isAnimation)
        {
            axis = -oldAxis;
        }

        for (int i = 0; i < animationObjs.Count; i++)
        {
            Transform target = animationObjs[i];

            string[] values = target.name.Split('.');
            
            // With a name like "_A.R-0.2", values[1] is "R-0", whose first letter picks the
            // direction, and the text after the first '-' is "0.2". A name without '-' throws
            // IndexOutOfRangeException, and a non-number throws FormatException.
            float speed = float.Parse(target.name.Split('-')[1], CultureInfo.InvariantCulture);

            float seint = 0;
            if (!isAnimation)
            {
                speed = -speed;
            }

            Vector3 pos = target.localPosition;
            if (values[1].StartsWith("R"))
            {
                // With oldAxis.x 0.5 and speed 0.2, opening moves local x by -0.7 and closing by
                // +0.7. A second part starting with another letter, such as "D", moves nothing.
                target.localPosition -= new Vector3(axis.x + speed, 0, 0);
                seint = ((oldAxis.x + speed) / speed)*this.speed;
            }
            else if (values[1].StartsWith("L"))
            {
                target.localPosition += new Vector3(axis.x + speed, 0, 0);
                seint = ((oldAxis.x + speed) / speed) * this.speed;
            }
            else if (values[1].StartsWith("U"))
            {
                target.localPosition += new Vector3(0, 0, axis.y * 2 + speed);
                seint = ((oldAxis.y * 2 + speed) / speed) * this.speed;
            }
            else if (values[1].StartsWith("F"))
            {
                target.localPosition -= new Vector3(0, axis.z + speed, 0);
                seint = ((oldAxis.z + speed) / speed) * this.speed;
            }
            else if (values[1].StartsWith("B"))
            {
                target.localPosition += new Vector3(0, axis.z + speed, 0);
                seint = ((oldAxis.z + speed) / speed) * this.speed;
            }
           
            // The local move above only finds the world target; the position is restored so the
            // tween does the actual motion, because DOMove takes world coordinates, here over 1
            // second.
            Vector3 newPos = target.position;
            target.localPosition = pos;
            target.DOMove(newPos, 1).Play().OnComplete(delegate() {

                animationIsOk = true;
            });
        }
    }
    private void Start()
    {
        // Bakes at zero offset so skinned parts show as static meshes from the start; this also
        // fills animationObjs and records the collider center while size is zero.
        UpdataBakeMesh(Vector3.zero);
    }

    /// <summary>
    /// Places each "A" anchor at its rest position plus or minus one component of axis, restores
    /// its rotation and rebakes its children. The "_A." parts go back to rest.
    /// </summary>
    private void UpdataBakeMesh(Vector3 axis)
    {
        Transform[] children = this.gameObject.GetComponentsInChildren<Transform>();
 
        for (int i = 0; i < children.Length; i++)
        {
            string name = children[i].name;

            if (name.Equals("_LA"))
            {
                children[i].localPosition = oldPos[name] + new Vector3(axis.x, 0, 0);
                children[i].localEulerAngles = oldEulerAngles[name];
                // BakeMesh adds each clone as the last child of the same anchor; counting down
                // from the original last index keeps new clones out of this pass.
                for (int j = children[i].childCount - 1; j >= 0; j--)
                {
                    BakeMesh(children[i].GetChild(j));
                }
                
            }
            else if (name.Equals("_RA"))
            {
                children[i].localPosition = oldPos[name] - new Vector3(axis.x, 0, 0);
                children[i].localEulerAngles = oldEulerAngles[name];
                for (int j = children[i].childCount - 1; j >= 0; j--)
                {
                    BakeMesh(children[i].GetChild(j));
                }
            }
            else if (name.Equals("_UA"))
            {
                children[i].localPosition = oldPos[name] + new Vector3(0, axis.y, 0);
                children[i].localEulerAngles = oldEulerAngles[name];
                for (int j = children[i].childCount - 1; j >= 0; j--)
                {
                    BakeMesh(children[i].GetChild(j));
                }
            }
            else if (name.Equals("_DA"))
            {
                children[i].localPosition = oldPos[name] - new Vector3(0, axis.y, 0);
                children[i].localEulerAngles = oldEulerAngles[name];
                for (int j = children[i].childCount - 1; j >= 0; j--)
                {
                    BakeMesh(children[i].GetChild(j));
                }
            }
            else if (name.Equals("_FA"))
            {
                children[i].localPosition = oldPos[name] + new Vector3(0, 0, axis.z);
                children[i].localEulerAngles = oldEulerAngles[name];
                for (int j = children[i].childCount - 1; j >= 0; j--)
                {
                    BakeMesh(children[i].GetChild(j));
                }
            }
            else if (name.Equals("_BA"))
            {
                children[i].localPosition = oldPos[name] - new Vector3(0, 0, axis.z);
                children[i].localEulerAngles = oldEulerAngles[name];
                for (int j = children[i].childCount - 1; j >= 0; j--)
                {
                    BakeMesh(children[i].GetChild(j));
                }
            }
            else if(name.StartsWith("_A."))
            {
                children[i].localPosition = oldPos[name];
                for (int j = children[i].childCount - 1; j >= 0; j--)
                {
                    BakeMesh(children[i].GetChild(j));
                }
                animationObjs.Add(children[i]);
            }
        }
        // Called after renderers were swapped for baked copies.
        HighlightableObject highlightableObject = this.gameObject.GetComponentInParent<HighlightableObject>();
        if (highlightableObject)
        {
            highlightableObject.ReinitMaterials();
        }
        // Runs last so it reads the size and oldAxis set by RefreshSkinnedMesh before this call.
        UpdateCollider();
    }

    private void RefreshSkinnedMesh(GameObject obj)
    {
        bool isFlipV = false;
        // A negative x mirror is removed here and put back at the end as exactly (-1,1,1), which
        // LateUpdate ignores.
        if (obj.transform.localScale.x < 0)
        {
            obj.transform.localScale = new Vector3(-obj.transform.localScale.x, obj.transform.localScale.y, obj.transform.localScale.z);
            isFlipV = true;
        }

        // y and z are swapped to match the axis order of the sizes in the first child's name.
        Vector3 transformLocalScale =new Vector3(obj.transform.localScale.x,obj.transform.localScale.z,obj.transform.localScale.y);
            
        obj.transform.localScale = Vector3.one;
        // The first child's name must hold three invariant-culture floats joined by '_', such as
        // "1_0.5_2"; otherwise parsing throws.
        string[] strs = obj.transform.GetChild(0).name.Split('_');
        Vector3 newBoundsSize = new Vector3(float.Parse(strs[0], CultureInfo.InvariantCulture), float.Parse(strs[1], CultureInfo.InvariantCulture), float.Parse(strs[2], CultureInfo.InvariantCulture));
        SkinnedMeshRenderer[] skins = obj.GetComponentsInChildren<SkinnedMeshRenderer>(true);

        float finenessRatio = 0.375f;
        // With scale (2,1,1) and a base of (1,0.5,2), size is (2,0.5,2) and extentsAxis is
        // (0.5,0,0).
        size = new Vector3(transformLocalScale.x * newBoundsSize.x, transformLocalScale.y * newBoundsSize.y, transformLocalScale.z * newBoundsSize.z);
        Vector3 extentsAxis = (size- newBoundsSize) / 2;

        oldAxis = extentsAxis;

        // Bones shared by several renderers are set once; each move is assigned from the rest
        // pose, so the list only skips repeated work.
        List<Transform> eachTransform = new List<Transform>();

        foreach (SkinnedMeshRenderer skin in skins)
        {
            Transform[] bones = skin.bones;
            for (int j = 0; j < bones.Length; j++)
            {
                if (eachTransform.Contains(bones[j]))
                {
                    continue;
                };
                string name = bones[j].name;
              
                if (name.Equals("_L"))
                {
                    // Offsets are divided by 0.375, so an extent of 0.5 moves the bone about
                    // 1.333. "_U" moves on z with a factor of 2, and "_D" moves on y.
                    bones[j].localPosition = oldPos[name] + new Vector3(extentsAxis.x / finenessRatio, 0, 0);
                }
                else if (name.Equals("_R"))
                {
                    bones[j].localPosition = oldPos[name] - new Vector3(extentsAxis.x / finenessRatio, 0, 0);
                }
                else if (name.Equals("_U"))
                {
                    bones[j].localPosition = oldPos[name] + new Vector3(0, 0, extentsAxis.y / finenessRatio * 2);
                }
                else if (name.Equals("_D"))
                {
                    bones[j].localPosition = oldPos[name] - new Vector3(0, extentsAxis.y / finenessRatio, 0);
                }
                else if (name.Equals("_F"))
                {
                    bones[j].localPosition = oldPos[name] - new Vector3(0, extentsAxis.z / finenessRatio, 0);
                }
                else if (name.Equals("_B"))
                {
                    bones[j].localPosition = oldPos[name] + new Vector3(0, extentsAxis.z / finenessRatio, 0);
                }
                eachTransform.Add(bones[j]);
            }
        }
        // Anchors are moved after the bones so the bake captures the new bone pose.
        UpdataBakeMesh(extentsAxis);
        if (isFlipV )
        {
            obj.transform.localScale = new Vector3(-1f, 1, 1);
        }
    }

    /// <summary>
    /// Replaces a subtree that has skinned renderers with an active static copy baked from its
    /// current pose and hides the original.
    /// </summary>
    private void BakeMesh(Transform target)
    {
        // Removes a clone from an earlier bake. Destroy waits until the end of the frame, and a
        // clone has no skinned renderer left, so the check below returns for it.
        if (target.name.EndsWith("(Clone)"))
        {
            Destroy(target.gameObject);
        }

        if (!target.GetComponentInChildren<SkinnedMeshRenderer>(true))
        {
            return;
        }

        //克隆一份游戏物体
        GameObject tempObj = GameObject.Instantiate<GameObject>(target.gameObject);
        // The copy goes under the same anchor as the original, next to it.
        tempObj.transform.parent = target.parent;
        // Needed because the original is deactivated after its first bake and the copy inherits
        // that state.
        tempObj.gameObject.SetActive(true);
        SkinnedMeshRenderer[] skins = tempObj.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer skin in skins)
        {
            Material[] materials = skin.sharedMaterials;//缓存克隆的渲染组件用的材质
            GameObject gameObject = skin.gameObject;

            Mesh bakedMesh = new Mesh();
            // The baked mesh freezes the current bone offsets into static geometry.
            skin.BakeMesh(bakedMesh);

            // DestroyImmediate is used rather than Destroy because a GameObject holds only one
            // Renderer, so the skin must be gone before a MeshRenderer can be added.
            DestroyImmediate(skin);//移除克隆的skin
            
            MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();//添加MeshRenderer
            meshRenderer.sharedMaterials = materials;//赋值材质
            MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();//添加MeshFilter
            meshFilter.mesh = bakedMesh;//赋值mesh

        }
        // The original is kept hidden as the source for later bakes; its inactive skins are still
        // found by the check above.
        target.gameObject.SetActive(false);
    }
}
#pragma warning restore 0649
