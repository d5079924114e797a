/*
 * Turns left clicks on this object's descendants into ClickedEvent calls: each frame it raycasts
 * from the main camera, adds an L or R side suffix to the hit object's name, and splits that name
 * at underscores.
 */
using System;
using UnityEngine;

[AddComponentMenu("Gameobject-Control/GameobjectTrigger")]
public class GameobjectTrigger : MonoBehaviour
{
	public static DoorWinTriggerEvent dooreven;

	//定义动态事件
	public delegate void DoorWinTriggerEvent(string name,string index);

	//实现动态事件
	public DoorWinTriggerEvent ClickedEvent;

	private Transform mparent;

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && Camera.main != null)
        {
			// The mask clears only bits 11 and 13, so the ray can hit every layer except those
			// two.
			GameObject target = PickerManager.RayHit(Camera.main, ~((1 << 11) | (1 << 13)));

            if (target && target.transform.IsChildOf(transform))
            {
                string name = target.name;
                if (Common.FindChild(target.transform.parent, "L01") != null)
                {
                    name = name + ",L";
                }
                else
                {
                    name = name + ",R";
                }

                if (ClickedEvent != null && ClickedEvent.GetInvocationList().Length > 0 && name.IndexOf('_') >= 0)
                {
                    // Example: "door_3" whose parent has an L01 child becomes "door_3,L" and fires
                    // ("door", "3,L"); text after a second underscore is dropped.
                    ClickedEvent(name.Split('_')[0], name.Split('_')[1]);
                }
            }
        }
    }
}
