using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Side panel for one wall, holding sliders for thickness, length and height and two toggles for
/// the wall type. Open must store the wall before Start runs, because Start reads its size and
/// type. Edits go out as ViewHelper.Execute commands, with type codes 7 (low wall), 6 (bearing
/// wall) and 5 (neither).
/// </summary>
public class SingleWallControlView : MonoBehaviour, IControlView
{
    StructuralPart wall;
    Toggle lowWallToggle, bearingWallToggle;
    CanvasGroup heightGroup;

    public void Open(params object[] args)
    {
        wall = (StructuralPart)args[0];
    }

    void Start()
    {
        transform.Find("Title/Delete").GetComponent<Button>().onClick.AddListener(() =>
        {
            Delete();
        });
        // Thickness uses Size.Y within 0.05..0.4, length uses Size.X within 0.3..20, and height
        // uses Size.Z up to the floor height.
        SliderGroup thickness = new SliderGroup(transform.Find("Thickness"), wall.Size.Y, 0.05f, 0.4f, 1, value => 
        {
            ViewHelper.Execute("Width", value);
        });
        SliderGroup length = new SliderGroup(transform.Find("Length"), wall.Size.X, 0.3f, 20f, 1, value =>
        {
            ViewHelper.Execute("Length", value);
        });
        SliderGroup height = new SliderGroup(transform.Find("Height"), wall.Size.Z, 0.01f, HousePlanHelper.FloorHeight, 1, value =>
        {
            ViewHelper.Execute("Height", value);
        });

        lowWallToggle = transform.Find("Type/LowWall").GetComponent<Toggle>();
        bearingWallToggle = transform.Find("Type/BearingWall").GetComponent<Toggle>();
        heightGroup = transform.Find("Height").GetComponent<CanvasGroup>();
        // Initial toggle states are set before any listener is attached, so opening the panel
        // sends no Type command. The height slider is usable only for type 7.
        if(wall.Type == 7)
        {
            heightGroup.alpha = 1f;
            heightGroup.interactable = true;
            lowWallToggle.isOn = true;
        }
        else
        {
            if(wall.Type == 6)
            {
                bearingWallToggle.isOn = true;
            }
            heightGroup.alpha = 0.3f;
            heightGroup.interactable = false;
        }

        lowWallToggle.onValueChanged.AddListener(isOn =>
        {
            if (isOn)
            {
                // The toggles are kept mutually exclusive by hand. Turning the other one off runs
                // its off handler, which sends Type 5 and resets the height first, and the Type 7
                // that follows wins.
                if (bearingWallToggle.isOn)
                {
                    bearingWallToggle.isOn = false;
                }
                ViewHelper.Execute("Type", 7);
                heightGroup.DOFade(1, 0.5f).Play();
                heightGroup.interactable = true;
            }
            else
            {
                ViewHelper.Execute("Type", 5);
                // Leaving low-wall mode restores the full floor height and greys out the slider.
                height.SetValue(HousePlanHelper.FloorHeight);
                heightGroup.DOFade(0.3f, 0.5f).Play();
                heightGroup.interactable = false;
            }
        });

        bearingWallToggle.onValueChanged.AddListener(isOn =>
        {
            if (isOn)
            {
                if (lowWallToggle.isOn)
                {
                    lowWallToggle.isOn = false;
                }
                ViewHelper.Execute("Type", 6);
                // A bearing wall always spans the full floor height.
                height.SetValue(HousePlanHelper.FloorHeight);
            }
            else
            {
                ViewHelper.Execute("Type", 5);
                height.SetValue(HousePlanHelper.FloorHeight);
            }
        });
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Delete) && !UIUtility.IsFocusOnInputField)
        {
            ViewHelper.Execute("Delete");
        }
    }

    void Delete()
    {
        ViewHelper.Execute("Delete");
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    public void Refresh()
    {

    }
}
