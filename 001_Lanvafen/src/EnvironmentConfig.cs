/*
 * Converts between the serialized EnvironmentConfig and the EnvironmentSetting model in both
 * directions through implicit operators.
 */
using System;
using UnityEngine;
using Lanvafen.MelvoVio.Models;

[Serializable]
public class EnvironmentConfig
{
    public string Name;
    public int Time;
    public Sprite Icon;
    public Color SunColor;
    public float SunIntensity;
    public Color AmbientColor;
    public Cubemap Skybox;
    public Texture SkyboxThumb;
    public Color SkyboxTint;
    public float SkyboxExposure;
    /// <summary>
    /// The three NonSerialized fields are filled at runtime only, for example by the conversion
    /// from EnvironmentSetting.
    /// </summary>
    [NonSerialized]
    public Material SkyboxMaterial;
    [NonSerialized]
    public int SkyboxId;
    [NonSerialized]
    public float SkyboxRotation;

    public static implicit operator EnvironmentSetting(EnvironmentConfig config)
    {
        return new EnvironmentSetting
        {
            Time = config.Time,
            SunColor = config.SunColor,
            SunIntensity = config.SunIntensity,
            AmbientColor = config.AmbientColor,
            Skybox = config.Time == 21 ? -2 : -1,
            SkyboxExposure = config.Time == 21 ? config.SkyboxExposure : config.SunIntensity * 0.75f,
            SkyboxTint = config.SkyboxTint,
            SkyboxRotation = config.SkyboxRotation
        };
    }

    public static implicit operator EnvironmentConfig(EnvironmentSetting setting)
    {
        // The time is rounded before the profile lookup, so 20.6 finds the entry for 21. The
        // profile must contain an entry for that rounded time, since its fields are read without a
        // null check.
        var time = Mathf.RoundToInt(setting.Time);
        var config = ConfigHelper.EnvironmentProfile.Environments.Find(m => m.Time == time);
        return new EnvironmentConfig
        {
            Name = config.Name,
            Time = time,
            Icon = config.Icon,
            SunColor = setting.SunColor,
            SunIntensity = setting.SunIntensity,
            AmbientColor = setting.AmbientColor,
            Skybox = config.Skybox,
            SkyboxExposure = setting.Time == 21 ? setting.SkyboxExposure : setting.SunIntensity * 0.75f,
            SkyboxTint = setting.SkyboxTint,
            SkyboxThumb = config.SkyboxThumb,
            SkyboxId = setting.Skybox,
            SkyboxRotation = setting.SkyboxRotation,
        };
    }
}
