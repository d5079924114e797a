/*
 * Edits the Wall passed to Open. Start builds sliders for thickness, length and height, plus
 * toggles for the length endpoint and the wall type. Each change is sent to ViewHelper.Execute as
 * a named command with its value. Start reads wall, so Open has to be called before Start runs.
 * The title delete button or the Delete key sends "Delete", and Close destroys the panel.
 */
using System;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class WallControlView : MonoBehaviour, IControlView
{
    private Wall wall;
    private Toggle lowWallToggle;
    private Toggle bearingWallToggle;
    private CanvasGroup heightGroup;

    /// <summary>
    /// Starts at 3 in Start; toggle A adds or removes 1 and toggle B adds or removes 2. Both off
    /// gives 3, A only 4, B only 5, both 6, and the value is sent with every length change.
    /// </summary>
    private int pointType;

    public void Open(params object[] args)
    {
        wall = (Wall)args[0];
    }

    void Start()
    {
        pointType = 3;
        transform.Find("Title/Delete").GetComponent<Button>().onClick.AddListener(() =>
        {
            Delete();
        });

        //宽度
        new SliderGroup(transform.Find("Thickness"), wall.Width, 0.05f, 0.4f, 1, value =>
        {
            ViewHelper.Execute("Thickness", value);
        });


        // Length runs from 0.3 to 20 and is sent together with the current pointType.
        new SliderGroup(transform.Find("Length"), ExWall.GetLength(wall), 0.3f, 20f, 1, value =>
        {
            ViewHelper.Execute("Length", value,pointType);
        });

        // Height is capped at the floor height.
        new SliderGroup(transform.Find("Height"), wall.Height, 0.01f, HousePlanHelper.FloorHeight, 1, value =>
        {
            ViewHelper.Execute("Height", value);
        });


        transform.Find("LengthSub/A").GetComponent<Toggle>().onValueChanged.AddListener(isOn =>
        {
            if (isOn)
            {
                pointType++;
            }
            else
            {
                pointType--;
            }
        });

        transform.Find("LengthSub/B").GetComponent<Toggle>().onValueChanged.AddListener(isOn =>
        {
            if (isOn)
            {
                pointType += 2;
            }
            else
            {
                pointType -= 2;
            }
        });

        lowWallToggle = transform.Find("Type/LowWall").GetComponent<Toggle>();
        bearingWallToggle = transform.Find("Type/BearingWall").GetComponent<Toggle>();
        heightGroup = transform.Find("Height").GetComponent<CanvasGroup>();
        // Initial states are set before any listener below is added, so they send no command. Only
        // a low wall has its height slider enabled; the other types dim it to 0.3 and lock it.
        if (wall.Type == (int)WallType.LowWall)
        {
            heightGroup.alpha = 1f;
            heightGroup.interactable = true;
            lowWallToggle.isOn = true;
        }
        else
        {
            if (wall.Type == (int)WallType.BearingWall)
            {
                bearingWallToggle.isOn = true;
            }
            heightGroup.alpha = 0.3f;
            heightGroup.interactable = false;
        }

        // Switching a low wall on first turns the bearing toggle off, which sends NormalWall
        // through that toggle's listener. LowWall is then sent, so it ends up as the type.
        lowWallToggle.onValueChanged.AddListener(isOn =>
       {
           if (isOn)
           {
               if (bearingWallToggle.isOn)
               {
                   bearingWallToggle.isOn = false;
               }
               ViewHelper.Execute("Type", WallType.LowWall);
               heightGroup.DOFade(1f, 0.5f).Play();
               heightGroup.interactable = true;
           }
           else
           {
               ViewHelper.Execute("Type", WallType.NormalWall);
               heightGroup.DOFade(0.3f, 0.5f).Play();
               heightGroup.interactable = false;
           }
       });
        // Likewise, turning the bearing toggle on sends NormalWall through the low toggle and dims
        // the height, then sends BearingWall.
        bearingWallToggle.onValueChanged.AddListener(isOn =>
        {
            if (isOn)
            {
                if (lowWallToggle.isOn)
                {
                    lowWallToggle.isOn = false;
                }
                ViewHelper.Execute("Type", WallType.BearingWall);
            }
            else
            {
                ViewHelper.Execute("Type", WallType.NormalWall);
            }
        });
    }

    void Update()
    {
        // The Delete key is ignored while an input field has focus, so editing text does not
        // delete the wall.
        if (Input.GetKeyUp(KeyCode.Delete) && !UIUtility.IsFocusOnInputField)
        {
            ViewHelper.Execute("Delete");
        }
    }

    private void Delete()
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
