// Stand-in for HighlightingSystem's HighlightingEffect: the camera component that draws the outlines; the headless engine draws nothing, enabled is its only state.
using UnityEngine;

public class HighlightingEffect : MonoBehaviour
{
}
