/*
 * Applies and persists the graphics quality tier. It loads the post-processing profile and sets
 * the engine quality level, HBAO and screen-space reflection to match the tier, then stores the
 * choice and broadcasts a change event.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;

public static class EnvironmentHelper
{
    private static Quality configQuality;
    private static PostProcessingProfile profile;

    public static Quality Quality { get { return configQuality; } }
    
    public static void Init()
    {
        // Must run before SetQuality, which reads the loaded profile. A stored value that is not a
        // Quality name makes Enum.Parse throw.
        profile = Resources.Load<PostProcessingProfile>("PostProcessingProfile");
        var quality = ConfigHelper.GetConfigValue("Quality", "Medium");
        SetQuality((Quality)Enum.Parse(typeof(Quality), quality));
    }

    public static void SetQuality(Quality quality)
    {
        string name;
        // Low gives "Good" without HBAO or reflections, Medium gives "Beautiful" with HBAO only,
        // and High or any other value gives "Fantastic" with both.
        switch(quality)
        {
            case global::Quality.Low:
                name = "Good";
                EnableHBAO = false;
                SwitchCameraEffect(profile.screenSpaceReflection, false);
                break;
            case global::Quality.Medium:
                name = "Beautiful";
                EnableHBAO = true;
                SwitchCameraEffect(profile.screenSpaceReflection, false);
                break;
            case global::Quality.High:
            default:
                name = "Fantastic";
                EnableHBAO = true;
                SwitchCameraEffect(profile.screenSpaceReflection, true);
                break;
        }

        var qualityList = QualitySettings.names;
        // If no engine quality level has the chosen name, the current level is left as it is.
        // Passing true also applies the expensive setting changes.
        for (int i = 0; i < qualityList.Length; i++)
        {
            if (qualityList[i] == name)
            {
                QualitySettings.SetQualityLevel(i, true);
                break;
            }
        }

        configQuality = quality;
        ConfigHelper.SetConfigValue("Quality", quality.ToString());

        EventDispatcher.TriggerEvent(MyEventType.ChangeDisplayQuality, quality);
    }

    private static bool SwitchCameraEffect(PostProcessingModel postProcessingModel, bool isOn)
    {
        postProcessingModel.enabled = isOn;
        return isOn;
    }

    private static bool EnableHBAO
    {
        set
        {
            // Reaches every HBAO component on the camera's object and its children, skipping
            // inactive ones by Unity's default.
            var hbaoes = CameraControl.Instance.GetComponentsInChildren<HBAO>();
            foreach (var hbao in hbaoes)
            {
                hbao.enabled = value;
            }
        }
    }
}
