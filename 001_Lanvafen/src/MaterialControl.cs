/*
 * Keeps one Unity Material and its IMaterial model in step, and provides static helpers that load
 * goods assets from asset bundles, rebuild their materials and switch the camera into editing or
 * viewing modes. A load starts at a public LoadAsset overload and reaches the private LoadAsset.
 * When no model config is given, the bundle's first GameObject, or else its first asset, is turned
 * into a material or an instance. Otherwise a ModelConfig is read from local storage or fetched
 * from the API and handed to InitModelConfig, which builds a styled material or a wrapped model.
 * InitCustomMaterials then applies the goods item's saved material settings. ChangeModelStyle
 * follows the same config path into InitModelStyle to restyle an object that already exists.
 */
using System.Collections;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.Rendering;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using MJLitJson;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// 材质控制器
/// </summary>
public class MaterialControl : ISelect
{
	/// <summary>
	/// The live material that every action method writes to, while Model receives the same values
	/// as plain data.
	/// </summary>
	private Material material;

	public IMaterial Model { get; private set; }

	public MaterialControl(Material material, IMaterial model)
	{
		this.material = material;

		this.Model = model;
	}

	[ActionName("Metallic")]
	public void Metallic(float metallic)
	{
		Model.Metallic = metallic;
		// Only the _Metallic property is set; the shader itself is left as it is.
		material.SetFloat("_Metallic", metallic);
	}

	/// <summary>
	/// Both gloss properties get the value because CreateMaterial reads _GlossMapScale when a
	/// _MetallicGlossMap texture is present and _Glossiness when it is not, so the value holds
	/// whichever way it is read back.
	/// </summary>
	[ActionName("Smoothness")]
	public void Smoothness(float smoothness)
	{
		Model.Smoothness = smoothness;

		material.SetFloat("_GlossMapScale", smoothness);
		material.SetFloat("_Glossiness", smoothness);
	}

	[ActionName("Standard")]
	public void Standard(bool standard)
	{
		Model.Standard = standard;
		// true selects the "Standard" shader and false selects "Standard (Specular setup)";
		// LoadShader keeps the blend mode that the material's RenderType tag had before the swap.
		LoadShader(material, standard);
	}

	/// <summary>
	/// Close, Select and UnSelect have empty bodies and change nothing.
	/// </summary>
	[ActionName("Close")]
	public void Close()
	{
	}

	public void Select()
	{
	}

	public void UnSelect()
	{
	}

	#region -- 模型修改

	/// <summary>
	/// 模型编辑环境.
	/// </summary>
	public static GameObject Environment { get; private set; }

	/// <summary>
	/// 进入模型编辑.
	/// </summary>
	public static void EnterModelEditorView(GameObject goodsObj)
	{
		// Unity's bool test on an Object is false for a destroyed object too, so the environment
		// prefab is instantiated on first use and again whenever it has been destroyed; otherwise
		// it is reused.
		if (!Environment)
		{
			Environment = GameObject.Instantiate(Resources.Load<GameObject>("EditModel/Environment"));
			Environment.name = "EditModelEnvironment";
		}
		goodsObj.transform.parent = Environment.transform;
		CameraControl.Instance.EnableModelEditorView = true;
		// Only objects that carry a MeshRenderer move to the Goods layer; objects with other
		// renderer types, such as SkinnedMeshRenderer, keep their layer.
		int goodsLayer = LayerMask.NameToLayer("Goods");
		var meshFilters = goodsObj.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer mr in meshFilters)
		{
			mr.gameObject.layer = goodsLayer;
		}

