/*
 * Shows a minimap camera in the top right corner. It reserves layer 30 for the minimap objects so
 * only this camera draws them, and keeps the sector marker over the main camera, turned to its
 * heading. The viewport is sized from the screen height and Offset, and is recalculated when
 * Offset is set or the window is resized.
 */
using UnityEngine;

public class NavigationViewBehaviour : MonoBehaviour
{
    public GameObject sector;
    public GameObject background;
    public GameObject topsurface;
    public Camera navCamera;
    float screenWidth;
    float screenHeight;
    const float width = 420, height = 605;

    float offset = width;
    public float Offset
    {
        get
        {
            return offset;
        }

        set
        {
            offset = value;
            FixCamera();
        }
    }

    void Awake()
    {
        // Layer 30 is added to this camera's mask and removed from every other camera under the
        // same root.
        int index =30;
        Camera[] allCameras = transform.root.GetComponentsInChildren<Camera>(true);
        navCamera = GetComponent<Camera>();
        foreach (Camera item in allCameras)
        {
            if (item == navCamera)
            {
                item.cullingMask |= 1 << index;
            }
            else
            {
                item.cullingMask &= ~(1 << index);
            }
        }

		sector.layer = index;
        foreach (Transform item in sector.transform)
        {
            item.gameObject.layer = index;
        }

		background.layer = index;
        topsurface.layer = index;
    }


    void Update()
    {
        if (Camera.main)
        {
			var rotation = Camera.main.transform;
            sector.transform.position = new Vector3(rotation.position.x, 10, rotation.position.z);
            // Pitch 90 lays the marker flat, facing down, turned by the main camera's yaw.
            sector.transform.eulerAngles = new Vector3(90, rotation.eulerAngles.y, rotation.eulerAngles.z);

            if (screenWidth != Screen.width || screenHeight != Screen.height)
            {
                FixCamera();
            }
        }
    }

    void FixCamera()
    {
        // The panel is 420 by 605 at a reference height of 1536. On a 1920 by 1536 screen with
        // Offset 0, h = 605 and w = 420, and the rect starts at x 0.78125 and y about 0.606, with
        // a height of about 0.394. Offset equal to width, the default, gives w = 0.
        var h = height * Screen.height / 1536;
        var w = (width - offset) / height * h;
        navCamera.rect = new Rect((Screen.width - w) / Screen.width, (Screen.height - h) / Screen.height, 1, 1 - (Screen.height - height * Screen.height / 1536) / Screen.height);
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        
    }
}
