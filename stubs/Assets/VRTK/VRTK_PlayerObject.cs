// Stand-in for VRTK's VRTK_PlayerObject: marks an object as part of the player, with its kind.
using UnityEngine;

namespace VRTK
{
    public class VRTK_PlayerObject : MonoBehaviour
    {
        public enum ObjectTypes
        {
            CameraRig
        }

        public ObjectTypes objectType;

        public static void SetPlayerObject(GameObject obj, ObjectTypes objType)
        {
            VRTK_PlayerObject playerObject = obj.GetComponent<VRTK_PlayerObject>();
            if (playerObject == null)
            {
                playerObject = obj.AddComponent<VRTK_PlayerObject>();
            }
            playerObject.objectType = objType;
        }
    }
}
