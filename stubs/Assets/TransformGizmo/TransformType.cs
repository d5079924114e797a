// Stand-in for the runtime transform gizmo's TransformType: what dragging the gizmo does to its target.
public enum TransformType
{
    Move,
    Rotate,
    Scale
}
