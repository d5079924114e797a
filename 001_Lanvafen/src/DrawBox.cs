/*
 * Draws a wireframe box around the uploaded model's combined bounds and lets the user point at one
 * of its faces. Awake takes UI references from EditModelManager and registers the component in
 * Instances, and OnEnable sets the hint text for the current assist plane type. Start then creates
 * the translucent Click plane that Update relies on. Each frame, Update recomputes the bounds,
 * moves the upside-down and left-right buttons to screen points on the box, rebuilds the corners
 * when the bounds change, and raycasts the mouse to place the Click plane and hint label on the
 * face under it, while OnRenderObject draws the box's 12 edges with GL.
 */
using System.Collections.Generic;
using System;


using UnityEngine;
using UnityEngine.UI;

public class DrawBox : MonoBehaviour
{
    /// <summary>
    /// Eight box corners set by GetVectors: indices 0-3 lie on the -z face and 4-7 on the +z face,
    /// each ordered (-x,-y), (+x,-y), (+x,+y), (-x,+y).
    /// </summary>
    Vector3[] V3A;
    private Material lineMaterial;

    private FaceDirection hitDir;

    /// <summary>
    /// Each DrawBox registers here in Awake, so StopDraw can destroy them all at once.
    /// </summary>
    public static List<Component> Instances = new List<Component>();

    /// <summary>
    /// Unity colors run from 0 to 1, so dividing by 255 gives gray of about 0.078 with full alpha.
    /// </summary>
    public Color linecolor = new Color(20f, 20f, 20f, 255f) / 255f;
    /// <summary>
    /// InitBound overwrites both fields from the model bounds in OnEnable, before the first draw.
    /// </summary>
    private Vector3 center = new Vector3(10, 10, 10);

    private Vector3 size = new Vector3(5, 10, 5);
    private int linewidth = 1;
    /// <summary>
    /// X offset added to the left edge of the bounds when placing the upside-down button.
    /// </summary>
    public float deviation = -0.09f;

    /// <summary>
    /// Holds a default Bounds until the first Update, so the first comparison usually differs and
    /// triggers a rebuild.
    /// </summary>
    private Bounds oldBounds;
    GameObject Click;
    private Material clickMat;
    private GameObject model;
    private GameObject AttachmentTx;
    private GameObject upsideDownBtn;
    private GameObject leftAndRightBtn;

    public void Awake()
    {
        AttachmentTx = EditModelManager.instance.AttachmentTx;
        upsideDownBtn = EditModelManager.instance.upsideDown;
        leftAndRightBtn = EditModelManager.instance.leftAndRight;

        CreateLineMaterial();
        Instances.Add(this);
    }

    /// <summary>
    /// Runs before Start, so InitBound here gives V3A a value before the first render.
    /// </summary>
    void OnEnable()
    {
        Text txt = AttachmentTx.GetComponent<Text>();

        // Ceiling and wall types each get their own prompt; any other type falls back to the floor
        // prompt.
        if (Singleton<UploadModelManager>.Instance.assistPlaneType.Equals(AssistPlaneType.Celling))
            txt.text = ModelStringConstant.DDDependencySurface;
        else if (Singleton<UploadModelManager>.Instance.assistPlaneType.Equals(AssistPlaneType.Wall))
            txt.text = ModelStringConstant.QMDependencySurface;
        else
            txt.text = ModelStringConstant.DMDependencySurface;

        InitBound(CombineMeshes.GetBounds(Singleton<UploadModelManager>.Instance.model));
    }

