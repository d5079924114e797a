// Stand-in for Unity's engine: UnityEngine.Renderer, the materials and settings of something drawn (nothing is drawn);
// its bounds are the world box around what it shows.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] materialSlots = new Material[0];
        [NonSerialized] private List<Material> instances = new List<Material>();

        public bool enabled = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool receiveShadows = true;
        public int sortingOrder;

        public Material sharedMaterial
        {
            get { return materialSlots.Length > 0 ? materialSlots[0] : null; }
            set
            {
                if (materialSlots.Length == 0) materialSlots = new Material[1];
                materialSlots[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])materialSlots.Clone(); }
            set { materialSlots = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>
        /// The first material, copied for this renderer alone the first time it is asked for; as Unity's, a renderer with no
        /// material gets a copy of the default one.
        /// </summary>
        public Material material
        {
            get
            {
                if (sharedMaterial == null) sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
                InstantiateMaterials();
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                InstantiateMaterials();
                return sharedMaterials;
            }
            set { sharedMaterials = value; }
        }

        /// <summary>The world-space box around what the renderer shows; a point at its position when it shows nothing.</summary>
        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds()
        {
            Bounds? local = LocalBounds();
            return local.HasValue ? BoundsMath.ToWorld(transform, local.Value) : new Bounds(transform.position, Vector3.zero);
        }

        /// <summary>What the renderer shows, as a box in its object's space; null when nothing.</summary>
        internal virtual Bounds? LocalBounds() { return null; }

        private void InstantiateMaterials()
        {
            if (instances == null) instances = new List<Material>();
            for (int i = 0; i < materialSlots.Length; i++)
            {
                Material slot = materialSlots[i];
                if (slot == null || instances.Contains(slot)) continue;
                Material copy = new Material(slot);
                copy.name = slot.name + " (Instance)";
                instances.Add(copy);
                materialSlots[i] = copy;
            }
        }
    }
}
