/*
 * Drives the environment panel: one toggle per configured time of day, a list of outdoor skybox
 * scenes, skybox rotation, render quality, sun intensity, sun color and ambient color. Picking a
 * time in ChooseTime loads that time's stored setting from the house plan and its config. It
 * rebuilds the scene list when moving to or from time 21, then pushes the stored values into the
 * controls. Each control's listener writes both the plan's EnvironmentSetting and the
 * EnvironmentConfig, updating the skybox material or raising change events. Skybox picks go
 * through ChooseSkybox, and downloads wait in WaitDownLoad and are dropped if skyboxRequest has
 * moved on.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnvironmentSettingView : ViewPresenter
{
    public Toggle defaultScene;
    /// <summary>
    /// Scene toggles: index 0 is always defaultScene, and index i + 1 matches outdoor scene i of
    /// the current filtered list.
    /// </summary>
    Toggle[] scenes;
    MJTextureLoader textureLoader;
    public PaletteSubIIView sunPalette;
    public PaletteSubIIView ambientPalette;
    Toggle lowQuality, mediumQuality, highQuality;
    /// <summary>
    /// Config for the chosen time, set in ChooseTime; it holds the skybox material that rotation,
    /// exposure and texture changes are written to.
    /// </summary>
    EnvironmentConfig environmentConfig;
    /// <summary>
    /// The plan's stored entry for the chosen time; listeners copy each change here as well as into
    /// environmentConfig.
    /// </summary>
    EnvironmentSetting environmentSetting;
    /// <summary>
    /// True while ChooseTime loads values into the controls, so the sun and ambient listeners skip
    /// their individual change events.
    /// </summary>
    bool ignoreValueChange;
    /// <summary>
    /// Time chosen last; it is -1 until the first ChooseTime, and it tells when the scene list must
    /// be rebuilt after leaving time 21.
    /// </summary>
    int lastTime = -1;
    /// <summary>
    /// Counts sky choices and time changes, so a download only applies if nothing newer came.
    /// </summary>
    int skyboxRequest;

    CanvasGroup sunGroup;
    Slider skyboxRotationSlider;
    Slider sunIntensitySlider;

    protected override void WhenStart()
    {
        skyboxRotationSlider = transform.Find("SkyBox/Slider").GetComponent<Slider>();
        Text rotationValue = skyboxRotationSlider.handleRect.Find("Text").GetComponent<Text>();
        // Rotation goes to the setting, the config and the material's _Rotation, and is shown on
        // the handle with a degree sign, so 90 shows as 90°.
        skyboxRotationSlider.onValueChanged.AddListener((value) =>
        {
            environmentSetting.SkyboxRotation = value;
            environmentConfig.SkyboxRotation = value;
            environmentConfig.SkyboxMaterial.SetFloat("_Rotation", value);
            rotationValue.text = value + "°";
        });
        transform.Find("Reset").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Reset looks up the default config for the plan's current time and overwrites that
            // time's plan setting with it, then calls ChooseTime with the same list index to
            // reload the controls.
            EnvironmentConfig environment = ConfigHelper.EnvironmentProfile.Environments.Find(m => m.Time == HousePlanHelper.Plan.SunLight.Time);
            int envIndex = HousePlanHelper.Plan.EnvironmentSettings.FindIndex(m => m.Time == environment.Time);
            HousePlanHelper.Plan.EnvironmentSettings[envIndex] = (EnvironmentSetting)environment;
            ChooseTime(envIndex);
        });

        lowQuality = transform.Find("Quality/Low").GetComponent<Toggle>();
        mediumQuality = transform.Find("Quality/Medium").GetComponent<Toggle>();
        highQuality = transform.Find("Quality/High").GetComponent<Toggle>();
        // The toggle for the current quality is switched on before any listener is added, so this
        // step does not call SetQuality.
        Quality q = EnvironmentHelper.Quality;
        if (q == Quality.Low)
        {
            lowQuality.isOn = true;
        }
        else if (q == Quality.Medium)
        {
            mediumQuality.isOn = true;
        }
        else
        {
            highQuality.isOn = true;
        }
        lowQuality.onValueChanged.AddListener((isOn) =>
        {
            EnvironmentHelper.SetQuality(Quality.Low);
        });
        mediumQuality.onValueChanged.AddListener((isOn) =>
        {
            EnvironmentHelper.SetQuality(Quality.Medium);
        });
        highQuality.onValueChanged.AddListener((isOn) =>
        {
            EnvironmentHelper.SetQuality(Quality.High);
        });

        // The loader's default texture is the loading sprite; thumbnails loaded through it are
        // released in WhenDestroy.
        textureLoader = new MJTextureLoader(Singleton<UIManager>.Instance.GetSprite("loading_tex16x9").texture);
        List<EnvironmentConfig> environments = ConfigHelper.EnvironmentProfile.Environments;
        Toggle[] times = new Toggle[environments.Count];
        // One toggle per configured time, laid out horizontally with no spacing; times[index]
        // keeps each toggle so the plan's time can be switched on at the end.
        InstantiateListTemplate<EnvironmentConfig>(environments, transform.Find("Time/Times/Template").gameObject, false, 0, false, (index, obj) =>
        {
            Toggle time = obj.GetComponentInChildren<Toggle>();
            times[index] = time;
            Image i = obj.transform.Find("Image").GetComponent<Image>();
            i.sprite = environments[index].Icon;
            Text t = obj.transform.Find("Image/Text").GetComponent<Text>();
            t.text = environments[index].Name;

            time.onValueChanged.AddListener((isOn) =>
            {
                // The chosen time fades to full opacity over 0.25 seconds and loads through
                // ChooseTime; a time being switched off fades to half.
                if (isOn)
                {
                    i.DOFade(1, 0.25f).Play();
                    t.DOFade(1, 0.25f).Play();
                    ChooseTime(index);
                }
                else
                {
                    i.DOFade(0.5f, 0.25f).Play();
                    t.DOFade(0.5f, 0.25f).Play();
                }
            });
        });

        sunGroup = transform.Find("SunLight").GetComponent<CanvasGroup>();

        defaultScene.onValueChanged.AddListener((isOn) =>
        {
            // The default scene uses id -2 at time 21 and -1 otherwise, then applies the time's
            // own cubemap.
            environmentConfig.SkyboxId = environmentConfig.Time == 21 ? -2 : -1;
            ChooseSkybox(environmentConfig.Skybox, environmentConfig.SkyboxId);
        });

        sunIntensitySlider = transform.Find("SunLight/Intensity/Slider").GetComponent<Slider>();
        sunIntensitySlider.onValueChanged.AddListener((value) =>
        {
            environmentSetting.SunIntensity = value;
            environmentConfig.SunIntensity = value;
            // At time 19 or earlier, sky exposure follows intensity at three quarters, so 1.2
            // gives 0.9; later times leave exposure unchanged.
            if (environmentConfig.Time <= 19)
            {
                environmentConfig.SkyboxExposure = value * 0.75f;
                environmentSetting.SkyboxExposure = value * 0.75f;
                environmentConfig.SkyboxMaterial.SetFloat("_Exposure", environmentConfig.SkyboxExposure);
            }
            if (!ignoreValueChange)
            {
                EventDispatcher.TriggerEvent(MyEventType.ChangeSunIntensity);
            }
        });
        sunPalette.OnValueChange += SunPalette_OnValueChange;
        ambientPalette.OnValueChange += AmbientPalette_OnValueChange;

        // When this turns the toggle on, its listener calls ChooseTime, which sets
        // environmentSetting and environmentConfig before the other listeners read them.
        int timeIndex = environments.FindIndex(m => m.Time == HousePlanHelper.Plan.SunLight.Time);
        times[timeIndex].isOn = true;
    }

    void SunPalette_OnValueChange(Color color)
    {
        // The color goes to the plan as an IColor and to the config as a Color; during ChooseTime
        // the event is held back.
        environmentSetting.SunColor = (IColor)color;
        environmentConfig.SunColor = color;
        if (!ignoreValueChange)
        {
            EventDispatcher.TriggerEvent(MyEventType.ChangeSunColor);
        }
    }

    void AmbientPalette_OnValueChange(Color color)
    {
        environmentSetting.AmbientColor = (IColor)color;
        environmentConfig.AmbientColor = color;
        if (!ignoreValueChange)
        {
            EventDispatcher.TriggerEvent(MyEventType.ChangeAmbientColor);
        }
    }

    void ChooseTime(int index)
    {
        // Counting this as a sky change makes any pending WaitDownLoad result skip its apply.
        skyboxRequest++;
        EnvironmentConfig environment = ConfigHelper.EnvironmentProfile.Environments[index];
        HousePlanHelper.Plan.SunLight.Time = environment.Time;
        // The plan's setting with the same Time is the source; the config is built from it and
        // also stored as HousePlanHelper.Environment.
        environmentSetting = HousePlanHelper.Plan.EnvironmentSettings.Find(m => m.Time == environment.Time);
        HousePlanHelper.Environment = (EnvironmentConfig)environmentSetting;
        environmentConfig = HousePlanHelper.Environment;

        // Time 21 lists scenes with TimePeriod 1 and other times list TimePeriod 0; TimePeriod 2
        // appears for every time.
        List<OutdoorScene> outdoorScenes = ConfigHelper.Category.OutdoorScenes.FindAll(m => (environment.Time == 21 ? m.TimePeriod == 1 : m.TimePeriod == 0) || m.TimePeriod == 2);
        // All non-21 times share one filter, so the list is rebuilt only on the first call or when
        // moving to or from time 21.
        if (environment.Time == 21 || lastTime == 21 || scenes == null)
        {
            if (scenes != null)
            {
                // Index 0 is defaultScene itself and is kept; only the cloned scene toggles are
                // destroyed.
                for (int i = 1; i < scenes.Length; i++)
                {
                    Destroy(scenes[i].gameObject);
                }
            }
            scenes = new Toggle[outdoorScenes.Count + 1];
            scenes[0] = defaultScene;
            // defaultScene serves as the template, so clones go after it with 5 units of spacing
            // and the scroll content is resized.
            InstantiateListTemplate<OutdoorScene>(outdoorScenes, defaultScene.gameObject, false, 5, true, (i, obj) =>
            {
                RawImage raw = obj.transform.Find("Background").GetComponent<RawImage>();
                // The texture returned now is shown until the callback assigns the downloaded
                // thumbnail.
                raw.texture = textureLoader[ConfigHelper.WebConfig.PicturePath + outdoorScenes[i].Thumb, (tex) => raw.texture = tex, false, Priority.Normal, PlaceHolderType.X1x1];

                Toggle scene = obj.GetComponent<Toggle>();
                scene.isOn = false;
                scene.onValueChanged.AddListener((isOn) =>
                {
                    if (isOn)
                    {
                        // A bundle already present loads its cubemap at once; otherwise it is
                        // downloaded, progress shows on the toggle, and WaitDownLoad applies it
                        // later.
                        if (AssetBundleManager.BundleExists(outdoorScenes[i].Bundle))
                        {
                            AssetBundleManager.LoadAsset<Cubemap>(outdoorScenes[i].Bundle, HousePlanHelper.Plan.Id, (cubmap) =>
                            {
                                ChooseSkybox(cubmap, outdoorScenes[i].Id);
                            });
                        }
                        else
                        {
                            AssetBundleManager.DownLoad(outdoorScenes[i].Bundle);
                            BundleProgressView.Show(scene.GetComponent<RectTransform>(), outdoorScenes[i].Bundle, .75f);
                            StartCoroutine(WaitDownLoad(outdoorScenes[i].Bundle, outdoorScenes[i].Id));
                        }
                    }
                });
                scenes[i + 1] = scene;
            });

            defaultScene.transform.Find("Background").GetComponent<RawImage>().texture = environment.SkyboxThumb;
        }

        // After time 19 the sun controls are dimmed and disabled.
        if (environment.Time > 19)
        {
            sunGroup.alpha = 0.25f;
            sunGroup.interactable = false;
        }
        else
        {
            sunGroup.alpha = 2;
            sunGroup.interactable = true;
        }

        // A SkyboxId that matches no outdoor scene, such as -1 or -2, makes FindIndex return -1,
        // so sceneIndex 0 selects the default toggle.
        int sceneIndex = outdoorScenes.FindIndex(m => m.Id == HousePlanHelper.Environment.SkyboxId);
        sceneIndex++;
        scenes[sceneIndex].isOn = true;

        skyboxRotationSlider.value = environmentConfig.SkyboxRotation;

        // Slider and palette values load while ignoreValueChange is set, and a single
        // ChangeEnvironmentSetting event stands in for the separate events.
        ignoreValueChange = true;
        sunIntensitySlider.value = environmentConfig.SunIntensity;
        sunPalette.Init((HSBColor)environmentConfig.SunColor);
        ambientPalette.Init((HSBColor)environmentConfig.AmbientColor);
        lastTime = environment.Time;
        EventDispatcher.TriggerEvent(MyEventType.ChangeEnvironmentSetting);
        ignoreValueChange = false;
    }

    void ChooseSkybox(Cubemap cubemap, int id)
    {
        skyboxRequest++;
        // For any time other than 21, the id goes to every non-21 setting, so those times share
        // one skybox; time 21 keeps its own.
        if (environmentConfig.Time != 21)
        {
            foreach (EnvironmentSetting env in HousePlanHelper.Plan.EnvironmentSettings)
            {
                if (env.Time != 21)
                {
                    env.Skybox = id;
                }
            }
        }
        else
        {
            environmentSetting.Skybox = id;
        }
        environmentConfig.SkyboxId = id;
        // The cubemap is shown by setting the material's _Tex.
        environmentConfig.SkyboxMaterial.SetTexture("_Tex", cubemap);
    }

    IEnumerator WaitDownLoad(string bundle, int id)
    {
        // The number is taken after incrementing; a later ChooseTime, ChooseSkybox or download
        // raises skyboxRequest, and this result is then discarded.
        int request = ++skyboxRequest;
        // Polls once per frame until the bundle's progress reaches 1.
        while (AssetBundleManager.Progress(bundle) < 1)
        {
            yield return null;
        }
        if (AssetBundleManager.Progress(bundle) == 1)
        {
            AssetBundleManager.LoadAsset<Cubemap>(bundle, HousePlanHelper.Plan.Id, (cubmap) =>
            {
                if (request == skyboxRequest)
                {
                    ChooseSkybox(cubmap, id);
                }
            });
        }
    }

    /// <summary>
    /// Clones the template once per item under its parent, names each clone by index, positions it,
    /// then passes it to action. Horizontally, clone k sits (width + spacing) * k to the right,
    /// where k is i + 1 if the template is active and i otherwise: width 200, spacing 5 and an
    /// active template put clone 0 at +205 and clone 1 at +410. Vertically, positive spacing stacks
    /// the clones downward by height plus spacing.
    /// </summary>
    void InstantiateListTemplate<T>(List<T> items, GameObject template, bool isVertical, float spacing, bool isScrollRect, System.Action<int, GameObject> action)
    {
        Transform parent = template.transform.parent;
        Vector2 sizeDelta = template.GetComponent<RectTransform>().sizeDelta;
        Vector2 anchoredPosition = template.GetComponent<RectTransform>().anchoredPosition;

        for (int i = 0; i < items.Count; i++)
        {
            GameObject instance = Instantiate(template);
            instance.name = i.ToString();
            instance.SetActive(true);
            instance.transform.SetParent(parent, false);
            instance.GetComponent<RectTransform>().anchoredPosition = anchoredPosition + (isVertical ? new Vector2(0, (spacing > 0 ? -(sizeDelta.y + spacing) : (sizeDelta.y - spacing)) * (template.activeSelf ? i + 1 : i)) : new Vector2((sizeDelta.x + spacing) * (template.activeSelf ? i + 1 : i), 0));
            action(i, instance);
        }

        // With isScrollRect set, the parent is resized to hold every clone plus an active
        // template: 4 items, width 200 and spacing 5 give 5 * 205 = 1025.
        if (isScrollRect)
        {
            RectTransform content = template.transform.parent.GetComponent<RectTransform>();
            if (isVertical)
            {
                content.sizeDelta = new Vector2(content.sizeDelta.x, (template.activeSelf ? items.Count + 1 : items.Count) * (sizeDelta.y + Mathf.Abs(spacing)));
            }
            else
            {
                content.sizeDelta = new Vector2((template.activeSelf ? items.Count + 1 : items.Count) * (sizeDelta.x + Mathf.Abs(spacing)), content.sizeDelta.y);
            }
        }
    }

    protected override void WhenDestroy()
    {
        // Releases the textures loaded by textureLoader.
        textureLoader.DestroyTexture();
    }
}