		// 聚焦物品
		Bounds bounds = CombineMeshes.GetBounds(goodsObj);
		var birdViewBhv = CameraControl.Instance.GetCameraBehaviour(CameraView.ModelEditorView) as BirdViewBehaviour;
		birdViewBhv.CorrectPosition(bounds.center, bounds.size);
		// Fixed angles 145 and 28 are set without damping, so the camera jumps straight to them
		// instead of easing.
		birdViewBhv.EulerAnglesNonDamping(new Vector2(145, 28));
	}

	/// <summary>
	/// As a coroutine this runs only when started through StartCoroutine; it waits 2 seconds of
	/// scaled time before asking the plan's probe manager to refresh.
	/// </summary>
	private static IEnumerator RefreshReflectionProbe()
	{
		yield return new WaitForSeconds(2f);
		Common.CurPlan.roomsmanager.probesmanager.RefreshProbe(string.Empty);
	}

	#endregion

	/// <summary>
	/// 进入铺贴界面.
	/// </summary>
	public static void EnterPavingView(GameObject goodsObj, string goodsId)
	{
		
		// Requires goodsObj to have a parent. When the grandparent is the wall surfaces root, the
		// wall is looked up by plan id and the parent's name. Paving is refused unless the wall
		// angle is a multiple of 90: an angle of 45 gives 45 % 90 = 45, so a tip is shown and
		// nothing else happens, while an angle of 180 gives 0 and paving goes ahead.
		if (goodsObj.transform.parent.parent == Singleton<DataController>.Instance.WallSurfacesParent
			&& Singleton<WallManager>.Instance.wallSurfaces
				[HousePlanHelper.Plan.Id][goodsObj.transform.parent.name].Model.Angle % 90 != 0)
		{
			HTTPEvents.InfoTipsHandle(InfoStr.Sloping_Pavingarea_);
			return;
		}
		CameraControl.Instance.SwitchCameraView(CameraView.PavingView);
		Singleton<UIManager>.Instance.ShowUI(UIType.JoinToolView, null, goodsObj, goodsId);
	}

	/// <summary>
	/// 进入物品精细视角.
	/// </summary>
	public static void EnterGoodsView(GameObject goodsObj, string planId, DecoData decoData, bool hasExplodedView = false)
	{
		Bounds bounds = CombineMeshes.GetBounds(goodsObj);
		var birdViewBhv = CameraControl.Instance.GetCameraBehaviour(CameraView.GoodsView) as BirdViewBehaviour;
		birdViewBhv.CorrectPosition(bounds.center, bounds.size);
		// The current main camera's yaw (eulerAngles.y) is passed first and its pitch
		// (eulerAngles.x) second, so the goods view opens at the same heading as the scene view.
		birdViewBhv.EulerAnglesNonDamping(new Vector2(Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.x));
		Singleton<UIManager>.Instance.ShowUI(UIType.ModelDisplayView, null, hasExplodedView, goodsObj, decoData);
		CameraControl.Instance.SwitchCameraView(CameraView.GoodsView);
	}

	/// <summary>
	/// 进入物品精细视角.
	/// </summary>
	public static void EnterGoodsViewX(GameObject goodsObj, string planId, DecoData decoData)
	{
		Goods goods = HousePlanHelper.GetDecorateItem(decoData.id);
		// && binds tighter than ||, so this reads as DM, or QM, or (DD and a name starting with
		// "ceiling_"). A DD object without that prefix takes the reload path below.
		if (goodsObj.layer == LayerMask.NameToLayer("DM") || goodsObj.layer == LayerMask.NameToLayer("QM")
			|| goodsObj.layer == LayerMask.NameToLayer("DD") && goodsObj.name.StartsWith("ceiling_"))
		{
			// 为了保证模型正常显示，克隆一份
			GameObject clonedObj = GameObject.Instantiate(goodsObj);
			// Only the clone root's MonoBehaviours are destroyed, and Destroy takes effect at the
			// end of the frame; child objects keep their scripts.
			MonoBehaviour[] components = clonedObj.GetComponents<MonoBehaviour>();
			foreach (MonoBehaviour component in components)
			{
				GameObject.Destroy(component);
			}
			int goodsLayer = LayerMask.NameToLayer("Goods");
			clonedObj.transform.parent = HousePlanHelper.PlanRoot;
			// Only the clone root moves to the Goods layer here, whereas the reload path below
			// moves every renderer's object.
			clonedObj.layer = goodsLayer;
			Bounds bounds = CombineMeshes.GetBounds(clonedObj);
			var birdViewBhv = CameraControl.Instance.GetCameraBehaviour(CameraView.GoodsView) as BirdViewBehaviour;
			birdViewBhv.CorrectPosition(bounds.center, bounds.size);
			if (goodsObj.layer == LayerMask.NameToLayer("DD"))
			{
				// DD ceiling pieces get the fixed angles 180 and -90 instead of the main camera's
				// angles.
				birdViewBhv.EulerAnglesNonDamping(new Vector2(180, -90));
			}
			else
			{
				birdViewBhv.EulerAnglesNonDamping(new Vector2(Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.x));
			}
			if (goods.Materials == null)
			{
				// A missing list is created and stored on the goods item itself, so the display
				// view always gets a list and the same list stays attached to the item.
				goods.Materials = new List<IMaterial>();
			}
			Singleton<UIManager>.Instance.ShowUI(UIType.ModelDisplayView, null, goods.Materials, clonedObj, decoData);
			CameraControl.Instance.SwitchCameraView(CameraView.GoodsView);
		}
		else
		{
			LoadAsset(planId, decoData, (obj) =>
			{
				// 初始化选中模型的材质
				List<Material> _oldMaterials = new List<Material>();
				// The scene object's current shared materials are collected before the fresh copy
				// is touched; they are matched by name below.
				var _Renderers = goodsObj.GetComponentsInChildren<Renderer>();
				foreach (Renderer renderer in _Renderers)
				{
					_oldMaterials.AddRange(renderer.sharedMaterials);
				}
				GameObject clonedObj = obj as GameObject;
				// A failed load reaches this callback as null, and the view is then simply not
				// opened.
				if (clonedObj == null)
				{
					return;
				}
				clonedObj.transform.parent = HousePlanHelper.PlanRoot;
				clonedObj.transform.position = goodsObj.transform.position;
				clonedObj.transform.eulerAngles = goodsObj.transform.eulerAngles;
				clonedObj.transform.localScale = goodsObj.transform.localScale;
				int goodsLayer = LayerMask.NameToLayer("Goods");
				var renderers = clonedObj.GetComponentsInChildren<Renderer>();
				foreach (var renderer in renderers)
				{
					renderer.gameObject.layer = goodsLayer;
					renderer.gameObject.AddComponent<MeshCollider>();
					// 替换显示材质.
					Material[] _materials = renderer.sharedMaterials;
					for (int i = 0; i < _materials.Length; i++)
					{
						// A slot in the fresh copy whose material shares a name with one on the
						// scene object is replaced by the scene object's material, so the copy
						// shows the scene's current look. Null slots are skipped, and with
						// duplicate names the first collected match wins.
						var findMat = _oldMaterials.Find((m) =>
						{
							return _materials[i] && m.name == _materials[i].name;
						});
						if (findMat)
						{
							_materials[i] = findMat;
						}
					}
					renderer.sharedMaterials = _materials;
				}
				Bounds boundsC = CombineMeshes.GetBounds(clonedObj);
				var birdViewBhv = CameraControl.Instance.GetCameraBehaviour(CameraView.GoodsView) as BirdViewBehaviour;
				birdViewBhv.CorrectPosition(boundsC.center, boundsC.size);
				birdViewBhv.EulerAnglesNonDamping(new Vector2(Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.x));
				if (goods.Materials == null)
				{
					goods.Materials = new List<IMaterial>();
				}
				Singleton<UIManager>.Instance.ShowUI(UIType.ModelDisplayView, null, goods.Materials, clonedObj, decoData);
				CameraControl.Instance.SwitchCameraView(CameraView.GoodsView);
			});
		}
	}

	public static IMaterial CreateMaterial(Material material)
	{
		IMaterial model = new IMaterial();
		model.Name = material.name;
		// Only the exact shader name "Standard" counts as standard. For any other shader Metallic
		// is not read and smoothness always comes from _Glossiness.
		if (material.shader.name == "Standard")
		{
			model.Standard = true;
			model.Metallic = material.GetFloat("_Metallic");
			if (material.GetTexture("_MetallicGlossMap"))
			{
				model.Smoothness = material.GetFloat("_GlossMapScale");
			}
			else
			{
				model.Smoothness = material.GetFloat("_Glossiness");
			}
		}
		else
		{
			model.Standard = false;
			model.Smoothness = material.GetFloat("_Glossiness");
		}
		return model;
	}

	#region -- 资源加载

	/// <summary>
	/// 加载模型资源
	/// </summary>
	public static void LoadAsset(string planId, DecoData decoData, Action<UnityEngine.Object> instanceObject)
	{
		string layer;
		// Layer indices above 20 are treated as custom and mapped to "DM". Lower indices go
		// through LayerToName, which returns an empty string for an unnamed layer, and an empty
		// string then falls into InitModelConfig's default upward offset.
		if (decoData.itemlayer > 20)
		{
			// 自定义层.
			layer = "DM";
		}
		else
		{
			layer = LayerMask.LayerToName(decoData.itemlayer);
		}
		// Only this overload passes its sort id and true as receiveNullValue; the other overloads
		// pass -1, which skips the alias lookup in InitModelConfig.
		LoadAsset(planId, decoData.id, decoData.itemgoodsid, decoData.itempath, layer, decoData.styleid, decoData.modelconfig, decoData.itemobjtype, decoData.sortid, instanceObject, true);
	}

	/// <summary>
	/// 加载模型资源
	/// </summary>
	public static void LoadAsset(string planId, string itemId, GoodsItem goodsItem,
		Action<UnityEngine.Object> instanceObject)
	{
		LoadAsset(planId, itemId, goodsItem.Id.ToString(), goodsItem.Bundle, string.Empty, goodsItem.StyleId, goodsItem.ModelConfig, goodsItem.ResType, -1, instanceObject, false);
	}

	/// <summary>
	/// 加载模型资源
	/// </summary>
	public static void LoadAsset(string planId, string itemId, Brick brick,
		Action<UnityEngine.Object> instanceObject)
	{
		// Bricks and brick items always use resType 1, which is below 10, so InitModelConfig
		// builds a single material for them rather than a model.
		LoadAsset(planId, itemId, brick.Id.ToString(), brick.Bundle, string.Empty, brick.StyleId, brick.ModelConfig, 1, -1, instanceObject, false);
	}

	/// <summary>
	/// 加载模型资源
	/// </summary>
	public static void LoadAsset(string planId, string itemId, BrickItem brickItem,
		Action<UnityEngine.Object> instanceObject)
	{
		LoadAsset(planId, itemId, brickItem.Id.ToString(), brickItem.Bundle, string.Empty, brickItem.StyleId, brickItem.ModelConfig, 1, -1, instanceObject, false);
	}

	/// <summary>
	/// 加载模型资源.
	/// </summary>
	private static void LoadAsset(string planId, string itemId, string goodsId, string bundle, string layer, string styleId,
		string modelConfig, int resType, int sortId, Action<UnityEngine.Object> instanceObject, bool receiveNullValue)
	{
		AssetBundleManager.LoadAllAsset(ConfigHelper.WebConfig.BundlePath + bundle, planId, (UnityEngine.Object[] assetObjects) =>
		{
			string path = ConfigHelper.WebConfig.BundlePath + bundle;
			// With no assets the caller receives null and the method returns at once, without
			// reaching the unload calls further down.
			if (assetObjects == null)
			{
				instanceObject(null);
				return;
			}
			if (string.IsNullOrEmpty(modelConfig))
			{
				// Without a model config, the first GameObject in the bundle is used, or the first
				// asset if there is no GameObject. The checks compare exact types, so subclasses
				// don't count as matches.
				UnityEngine.Object obj = assetObjects[0];
				foreach (UnityEngine.Object assetObject in assetObjects)
				{
					if (assetObject.GetType() == typeof(GameObject))
					{
						obj = assetObject;
						break;
					}
				}
				UnityEngine.Object reInstanceObject;
				if (obj.GetType() == typeof(Material) ||
			obj.GetType() == typeof(ProceduralMaterial))
				{
					//没有modelconfig的时候
					Material showMaterial = new Material(obj as Material);
					LoadShader(showMaterial, showMaterial.shader.name == "Standard");
					reInstanceObject = showMaterial;
				}
				else if (obj.GetType() == typeof(Texture2D))
				{
					//没有modelconfig的时候
					Texture tex = obj as Texture;
					// A bare texture is wrapped in a new Standard material as its main texture.
					reInstanceObject = new Material(Shader.Find("Standard")) { mainTexture = tex };
				}
				else
				{
					reInstanceObject = GameObject.Instantiate(obj);
					LoadShader(reInstanceObject as GameObject);
					LightingHandle(reInstanceObject as GameObject);
				}
				// The bundle is unloaded only after the callback has returned.
				instanceObject(reInstanceObject);
				AssetBundleManager.UnloadBundle(path);
				return;
			}
			// The config is cached under the modelConfig key. A fetched result is saved only when
			// it is not null, but InitModelConfig is called either way; a null config makes it
			// return without calling instanceObject.
			ModelConfig config = StorageHelper.Read<ModelConfig>(modelConfig, true);
			if (config == null)
			{
				APIHelper.GetGoodsModelConfig(modelConfig, (result, status) =>
				{
					if (result != null)
					{
						config = result;
						StorageHelper.Save(result, modelConfig);
					}
					InitModelConfig(itemId, assetObjects, layer, config, styleId, resType, sortId, instanceObject, path);
				});
			}
			else
			{
				InitModelConfig(itemId, assetObjects, layer, config, styleId, resType, sortId, instanceObject, path);
			}
		}, true, receiveNullValue);
	}
	//灯处理
	static void LightingHandle(GameObject obj)
	{
		// Every Light in the hierarchy is moved under a "lightpoint" child sitting at zero local
		// position and rotation and unit scale. SetParent keeps each light's world pose. An object
		// with no lights is left unchanged.
		Light[] lightsArr = obj.GetComponentsInChildren<Light>();
		if (lightsArr == null || lightsArr.Length.Equals(0))
			return;
  
		// Find checks direct children only, so a "lightpoint" deeper in the hierarchy is not found
		// and a new one is made.
		Transform parent = obj.transform.Find("lightpoint");
		if (parent == null)
		{
			//不存在
			GameObject lightpoint = new GameObject();
			lightpoint.transform.SetParent(obj.transform);
			lightpoint.transform.localPosition = Vector3.zero;
			lightpoint.transform.localScale = Vector3.one;
			lightpoint.transform.localEulerAngles = Vector3.zero;
            lightpoint.name = "lightpoint";
			parent = lightpoint.transform;
		}
		else
		{
			// An existing "lightpoint" that holds a Light itself is in lightsArr, and the loop
			// below would try to make it its own parent. It is renamed to "light123" and a fresh
			// empty holder is created instead.
			if (parent.GetComponent<Light>())
			{
				parent.name = "light123";
				GameObject lightpoint = new GameObject();
				lightpoint.transform.SetParent(obj.transform);
				lightpoint.transform.localPosition = Vector3.zero;
				lightpoint.transform.localScale = Vector3.one;
				lightpoint.transform.localEulerAngles = Vector3.zero;
				lightpoint.name = "lightpoint";
				parent = lightpoint.transform;
            }
		}
  
		foreach (Light l in lightsArr)
		{
			l.transform.SetParent(parent.transform);
		}
	}
	#endregion

	#region -- 模型替换


	/// <summary>
	/// 模型替换 
	/// </summary>
	public static void ChangeModelStyle(string planId, GameObject target, DecoData decoData)
	{
		var id = planId;
		var bundle = decoData.itempath;
		var modelConfig = decoData.modelconfig;
		var styleId = decoData.styleid;
		var resType = decoData.itemobjtype;
		AssetBundleManager.LoadAllAsset(ConfigHelper.WebConfig.BundlePath + bundle, id, (UnityEngine.Object[] assetObjects) =>
		{
			// An empty modelconfig makes the restyle do nothing, and this path never unloads the
			// bundle.
			if (!string.IsNullOrEmpty(modelConfig))
			{
				string path = ConfigHelper.WebConfig.BundlePath + bundle;
				ModelConfig config = StorageHelper.Read<ModelConfig>(modelConfig, true);
				if (config == null)
				{
					APIHelper.GetGoodsModelConfig(modelConfig, (result, status) =>
					{
						if (result != null)
						{
							config = result;
							StorageHelper.Save(result, modelConfig);
						}
						InitModelStyle(target, assetObjects, config, styleId, resType, path);
					});
				}
				else
				{
					InitModelStyle(target, assetObjects, config, styleId, resType, path);
				}
			}
		}, true, false);
	}

	#endregion

	private static void InitModelConfig(string goodsId, UnityEngine.Object[] assetObjects, string layer,
		ModelConfig modelConfig, string styleId, int resType, int sortId, Action<UnityEngine.Object> instanceObject, string path)
	{
		// A null config, asset list or callback ends the method quietly, so the caller is never
		// called back.
		if (modelConfig == null || assetObjects == null || instanceObject == null)
		{
			return;
		}
		Dictionary<string, Texture2D> all_Textures = new Dictionary<string, Texture2D>();
		List<Material> all_Materials = new List<Material>();
		Dictionary<string, Material> all_Model_Materials = new Dictionary<string, Material>();
		foreach (UnityEngine.Object assetObject in assetObjects)
		{
			if (assetObject.GetType() == typeof(Texture2D))
			{
				// Textures are keyed by asset name, and Dictionary.Add throws if two textures
				// share a name.
				all_Textures.Add(assetObject.name, assetObject as Texture2D);
			}
			else if (assetObject.GetType() == typeof(Material))
			{
				all_Materials.Add(assetObject as Material);
			}
			else if (assetObject.GetType() == typeof(GameObject))
			{
				// Each GameObject replaces the previous result, so only the last model's material
				// copies are added to the pool.
				all_Model_Materials = GetInitMat(assetObject as GameObject);
			}
		}
		foreach (Material itemMat in all_Model_Materials.Values)
		{
			all_Materials.Add(itemMat);
		}
		// Find returns null when no style has this id; a material load then stops without calling
		// instanceObject, while a model keeps its own materials (DataConversion ignores a null style).
		ModelStyle mstyle = modelConfig.Styles.Find((m) =>
		{
			return m.Id == styleId;
		});
		if (resType < 10)
		{
			if (mstyle == null)
			{
				AssetBundleManager.UnloadBundle(path);
				return;
			}
			Material mat = new Material(Shader.Find("Standard"));
			// The new Standard material is filled from the style's last material entry. The caller
			// receives it, and the bundle is unloaded, only once AssignMaterial finishes.
			AssignMaterial.InfoToMaterial(mat, mstyle.Materials.Last(), all_Textures, all_Materials, (m) =>
			{
				instanceObject(m);
				AssetBundleManager.UnloadBundle(path);
			});
		}
		else
		{
			GameObject gameObject = null;
			foreach (var item in assetObjects)
			{
				if (item.GetType() == typeof(GameObject))
				{
					gameObject = GameObject.Instantiate(item) as GameObject;
					break;
				}
			}
			GameObject showGameObject = null;
			// DataConversion applies the style to the instance and unloads the bundle in its
			// completion callback.
			AssignMaterial.DataConversion(gameObject.transform, mstyle, all_Textures, all_Materials, () =>
			{
				AssetBundleManager.UnloadBundle(path);
			}, resType, false);
			// ModelType 0 divides IntSize by 10, so 25 gives a scale of 2.5. Other types divide by
			// 0.01, so 0.025 also gives 2.5.
			if (modelConfig.ModelType.Equals(0))
			{
				gameObject.transform.localScale = Vector3.one * modelConfig.IntSize / 10;
			}
			else
			{
				gameObject.transform.localScale = Vector3.one * modelConfig.IntSize / 0.01f;
			}
			string aliasBySortId = string.Empty;
			if (sortId != -1)
			{
				aliasBySortId = ConfigHelper.GetAliasBySortId(sortId);
			}
			// MBS为踢脚线: 踢脚线其实是一个Prefab,里面有多个踢脚线组成,包含了转角处的踢脚线
			// 1. MBS和CBS准备添加到墙上时不需要Rotation(摆正)
			// 2. MBS和CBS的碰撞盒子不需要偏移:Offset
			// 因MBS为prefab，不写在下面的if else里边
			if (aliasBySortId == "MBS" || aliasBySortId == "CBS")
			{
				showGameObject = gameObject;
			}
			else
			{
				showGameObject = new GameObject();
				// go is the object handed to DataReduction. It is the raw model unless ModelType
				// is 0 or the model has a single renderer, in which case it is the wrapper.
				GameObject go = gameObject;
				bool highPriority = false;
				if (modelConfig.ModelType.Equals(0))
				{
					go = showGameObject;
				}
				// 如果只有一个子gameObject, 那么代表colliders just包含了一个模型.
				if (gameObject.GetComponentsInChildren<Renderer>().Length.Equals(1))
				{
					highPriority = true;
					go = showGameObject;
				}
				showGameObject.transform.eulerAngles = new Vector3(-90, 0, 0);
				if (!highPriority)
				{
					gameObject.transform.eulerAngles = modelConfig.Rotation;
				}
				gameObject.transform.position = Vector3.zero;
				var skinHolders = gameObject.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
				for (int i = 0; i < skinHolders.Length; i++)
				{
					// In Unity this also recomputes skinned bounds every frame, so the bounds
					// measured next match the current pose.
					skinHolders[i].updateWhenOffscreen = true;
				}
				Bounds bounds1 = CombineMeshes.GetBounds(gameObject);
				// The model is moved by the negated centre of its bounds, so a centre of (0, 1.2,
				// 0) moves it to (0, -1.2, 0) before it is parented to the wrapper.
				gameObject.transform.position -= bounds1.center;
				gameObject.transform.SetParent(showGameObject.transform);
				if (highPriority)
				{
					showGameObject.transform.eulerAngles = modelConfig.Rotation;
				}
				Bounds bounds = CombineMeshes.GetBounds(showGameObject);
				// The offset uses half the wrapper's bounds: QM and CL move along +z by half the
				// depth, DD moves down by half the height, and every other layer, including an
				// empty one, moves up by half the height. A height of 2 means a shift of 1.
				if (layer.Equals("QM") || layer.Equals("CL"))
				{
					gameObject.transform.position += new Vector3(0, 0, bounds.size.z / 2);
				}
				else if (layer.Equals("DD"))
				{
					gameObject.transform.position += new Vector3(0, -1 * bounds.size.y / 2, 0);
				}
				else
				{
					gameObject.transform.position += new Vector3(0, bounds.size.y / 2, 0);
				}
				// 模型自身带有碰撞盒.
				if (!string.IsNullOrEmpty(modelConfig.InteractionElementType))
				{
					// Interaction data is built only when a type is given and it is not Other.
					if (!modelConfig.InteractionElementType.Equals(ElementDataReduction.ElementType.Other.ToString()))
					{
						ElementDataReduction.DataReduction(modelConfig, go, false, highPriority);
					}
				}
				if (highPriority)
				{
					// A single-renderer model ends up inside two wrappers, each rotated -90 about
					// X, and the outer one becomes the object returned to the caller.
					GameObject bg = new GameObject();
					bg.transform.eulerAngles = new Vector3(-90, 0, 0);
					showGameObject.transform.SetParent(bg.transform);
					showGameObject = bg;
				}
				LightingHandle(showGameObject);
			}
			instanceObject(showGameObject);
			// Custom settings are applied after the callback has run; they change the same object,
			// so the caller still sees the changes.
			InitCustomMaterials(showGameObject, goodsId);
		}
	}

	/// <summary>
	/// Returns the component-wise absolute value, so (-1, 2, -3) becomes (1, 2, 3).
	/// </summary>
	private static Vector3 GetAbs(Vector3 old)
	{
		float x_val = Mathf.Abs(old.x);
		float y_val = Mathf.Abs(old.y);
		float z_val = Mathf.Abs(old.z);
		Vector3 result = new Vector3(x_val, y_val, z_val);
		return result;
	}

	/// <summary>
	/// Builds the same texture and material pools as InitModelConfig, but restyles an object that
	/// already exists and passes true as DataConversion's last flag. A style id with no match
	/// reaches DataConversion as null.
	/// </summary>
	private static void InitModelStyle(GameObject target, UnityEngine.Object[] assetObjects,
		ModelConfig modelConfig, string styleId, int resType, string path)
	{
		Dictionary<string, Texture2D> all_Textures = new Dictionary<string, Texture2D>();
		List<Material> all_Materials = new List<Material>();
		Dictionary<string, Material> all_Model_Materials = new Dictionary<string, Material>();
		foreach (UnityEngine.Object assetObject in assetObjects)
		{
			if (assetObject.GetType() == typeof(Texture2D))
			{
				all_Textures.Add(assetObject.name, assetObject as Texture2D);
			}
			else if (assetObject.GetType() == typeof(Material))
			{
				all_Materials.Add(assetObject as Material);
			}
			else if (assetObject.GetType() == typeof(GameObject))
			{
				all_Model_Materials = GetInitMat(assetObject as GameObject);
			}
		}
		foreach (Material itemMat in all_Model_Materials.Values)
		{
			all_Materials.Add(itemMat);
		}
		ModelStyle mstyle = modelConfig.Styles.Find((m) =>
		{
			return m.Id == styleId;
		});
		AssignMaterial.DataConversion(target.transform, mstyle, all_Textures, all_Materials, () =>
		{
			Debug.Log("卸载资源");
			AssetBundleManager.UnloadBundle(path);
		}, resType, true);
	}

	/// <summary>
	/// Makes one copy per distinct material name, keyed by the original name, with "_init" appended
	/// to the copy's name. Null slots are skipped and the first material with a name wins, so two
	/// renderers sharing "Wood" give one "Wood_init" copy.
	/// </summary>
	private static Dictionary<string, Material> GetInitMat(GameObject model)
	{
		Dictionary<string, Material> sharedMqts = new Dictionary<string, Material>();
		if (model == null)
		{
			return sharedMqts;
		}
		Renderer[] holders = model.GetComponentsInChildren<Renderer>();
		foreach (Renderer item in holders)
		{
			Material[] shm = item.sharedMaterials;
			if (shm == null)
			{
				continue;
			}
			if (shm.Length.Equals(0))
			{
				continue;
			}
			for (int i = 0; i < shm.Length; i++)
			{
				if (shm[i] == null)
				{
					continue;
				}
				string key = shm[i].name;
				if (sharedMqts.ContainsKey(key))
				{
					continue;
				}
				Material copyMat = new Material(shm[i]);
				copyMat.name += "_init";
				sharedMqts.Add(key, copyMat);
			}
		}
		return sharedMqts;
	}

	/// <summary>
	/// 加载物体材质（对标准材质做Render type转换）.
	/// </summary>
	static void LoadShader(GameObject obj)
	{
		List<Material> otherMats = new List<Material>();
		var renderers = obj.GetComponentsInChildren<MeshRenderer>();
		foreach (var render in renderers)
		{
			// Reading materials gives per-renderer instances. The first instance with a given name
			// has its shader reset and is cached, and later slots with the same name on any
			// renderer get that cached instance, so one material per name ends up shared.
			var _materials = render.materials;
			for (int i = 0; i < _materials.Length; i++)
			{
				var material = otherMats.Find((m) =>
				{
					return m.name == _materials[i].name;
				});
				if (!material)
				{
					material = _materials[i];
					LoadShader(material, material.shader.name == "Standard");
					otherMats.Add(material);
				}
				else
				{
					_materials[i] = material;
				}
			}
			// The edited array has to be assigned back, because changing the returned array alone
			// does not update the renderer.
			render.sharedMaterials = _materials;
		}
	}

	/// <summary>
	/// 加载物体材质（对标准材质做Render type转换）.
	/// </summary>	
	private static void LoadShader(Material material, bool standard)
	{
		BlendMode rm;
		// The RenderType tag is read before the shader is replaced, because afterwards it would
		// come from the new shader. Tags not in the switch map to Opaque.
		string _renderType = material.GetTag("RenderType", true);
		material.shader = Shader.Find(standard ? "Standard" : "Standard (Specular setup)");

		switch (_renderType)
		{
			case "Opaque":
				rm = BlendMode.Opaque;
				break;
			case "TransparentCutout":
				rm = BlendMode.Cutout;
				break;
			case "TransparentFade":
				rm = BlendMode.Fade;
				break;
			case "Transparent":
				rm = BlendMode.Transparent;
				break;
			default:
				rm = BlendMode.Opaque;
				break;
		}
		Common.SetupMaterialWithBlendMode(material, rm);
	}

	/// <summary>
	/// 应用定制材质.
	/// </summary>
	static void InitCustomMaterials(Material mat, string goodsId)
	{
		Goods item = HousePlanHelper.GetDecorateItem(goodsId);
		if (item == null)
		{
			return;
		}
		var itemMqts = item.Materials;
		if (itemMqts == null || itemMqts.Count == 0)
		{
			return;
		}
		// The loop runs backwards so that RemoveAt does not skip entries. Every saved entry whose
		// name differs from mat's is dropped from the goods list, and with several matches the one
		// at the lowest index is applied last.
		for (int i = itemMqts.Count - 1; i >= 0; i--)
		{
			IMaterial material = itemMqts[i];
			if (material.Name == mat.name)
			{
				if (material.Standard)
				{
					mat.shader = Shader.Find("Standard");
					// Metallic is set only on the Standard shader; on the specular shader only the
					// two gloss values are written.
					mat.SetFloat("_Metallic", material.Metallic);
				}
				else
				{
					mat.shader = Shader.Find("Standard (Specular setup)");
				}
				mat.SetFloat("_GlossMapScale", material.Smoothness);
				mat.SetFloat("_Glossiness", material.Smoothness);
			}
			else
			{
				itemMqts.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// 应用定制材质.
	/// </summary>
	static void InitCustomMaterials(GameObject obj, string goodsId)
	{
		Goods item = HousePlanHelper.GetDecorateItem(goodsId);
		if (item == null)
		{
			return;
		}
		var itemMqts = item.Materials;
		if (itemMqts == null || itemMqts.Count == 0)
		{
			return;
		}
		// 存储模型materials.
		List<Material> objMaterials = new List<Material>();
		var mqRenderers = obj.GetComponentsInChildren<MeshRenderer>();
		foreach (var item1 in mqRenderers)
		{
			// materials returns the per-renderer instances, so the settings below affect only this
			// object and not the shared assets.
			objMaterials.AddRange(item1.materials);
		}
		for (int i = itemMqts.Count - 1; i >= 0; i--)
		{
			IMaterial material = itemMqts[i];
			// Only the first material with a matching name is changed, and an entry with no match
			// on the object is removed from the saved list, as the loop runs backwards.
			var findMaterial = objMaterials.Find((m) =>
			{
				return m.name == material.Name;
			});
			if (findMaterial == null)
			{
				// 没有找到材质，则从定制集里移除
				itemMqts.Remove(material);
			}
			else
			{
				if (material.Standard)
				{
					findMaterial.shader = Shader.Find("Standard");
					findMaterial.SetFloat("_Metallic", material.Metallic);
				}
				else
				{
					findMaterial.shader = Shader.Find("Standard (Specular setup)");
				}
				findMaterial.SetFloat("_GlossMapScale", material.Smoothness);
				findMaterial.SetFloat("_Glossiness", material.Smoothness);
			}
		}
	}

	/// <summary>
	/// 复制材质.
	/// </summary>
	public static void CopyMaterials(GameObject obj, string sourceGoodsId, string targetGoodsId)
	{
		Goods sourceItem = HousePlanHelper.GetDecorateItem(sourceGoodsId);
		Goods targetItem = HousePlanHelper.GetDecorateItem(targetGoodsId);

		if (sourceItem == null || targetItem == null || sourceItem.Materials == null)
		{
			return;
		}
		// The JSON round trip gives the target its own IMaterial objects instead of references
		// shared with the source. Applying them to obj then drops any entry whose material obj
		// lacks.
		targetItem.Materials = JsonMapper.ToObject<List<IMaterial>>(JsonMapper.ToJson(sourceItem.Materials));
		InitCustomMaterials(obj, targetGoodsId);
	}

	/// <summary>
	/// 初始化材质.
	/// </summary>
	public static void InitMaterials(GameObject itemgameobj,
		 string itemid,
		 string itempath,
		 string planname,
		 string modelconfig,
		 string styleid,
		 int itemobjtype)
	{
	}
}