    void Update()
    {
        Bounds newBounds = CombineMeshes.GetBounds(Singleton<UploadModelManager>.Instance.model);
        SetToTurnTo(newBounds);
        // Corners and positiveObj are rebuilt only when the model's combined bounds move or
        // resize.
        if (!oldBounds.Equals(newBounds))
        {
            InitBound(newBounds);
            GetVectors();
            oldBounds = newBounds;
            SetPositive(newBounds);
        }


        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hitInfo;
        // Only a hit on an object with the model's name counts; anything else hides the hint label
        // and the Click plane.
        if (Physics.Raycast(ray, out hitInfo) &&
            hitInfo.collider.gameObject.name.Equals(Singleton<UploadModelManager>.Instance.model.name))
        {
            AttachmentTx.SetActive(true);
            DetermineFaceDirection(hitInfo.point, newBounds);
            SetClickPanle(newBounds);
        }
        else
        {
            AttachmentTx.SetActive(false);
            Click.SetActive(false);
        }
    }

    void SetToTurnTo(Bounds bounds)
    {
        Vector3 Face = new Vector3(bounds.center.x - bounds.size.x / 2 + deviation, bounds.center.y,
            bounds.size.z);
        Vector2 head = Camera.main.WorldToScreenPoint(Face);
        // Maps screen pixels onto a 2048 by 1536 canvas centered on 0: a point at mid-screen gives
        // (0, 0), and one at the right edge gives x = 1024.
        upsideDownBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2((head.x / Screen.width) * 2048 - 1024,
        (head.y / Screen.height) * 1536 - 768);
        Vector3 Up = new Vector3(bounds.center.x, bounds.center.y - bounds.size.y / 2,
            bounds.size.z - bounds.size.z / 2);
        Vector2 hand = Camera.main.WorldToScreenPoint(Up);
        leftAndRightBtn.GetComponent<RectTransform>().anchoredPosition =
            new Vector2((hand.x / Screen.width) * 2048 - 1024,
        (hand.y / Screen.height) * 1536 - 768);
    }

    /// <summary>
    /// Hides positiveObj and moves it 75 * IntSize beyond the +z face; for example, IntSize 1 and
    /// depth 2 put it at center + (0, 0, 76).
    /// </summary>
    void SetPositive(Bounds bounds)
    {
        Singleton<UploadModelManager>.Instance.positiveObj.SetActive(false);
        Singleton<UploadModelManager>.Instance.positiveObj.transform.position = bounds.center +
                               new Vector3(0, 0, 75) * Singleton<UploadModelManager>.Instance.IntSize +
                               new Vector3(0, 0, bounds.size.z / 2);
    }

    /// <summary>
    /// Picks the face whose plane the hit point lies within 0.005 of. Checks run in the order
    /// Forward, Back, Up, Down, Right, Left, and each later match overwrites the earlier one, so
    /// near an edge or corner the last match wins; if none match, hitDir keeps its previous value.
    /// Note that -x maps to Right and +x to Left. For example, with center z 0 and depth 2, hit z
    /// 0.998 falls inside 0.995..1.005 and gives Forward.
    /// </summary>
    void DetermineFaceDirection(Vector3 hitPoint, Bounds bounds)
    {
        // This local tolerance hides the public deviation field inside the method.
        float deviation = 0.005f;
        Vector3 size = bounds.size;
        Vector3 center = bounds.center;
        if (hitPoint.z > size.z / 2 + center.z - deviation && hitPoint.z < size.z / 2 + center.z + deviation)
        {
            hitDir = FaceDirection.Forward;
        }

        if (hitPoint.z > -size.z / 2 + center.z - deviation && hitPoint.z < -size.z / 2 + center.z + deviation)
        {
            hitDir = FaceDirection.Back;
        }

        if (hitPoint.y > size.y / 2 + center.y - deviation && hitPoint.y < size.y / 2 + center.y + deviation)
        {
            hitDir = FaceDirection.Up;
        }

        if (hitPoint.y > -size.y / 2 + center.y - deviation && hitPoint.y < -size.y / 2 + center.y + deviation)
        {
            hitDir = FaceDirection.Down;
        }

        if (hitPoint.x > -size.x / 2 + center.x - deviation && hitPoint.x < -size.x / 2 + center.x + deviation)
        {
            hitDir = FaceDirection.Right;
        }

        if (hitPoint.x > size.x / 2 + center.x - deviation && hitPoint.x < size.x / 2 + center.x + deviation)
        {
            hitDir = FaceDirection.Left;
        }
    }

