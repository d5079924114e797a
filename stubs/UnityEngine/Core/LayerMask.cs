// Stand-in for Unity's UnityEngine.LayerMask: a bit per layer, and the names of the layers.
// Unity's built-in layers keep their numbers, and so do the project's layers whose numbers its code uses (DM 10,
// MD 11, QM 12, CK 13, DD 14, TJ 16, DJ 17); its other layers get the numbers after those in the order their names
// are first asked for, so a name and its number always agree.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly List<string> layerNames = new List<string>
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "DM", "MD", "QM", "CK", "DD", "", "TJ", "DJ"
        };

        private int mask;

        public int value
        {
            get { return mask; }
            set { mask = value; }
        }

        public static implicit operator int(LayerMask layerMask) { return layerMask.mask; }

        public static implicit operator LayerMask(int intVal) { return new LayerMask { mask = intVal }; }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (layerNames)
            {
                int layer = layerNames.IndexOf(layerName);
                if (layer >= 0) return layer;
                if (layerNames.Count == 32) return -1;
                layerNames.Add(layerName);
                return layerNames.Count - 1;
            }
        }

        public static string LayerToName(int layer)
        {
            lock (layerNames) return layer >= 0 && layer < layerNames.Count ? layerNames[layer] : string.Empty;
        }
    }
}
