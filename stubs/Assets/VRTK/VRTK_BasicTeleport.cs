// Stand-in for VRTK's VRTK_BasicTeleport: which teleport destinations are allowed. No headset is attached here, so nothing asks for a teleport.
using UnityEngine;

namespace VRTK
{
    public class VRTK_BasicTeleport : MonoBehaviour
    {
        /// <summary>A destination is valid on an existing target that is not part of the player.</summary>
        public virtual bool ValidLocation(Transform target, Vector3 destinationPosition)
        {
            return target != null && target.GetComponent<VRTK_PlayerObject>() == null;
        }
    }
}