    public void Start()
    {
        Bounds bounds = CombineMeshes.GetBounds(Singleton<UploadModelManager>.Instance.model);
        // The Click plane sits beside the model under the same parent, keeps its world position,
        // and starts hidden.
        Click = Instantiate(EditModelManager.instance.clickPlane);
        Click.SetActive(false);
        model = Singleton<UploadModelManager>.Instance.model;
        Click.transform.SetParent(model.transform.parent, true);
        Click.transform.position = model.transform.position +
            new Vector3(0, Singleton<UploadModelManager>.Instance.Center.y, 0);
        Click.transform.localScale = bounds.size;
        Click.layer = LayerMask.NameToLayer("Goods");
        // Renderer.material gives this object its own material instance, which OnDestroy releases.
        clickMat = Click.GetComponent<MeshRenderer>().material;
        Common.SetupMaterialWithBlendMode(clickMat, BlendMode.Transparent);
        // Orange with alpha 30/255, about 0.12, so the model shows through.
        Color color = new Color32(255, 195, 70, 30);
        clickMat.SetColor("_Color", color);
        InitBound(CombineMeshes.GetBounds(Singleton<UploadModelManager>.Instance.model));
        GetVectors();
    }

    /// <summary>
    /// Moves the Click plane onto the face in hitDir and flattens it along that face's axis to
    /// 1/100 of the box. For example, bounds size (2, 4, 6) with Up puts it at center + (0, 2, 0)
    /// with scale (2, 0.04, 6). The hint label then follows the plane's screen position, using the
    /// same 2048 by 1536 mapping as the buttons.
    /// </summary>
    public void SetClickPanle(Bounds bounds)
    {
        Click.SetActive(true);
        Vector3 size = bounds.size;
        Vector3 center = bounds.center;
        if (hitDir.Equals(FaceDirection.Back))
        {
            Click.transform.position = center + new Vector3(0, 0, -size.z / 2);
            Click.transform.localScale = new Vector3(size.x, size.y, size.z / 100f);
        }
        else if (hitDir.Equals(FaceDirection.Down))
        {
            Click.transform.position = center + new Vector3(0, -size.y / 2, 0);
            Click.transform.localScale = new Vector3(size.x, size.y / 100f, size.z);
        }
        else if (hitDir.Equals(FaceDirection.Forward))
        {
            Click.transform.position = center + new Vector3(0, 0, size.z / 2);
            Click.transform.localScale = new Vector3(size.x, size.y, size.z / 100f);
        }
        else if (hitDir.Equals(FaceDirection.Left))
        {
            Click.transform.position = center + new Vector3(size.x / 2, 0, 0);
            Click.transform.localScale = new Vector3(size.x / 100f, size.y, size.z);
        }
        else if (hitDir.Equals(FaceDirection.Right))
        {
            Click.transform.position = center + new Vector3(-size.x / 2, 0, 0);
            Click.transform.localScale = new Vector3(size.x / 100f, size.y, size.z);
        }
        else if (hitDir.Equals(FaceDirection.Up))
        {
            Click.transform.position = center + new Vector3(0, size.y / 2, 0);
            Click.transform.localScale = new Vector3(size.x, size.y / 100f, size.z);
        }

        Vector2 dianji = Camera.main.WorldToScreenPoint(Click.transform.position);

        AttachmentTx.GetComponent<RectTransform>().anchoredPosition = new Vector2((dianji.x / Screen.width) * 2048 - 1024,
        (dianji.y / Screen.height) * 1536 - 768);
    }

