// Stand-in for the HBAO (horizon-based ambient occlusion) camera effect: the headless engine draws nothing, enabled is its only state.
using UnityEngine;

public class HBAO : MonoBehaviour
{
}
