/*
 * Fades this object's material alpha 0→1→0 every two seconds; a left click whose ray within 1000
 * units hits a 2D-layer collider sets alpha to 1 and removes this component.
 */
using UnityEngine;

public class MeshFlash : MonoBehaviour
{
    Material mat;
    Color color;
    RaycastHit hit;
    void Start()
    {
        mat = GetComponent<MeshRenderer>().material;
        color = mat.color;
    }
    void Update()
    {
        float f = Mathf.PingPong(Time.time, 1);
        mat.SetVector("_Color", new Vector4(color.r, color.g, color.b, f));
        if (Input.GetMouseButtonDown(0))
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000) && hit.collider.gameObject.layer == GlobalValue.layerTo2D)
            {
                mat.SetVector("_Color", new Vector4(color.r, color.g, color.b, 1));
                Destroy(this);
            }
    }
}
