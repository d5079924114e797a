// Stand-in for the runtime transform gizmo on a camera: keeps its target and mode; the headless engine draws no handles to drag.
using UnityEngine;

public class TransformGizmo : MonoBehaviour
{
    public Transform target;
    public TransformType type = TransformType.Move;
    /// <summary>True while the gizmo works on an uploaded model rather than on a scene item.</summary>
    public bool isModelOperation;
}
