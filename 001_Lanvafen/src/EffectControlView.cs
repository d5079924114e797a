/*
 * Drives the scene-settings panel: render quality, day or night, ambient and sun color, and sun
 * intensity. InitEnvironment must run before Start, because Start reads the quality it loads and
 * SetQuality writes into the post-processing profile it loads. Light values live in
 * HousePlanHelper.SunLight, and the handlers write into it and raise EventDispatcher events.
 * ignoreValueChange is raised while code sets controls itself, so their callbacks don't write
 * back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;
using Lanvafen.MelvoVio.Models;

public class EffectControlView : MonoBehaviour {
	private GameObject ambientPalette;
	private GameObject sunColorPalette;
	private PaletteSubView ambientPaletteView;
	private PaletteSubView sunColorPaletteView;
	private SliderGroup sunIntensity;
	private Image sunColor;
	private Image ambientColor;
	private CanvasGroup sunlightGroup;
	private Quality quality;
	private static Quality configQuality;
	private static string configAmbient;
	private Toggle lowQuality;
	private Toggle mediumQuality;
	private Toggle highQuality;
	private static PostProcessingProfile profile;
	private Toggle dayToogle;
	private Toggle nightToogle;
	private bool ignoreValueChange;
	private bool isInit;

	/// <summary>
	/// Enum.Parse throws if the saved text is not a Quality name, and a missing or empty value
	/// falls back to Medium. Medium and High both use the "Fantastic" level and differ only in
	/// screen-space reflections; for example, a saved "High" gives Fantastic with occlusion and
	/// reflections on.
	/// </summary>
	public static void InitEnvironment() {
		profile = Resources.Load<PostProcessingProfile>("PostProcessingProfile");
		string quality = ConfigHelper.GetConfigValue("Quality", string.Empty);
		if (!string.IsNullOrEmpty(quality)) {
			configQuality = (Quality)Enum.Parse(typeof(Quality), quality);
		} else {
			configQuality = Quality.Medium;
		}
		// Low uses the "Beautiful" level in SetQuality, and startup picks the same level for a
		// saved Low.
		string qualityLevel = configQuality == Quality.Low ? "Beautiful" : "Fantastic";
		foreach (string level in QualitySettings.names) {
			if (level == qualityLevel) {
				QualitySettings.SetQualityLevel(Array.IndexOf(QualitySettings.names, level), true);
				break;
			}
		}
		SwitchCameraEffect(profile.ambientOcclusion, configQuality != Quality.Low);
		SwitchCameraEffect(profile.screenSpaceReflection, configQuality == Quality.High);
		SwitchCameraEffect(profile.antialiasing, true);
	}

	void Start() {
		lowQuality = transform.Find("Quality/Low").GetComponent<Toggle>();
		mediumQuality = transform.Find("Quality/Medium").GetComponent<Toggle>();
		highQuality = transform.Find("Quality/High").GetComponent<Toggle>();
		// The starting toggle is set before any listener is attached, so it does not call
		// SetQuality. A configQuality left at None, because InitEnvironment has not run, falls to
		// the else branch and shows High.
		quality = configQuality;
		if (quality == Quality.Low) {
			lowQuality.isOn = true;
		} else if (quality == Quality.Medium) {
			mediumQuality.isOn = true;
		} else {
			highQuality.isOn = true;
		}
		// isOn is ignored, so a toggle being switched off also calls SetQuality with its own
		// level. That call does nothing while its level is still the current one.
		lowQuality.onValueChanged.AddListener((isOn) => {
			SetQuality(Quality.Low, true);
		});
		mediumQuality.onValueChanged.AddListener((isOn) => {
			SetQuality(Quality.Medium, true);
		});
		highQuality.onValueChanged.AddListener((isOn) => {
			SetQuality(Quality.High, true);
		});

		// 时间(白天黑夜)
		dayToogle = transform.Find("Day&Night/Day").GetComponent<Toggle>();
		nightToogle = transform.Find("Day&Night/Night").GetComponent<Toggle>();
		dayToogle.onValueChanged.AddListener((isOn) => {
			if (!ignoreValueChange && isOn) {
				SwitchDayNight(true);
			}
		});
		nightToogle.onValueChanged.AddListener((isOn) => {
			if (!ignoreValueChange && isOn) {
				SwitchDayNight(false);
			}
		});

		// 环境色
		ambientPalette = transform.Find("AmbientLight/Palette").gameObject;
		ambientPaletteView = ambientPalette.GetComponent<PaletteSubView>();
		ambientPaletteView.OnValueChange += ChangeAmbientColor;
		ambientColor = transform.Find("AmbientLight/Color/Image").GetComponent<Image>();
		// The swatch button opens or closes the palette. On opening, the palette is seeded with
		// the ambient color for the current time of day, with ignoreValueChange raised so that
		// ChangeAmbientColor drops any change the seeding raises.
		ambientColor.GetComponentInParent<Button>().onClick.AddListener(() => {
			ambientPalette.SetActive(!ambientPalette.activeInHierarchy);
			if (ambientPalette.activeInHierarchy) {
				ignoreValueChange = true;
				ambientPaletteView.InitByColor(DayTime ? HousePlanHelper.SunLight.DaytimeAmbientColor : HousePlanHelper.SunLight.NightAmbientColor);
				ignoreValueChange = false;
			}
		});

		// 阳光
		sunlightGroup = transform.Find("SunLight").GetComponent<CanvasGroup>();
		// 颜色
		sunColorPalette = transform.Find("SunLight/Palette").gameObject;
		sunColorPaletteView = sunColorPalette.GetComponent<PaletteSubView>();
		sunColorPaletteView.OnValueChange += ChangeSunColor;
		sunColor = transform.Find("SunLight/Color/Image").GetComponent<Image>();
		sunColor.GetComponentInParent<Button>().onClick.AddListener(() => {
			sunColorPalette.SetActive(!sunColorPalette.activeInHierarchy);
			if (sunColorPalette.activeInHierarchy) {
				ignoreValueChange = true;
				sunColorPaletteView.InitByColor((Color)HousePlanHelper.SunLight.Color);
				ignoreValueChange = false;
			}
		});
		// 强度
		sunIntensity = new SliderGroup(transform.Find("SunLight"), HousePlanHelper.SunLight.Intensity, 0, 3, ChangeSunIntensity);

		var reset = transform.Find("Reset").GetComponent<Button>();
		// SetQuality(Medium) without the listener flag sets mediumQuality.isOn, and that toggle's
		// listener calls SetQuality(Medium, true). The second call returns at once because
		// this.quality was already changed.
		reset.onClick.AddListener(() => {
			SetQuality(Quality.Medium);
			ResetSunLight();
		});

		isInit = true;
		RefreshUI();
	}

	private static bool SwitchCameraEffect(PostProcessingModel postProcessingModel, bool isOn) {
		postProcessingModel.enabled = isOn;
		return isOn;
	}

	/// <summary>
	/// toggleListener is true when a toggle's own listener calls this, so that toggle is not set
	/// again. this.quality is assigned before any toggle change, so the listener it fires sees no
	/// change and returns. The quality is saved as its name, which InitEnvironment parses on the
	/// next start.
	/// </summary>
	private void SetQuality(Quality quality, bool toggleListener = false) {
		if (quality == this.quality) {
			return;
		}
		this.quality = quality;
		var qualityLevel = "";
		switch (quality) {
			case Quality.Low:
				qualityLevel = "Beautiful";
				if (!toggleListener) {
					lowQuality.isOn = true; //设置Toggle选中项监听出事件
				}
				SwitchCameraEffect(profile.ambientOcclusion, false);
				SwitchCameraEffect(profile.screenSpaceReflection, false);
				break;
			case Quality.Medium:
				qualityLevel = "Fantastic";
				if (!toggleListener) {
					mediumQuality.isOn = true;
				}
				SwitchCameraEffect(profile.ambientOcclusion, true);
				SwitchCameraEffect(profile.screenSpaceReflection, false);
				break;
			case Quality.High:
			default:
				qualityLevel = "Fantastic";
				if (!toggleListener) {
					highQuality.isOn = true;
				}
				SwitchCameraEffect(profile.ambientOcclusion, true);
				SwitchCameraEffect(profile.screenSpaceReflection, true);
				break;
		}
		foreach (string level in QualitySettings.names) {
			if (level == qualityLevel) {
				QualitySettings.SetQualityLevel(Array.IndexOf(QualitySettings.names, level), true);
				break;
			}
		}
		ConfigHelper.SetConfigValue("Quality", quality.ToString());
	}

	/// <summary>
	/// Writes the daytime or the night ambient color, chosen by the current time, so editing at
	/// night leaves the day color unchanged.
	/// </summary>
	private void ChangeAmbientColor(Color color) {
		if (!ignoreValueChange) {
			ambientColor.color = color;
			if (DayTime) {
				HousePlanHelper.SunLight.DaytimeAmbientColor = color;
			} else {
				HousePlanHelper.SunLight.NightAmbientColor = color;
			}
			EventDispatcher.TriggerEvent(MyEventType.ChangeAmbientColor);
		}
	}

	private void ChangeSunColor(Color color) {
		if (!ignoreValueChange) {
			sunColor.color = color;
			HousePlanHelper.SunLight.Color = color;
			EventDispatcher.TriggerEvent(MyEventType.ChangeSunColor);
		}
	}

	private void ChangeSunIntensity(float intensity) {
		HousePlanHelper.SunLight.Intensity = intensity;
		EventDispatcher.TriggerEvent(MyEventType.ChangeSunIntensity);
	}

	public void RefreshUI() {
		if (isInit) {
			ignoreValueChange = true;
			dayToogle.isOn = DayTime;
			nightToogle.isOn = !DayTime;
			ignoreValueChange = false;
			sunIntensity.InitValue(HousePlanHelper.SunLight.Intensity);
			sunColor.color = HousePlanHelper.SunLight.Color;
			SwitchDayNightRefreshUI(DayTime);
		}
	}

	/// <summary>
	/// Day means SunLight.Time is exactly 9, and night sets it to 20, so any other time counts as
	/// night for DayTime. The method returns early when the requested state already holds, so no
	/// event is raised. The event carries the new time.
	/// </summary>
	private void SwitchDayNight(bool isDay) {
		if (isDay) {
			if (DayTime) {
				return;
			}
			HousePlanHelper.SunLight.Time = 9;
		} else {
			if (!DayTime) {
				return;
			}
			HousePlanHelper.SunLight.Time = 20;
		}
		SwitchDayNightRefreshUI(isDay);
		EventDispatcher.TriggerEvent(MyEventType.SwitchDayNight, HousePlanHelper.SunLight.Time);
	}

	/// <summary>
	/// After HousePlanHelper resets the light, the values go through the usual handlers so that
	/// their change events fire. Sun intensity and color are pushed only by day, when the sunlight
	/// controls are usable, and the ambient color for the current time is always pushed.
	/// </summary>
	private void ResetSunLight() {
		HousePlanHelper.ResetSunLight(false);
		if (DayTime) {
			sunIntensity.SetValue(HousePlanHelper.SunLight.Intensity);
			ChangeSunColor(HousePlanHelper.SunLight.Color);
		}
		ChangeAmbientColor(DayTime ? HousePlanHelper.SunLight.DaytimeAmbientColor : HousePlanHelper.SunLight.NightAmbientColor);
	}

	private void SwitchDayNightRefreshUI(bool isDay) {
		if (isDay) {
			sunlightGroup.alpha = 1;
			sunlightGroup.interactable = true;
			ambientColor.color = HousePlanHelper.SunLight.DaytimeAmbientColor;
		} else {
			sunlightGroup.alpha = 0.2f;
			sunlightGroup.interactable = false;
			ambientColor.color = HousePlanHelper.SunLight.NightAmbientColor;
		}
	}

	/// <summary>
	/// A mouse press outside an open palette closes it. A press on that palette's own swatch is
	/// left alone, because the swatch button's click already opens or closes the palette and
	/// closing here would undo it.
	/// </summary>
	void Update() {
		if (Input.GetMouseButtonDown(0)) {
			if (ambientPalette.activeInHierarchy) {
				if (!UIUtility.IsHitUI(ambientPalette.GetComponent<RectTransform>()) && !UIUtility.IsHitUI(ambientColor.GetComponent<RectTransform>())) {
					ambientPalette.SetActive(false);
				}
			}
			if (sunColorPalette.activeInHierarchy) {
				if (!UIUtility.IsHitUI(sunColorPalette.GetComponent<RectTransform>()) && !UIUtility.IsHitUI(sunColor.GetComponent<RectTransform>())) {
					sunColorPalette.SetActive(false);
				}
			}
		}
	}

	private bool DayTime {
		get {
			return HousePlanHelper.SunLight.Time == 9;
		}
	}

	private enum Quality {
		None,
		Low,
		Medium,
		High
	}
}