    public void OnRenderObject()
    {
        // SetPass must come before the GL calls so the lines are drawn with lineMaterial.
        lineMaterial.SetPass(0);
        GL.PushMatrix();
        // linewidth stays 1 in this class, so the box is drawn on every render.
        if (linewidth == 1)
        {
            GoDrawBox();
        }
        GL.PopMatrix();
    }

    /// <summary>
    /// Copies center and size and refreshes V3A, so callers need not call GetVectors themselves.
    /// </summary>
    public void InitBound(Bounds bound)
    {
        center = bound.center;
        size = bound.size;
        GetVectors();
    }

    public void DrawLine(Vector3 v1, Vector3 v2)
    {
        lineMaterial.SetPass(0);
        GL.PushMatrix();
        if (linewidth == 1)
        {
            GL.Begin(GL.LINES);
            GL.Color(linecolor);
            GL.Vertex(v1);
            GL.Vertex(v2);
            GL.End();
        }
        GL.PopMatrix();
    }

    private void GoDrawBox()
    {
        // Draws 12 edges as 24 vertices in GL.LINES pairs: the -z face loop, the +z face loop,
        // then four edges joining matching corners.
        GL.Begin(GL.LINES);
        GL.Color(linecolor);
        GL.Vertex(V3A[0]); GL.Vertex(V3A[1]);
        GL.Vertex(V3A[1]); GL.Vertex(V3A[2]);
        GL.Vertex(V3A[2]); GL.Vertex(V3A[3]);
        GL.Vertex(V3A[3]); GL.Vertex(V3A[0]);

        GL.Vertex(V3A[4]); GL.Vertex(V3A[5]);
        GL.Vertex(V3A[5]); GL.Vertex(V3A[6]);
        GL.Vertex(V3A[6]); GL.Vertex(V3A[7]);
        GL.Vertex(V3A[7]); GL.Vertex(V3A[4]);

        GL.Vertex(V3A[0]); GL.Vertex(V3A[4]);
        GL.Vertex(V3A[1]); GL.Vertex(V3A[5]);
        GL.Vertex(V3A[2]); GL.Vertex(V3A[6]);
        GL.Vertex(V3A[3]); GL.Vertex(V3A[7]);
        GL.End();
    }

    void GetVectors()
    {
        V3A = new Vector3[8];
        V3A[0] = new Vector3(-size.x / 2, -size.y / 2, -size.z / 2) + center;
        V3A[1] = new Vector3(size.x / 2, -size.y / 2, -size.z / 2) + center;
        V3A[2] = new Vector3(size.x / 2, size.y / 2, -size.z / 2) + center;
        V3A[3] = new Vector3(-size.x / 2, size.y / 2, -size.z / 2) + center;

        V3A[4] = new Vector3(-size.x / 2, -size.y / 2, size.z / 2) + center;
        V3A[5] = new Vector3(size.x / 2, -size.y / 2, size.z / 2) + center;
        V3A[6] = new Vector3(size.x / 2, size.y / 2, size.z / 2) + center;
        V3A[7] = new Vector3(-size.x / 2, size.y / 2, size.z / 2) + center;
    }

    /// <summary>
    /// Creates the material only once; HideAndDontSave keeps it out of the hierarchy and stops it
    /// from being saved with the scene or unloaded with it.
    /// </summary>
    void CreateLineMaterial()
    {
        if (!lineMaterial)
        {
            lineMaterial = new Material(Shader.Find("Custom/Lines/Colored Blended"));
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
        }
    }

    void OnDestroy()
    {
        if (clickMat != null)
            Destroy(clickMat);
        if (Click != null)
            Destroy(Click);
    }

    /// <summary>
    /// Destroys each registered DrawBox component (not its GameObject) and empties the list; each
    /// component's OnDestroy then removes its Click plane and material.
    /// </summary>
    internal static void StopDraw()
    {
        foreach (var item in Instances)
        {
            Destroy(item);
        }
        Instances.Clear();
    }
}
