/*
 * A panel for inspecting one placed model, and the entry point into the model editor. On Start it
 * moves every object under Target onto the "Goods" layer and fetches the goods detail, which
 * decides whether the viewer owns the model, may edit it, or may only copy it. Editing fetches the
 * personal goods detail, fills the shared UploadModelManager state, loads the model's asset
 * bundle, builds the model and opens EditModelView. Close restores the saved layers and camera
 * view and destroys the panel. Target and DecoData must be assigned before Start runs, because
 * Start dereferences both.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

public class ModelDisplayView : ViewPresenter
{
	/// <summary>
	/// Maps each object under Target to its layer before Start changed it. Close reads it to put
	/// every layer back.
	/// </summary>
	private Dictionary<GameObject, int> goodsLayers;
	public Button close;
	public Button explodedViewBtn;
	public Button advancedEditor;
	public Text infoText;
	public Button prompt;
	public GameObject infoPanel;
	public GameObject CopyBtn;
	/// <summary>
	/// isEdit gates EditoModel. isCopy picks the RecreateItem entry over Edit. isOwn keeps the
	/// access fields of the fetched detail untouched.
	/// </summary>
	bool isEdit;
	bool isCopy;
	bool allowCopying;
	bool isOwn;
	/// <summary>
	/// Prompt texts chosen in Start's goods-detail callback: the first for the owner, the third
	/// when copying is allowed, the second otherwise.
	/// </summary>
	private class PromptInfo
	{
		public static string PermissionsOne = "您是该模型得创作者，编辑保存后将直接影响你模型库得同件模型！如果您不希望覆盖原有得模型可考虑";
		public static string PermissionsTwo = "该模型作者不愿意共享其模型，您可以查看下其他模型";
		public static string PermissionsThree = "该模型作者共享其模型，您可以对其进行编辑，生成自己的作品";
	}
	public GameObject Target
	{
		get;
		set;
	}

	public DecoData DecoData
	{
		set;
		get;
	}

	public bool HasExplodedView
	{
		set;
		get;
	}

	/// <summary>
	/// Flips on each exploded-view click. When it is set, Close sends one more ExplodedView event,
	/// so the events sent for this item come to an even count.
	/// </summary>
	bool openedExplodedView;

	protected override void WhenAwake()
	{
		close.onClick.AddListener(() =>
		{
			Close();
		});

		advancedEditor.onClick.AddListener(() =>
		{
			EditoModel();
		});

		prompt.onClick.AddListener(() =>
		{
			PromptClick();
		});
		CopyBtn.GetComponent<Button>().onClick.AddListener(() => {
			CopyBtnClick();
		});
	}
	/// <summary>
	/// The copy button is only shown to the owner, so for the owner this sends the edit with the
	/// RecreateItem entry instead of Edit.
	/// </summary>
	void CopyBtnClick() {
		isCopy = true;
		EditoModel();
	}


	void PromptClick()
	{
		var isActive = infoPanel.activeInHierarchy;
		infoPanel.SetActive(!isActive);
	}

	/// <summary>
	/// int.Parse throws if itemgoodsid is not numeric. Every Transform under Target, Target
	/// included, is recorded and then moved to the Goods layer.
	/// </summary>
	private void Start()
	{
		var layer = LayerMask.NameToLayer("Goods");
		goodsLayers = new Dictionary<GameObject, int>();
		foreach (var item in Target.GetComponentsInChildren<Transform>())
		{
			goodsLayers.Add(item.gameObject, item.gameObject.layer);
			item.gameObject.layer = layer;
		}

		// The exploded-view button is shown and wired only when HasExplodedView was set before
		// Start.
		if (HasExplodedView)
		{
			explodedViewBtn.gameObject.SetActive(true);
			explodedViewBtn.onClick.AddListener(() => {
				openedExplodedView = !openedExplodedView;
				EventDispatcher.TriggerEvent(MyEventType.ExplodedView, this.DecoData.id);
			});
		}

		// Non-owners get the copy button hidden and isCopy forced on, so any edit makes a new
		// item. Editing is allowed only with AllowCopying; otherwise the editor button turns grey.
		// On a non-OK status the flags stay false and EditoModel stops at its isEdit check.
		APIHelper.GetGoodsDetail(int.Parse( this.DecoData.itemgoodsid), (r, s) => {
			if (s == HTTPStatus.OK)
			{
				allowCopying = r.AllowCopying;
				Debug.Log(r.UserID + " " + UserHelper.OpenId);
				if (UserHelper.OpenId.Equals(r.UserID))
				{
					infoText.text = PromptInfo.PermissionsOne;
					CopyBtn.SetActive(true);
					isEdit = true;
					isOwn = true;
				}
				else
				{
					CopyBtn.SetActive(false);
					if (allowCopying)
					{
						infoText.text = PromptInfo.PermissionsThree;
						isEdit = true;
					}
					else
					{
						infoText.text = PromptInfo.PermissionsTwo;
						advancedEditor.image.color = Color.gray;
					}
					isCopy = true;
				}
			}
		});
	}
	/// <summary>
	/// If EditModelView is already loaded, this only shows a message box whose confirm runs
	/// YesAction. Otherwise it proceeds only when isEdit is set.
	/// </summary>
	void EditoModel()
	{
		if (Singleton<UIManager>.Instance.LoadedUI(UIType.EditModelView))
		{
			MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Edit_Good_Go_Save,MessageInfoStr.Sure, MessageInfoStr.Cancel, string.Empty, YesAction, null , null);
			return;
		}
		if (!isEdit) return;
		APIHelper.GetPersonalGoodsDetail(Int32.Parse( this.DecoData.itemgoodsid), (r, s) => {
			if (s == HTTPStatus.OK)
			{
				// An empty ModelConfig stands in for a missing one, so the later reads of
				// Config.Styles, Config.Files and Config.ModelType have an object to read.
				if (r.Config == null)
				{
					r.Config = new ModelConfig();
				}
				Singleton<UploadModelManager>.Instance.personalGoodsDetail = r;
				Singleton<UploadModelManager>.Instance.FbxInfo.id = Singleton<UploadModelManager>.Instance.personalGoodsDetail.Id;
				// A null Styles clears isObj. Otherwise isObj keeps whatever value
				// UploadModelManager already held.
				if (r.Config.Styles == null)
				{
					Singleton<UploadModelManager>.Instance.FbxInfo.isObj = false;
				}
				var thirdLevelDto = ConfigHelper.GetCategoryById(r.Category);
				// For someone else's model, the detail being edited gets access level 1, copying
				// off and empty tags.
				if (!isOwn)
				{
					Singleton<UploadModelManager>.Instance.personalGoodsDetail.AccessLevel = 1;
					Singleton<UploadModelManager>.Instance.personalGoodsDetail.AllowCopying = 0;
					Singleton<UploadModelManager>.Instance.personalGoodsDetail.Tags = string.Empty;
				}
				Singleton<UploadModelManager>.Instance.SecondId = thirdLevelDto.SecondId;
				
				Singleton<UploadModelManager>.Instance.selectedTx = thirdLevelDto.Seletx;
				Singleton<UploadModelManager>.Instance.mouldType = thirdLevelDto.Layer;
				Singleton<UploadModelManager>.Instance.SetAssistPlaneType(thirdLevelDto.Layer);
				Singleton<UploadModelManager>.Instance.StyleId = DecoData.styleid;
				Singleton<UploadModelManager>.Instance.fileList = Singleton<UploadModelManager>.Instance.personalGoodsDetail.Config.Files;
				Singleton<UploadModelManager>.Instance.PlanId = HousePlanHelper.Plan.Id;
				Singleton<UploadModelManager>.Instance.ModelId = DecoData.id;
				AssetBundleManager.LoadAllAsset(ConfigHelper.WebConfig.BundlePath + r.Bundle, "Goods", objList =>
				{
					GameObject model = null;
					// A map resource uses the GoodsFloor prefab raised to y 0.2 and takes only
					// textures from the bundle. Bundle GameObjects are ignored on this path.
					if (thirdLevelDto.ResType.Equals(ModelIntConstant.MapResType))
					{
						Singleton<UploadModelManager>.Instance.renderType = RenderType.Map;
						model = GameObject.Instantiate(Resources.Load<GameObject>("Model/GoodsFloor"));
						Material new_mat = model.GetComponent<MeshRenderer>().material;
						new_mat.name = "New Material";
						model.transform.position = new Vector3(0, 0.2f, 0);
						foreach (var obj in objList)
						{
							if (obj.GetType() == typeof(Texture2D))
								Singleton<UploadModelManager>.Instance.Tex.Add(obj.name, obj as Texture2D);
						}
					}
					else
					{
						// Textures go to Tex, materials to myMats, and each GameObject is
						// instantiated. If there are several, model ends as the last one.
						Singleton<UploadModelManager>.Instance.renderType = RenderType.Model;
						foreach (var obj in objList)
						{
							if (obj.GetType() == typeof(Texture2D))
								Singleton<UploadModelManager>.Instance.Tex.Add(obj.name, obj as Texture2D);
							else if (obj.GetType() == typeof(GameObject))
							{

								model = UnityEngine.Object.Instantiate(obj) as GameObject;
								Singleton<UploadModelManager>.Instance.InstantiateMat(model);
									
								if (Singleton<UploadModelManager>.Instance.FbxInfo.isObj)
								{
									// With isObj set and ModelType 0, every vertex is scaled by
									// 0.1, so (10, 0, 5) becomes (1, 0, 0.5). Bounds are then
									// recalculated to match.
									if (r.Config.ModelType.Equals(0))
									{
										MeshFilter[] meshFilters = model.GetComponentsInChildren<MeshFilter>();
										foreach (MeshFilter mf in meshFilters)
										{
											Vector3[] vertices = mf.mesh.vertices;
											for (int i = 0; i < vertices.Length; i++)
											{
												Vector3 vex = vertices[i];
												vex = vex * 0.1f;
												vertices[i] = vex;
											}
											mf.mesh.vertices = vertices;
											mf.mesh.RecalculateBounds();
										}
									}
								}
							}
							else if (obj.GetType() == typeof(Material))
								Singleton<UploadModelManager>.Instance.myMats.Add(obj as Material);
						}
					}
						

					if (isCopy)
					{
						Singleton<UploadModelManager>.Instance.EditEntry = EditEntryType.RecreateItem;
					}
					else
					{
						Singleton<UploadModelManager>.Instance.EditEntry = EditEntryType.Edit;
					}
					Singleton<UploadModelManager>.Instance.isEdit = true;

					GoToEditModelView(model);
				}, false);
			}
		});
	}

	/// <summary>
	/// Closes without camera easing, then adds the ModelLibrary tab title on the personal view's
	/// controller.
	/// </summary>
	void YesAction()
	{
		Close(false);
		(Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.ModelLibrary);
	}

	/// <summary>
	/// Closing first restores layers and the camera. The model is then placed at the origin,
	/// centred, put on the goods layer and stripped of child colliders, and its size is measured
	/// from the result.
	/// </summary>
	void GoToEditModelView(GameObject model)
	{
		Close(false);
		Singleton<UploadModelManager>.Instance.model = model;
		Singleton<UploadModelManager>.Instance.model.transform.position = Vector3.zero;
		Singleton<UploadModelManager>.Instance.RegulateCenter(model,false);
		Singleton<UploadModelManager>.Instance.SetAsGoodLayer(model);
		Singleton<UploadModelManager>.Instance.ClearChildCollider(model);
		Singleton<UploadModelManager>.Instance.modelSize = Singleton<UploadModelManager>.Instance.GetBounds(model).size;

		MaterialControl.EnterModelEditorView(Singleton<UploadModelManager>.Instance.model);
		model.AddComponent<ModelController>();
		//转换数据
		if (Singleton<UploadModelManager>.Instance.FbxInfo.isObj)
		{
			Singleton<UploadModelManager>.Instance.DataConversion();
			Singleton<UIManager>.Instance.ShowUI(UIType.EditModelView, null, Singleton<UploadModelManager>.Instance.personalGoodsDetail.Id);
		}
		else
		{
			Singleton<UIManager>.Instance.ShowUI(UIType.EditModelView, null, -1);
			Singleton<UploadModelManager>.Instance.personalGoodsDetail.Config.ModelType = 1;
		}
		Singleton<UIManager>.Instance.HideUI(UIType.MyGoodView);
		(Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController).AddTitle(Tabpage.ModelLibrary);
		CameraControl.Instance.EnableBehaviour = true;
	}

	/// <summary>
	/// easing picks between an animated switch and an instant set of the camera's last view.
	/// goodsLayers must have been filled by Start.
	/// </summary>
	public void Close(bool easing = true)
	{
		if (openedExplodedView == true)
		{
			EventDispatcher.TriggerEvent(MyEventType.ExplodedView, this.DecoData.id);
		}
		if (easing)
		{
			CameraControl.Instance.SwitchCameraView(CameraControl.Instance.LastView);
		}
		else
		{
			CameraControl.Instance.SetCameraView(CameraControl.Instance.LastView);
		}
		foreach (var item in this.goodsLayers)
		{
			item.Key.layer = item.Value;
		}
        Singleton<UIManager>.Instance.DestroyUI(UIType.ModelDisplayView);
	}
}
