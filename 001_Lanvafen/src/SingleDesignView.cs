/*
 * Shows one saved plan as a list card with date, thumbnail and description, and routes its buttons
 * to the design model singleton. FillData stores the plan and fills the card, and OnEnable fills
 * it again from the stored plan each time the card is shown. Copy and delete animate the card's
 * LayoutElement height. A copy appears as a new first card that grows from 0 to 434, and a deleted
 * card shrinks to 0 before it leaves designList and is destroyed.
 */
using System;
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class SingleDesignView : ViewPresenter
{
	public TextView time;
	public TextView day;
	public TextView month;
	public TextView year;
	public RawImageView pic;
	public ImageView bigEditor;
	public ImageView editor;
	public TextView planName;
	public TextView content;
	public TextView zone;
	public TextView explainText;

	public ImageView open;
	public ImageView share;
	public ImageView copy;
	public ImageView delete;
	public ImageView export;

	private HousePlanInfo info;
	/// <summary>
	/// Shared placeholder texture. Each card's Start overwrites it with that card's current
	/// texture.
	/// </summary>
	private static Texture noPic;

	private void Start()
	{
		noPic = pic.rawImage.texture;
		// A plan filled before Start has its thumbnail loaded again, this time with the resize
		// callback.
		if (info != null)
		{
			Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, pic.rawImage, false, delegate
			{
				UIUtility.ImageResize(pic.rawImage);
			}, PlaceHolderType.X1x1);
		}

		pic.AddClickListener(OpenPic);
		bigEditor.AddClickListener(EditPlan);
		editor.AddClickListener(EditPlan);
		open.AddClickListener(OpenPlan);
		share.AddClickListener(OnDecorationListButtonClick);
		copy.AddClickListener(CopyPlan);
		delete.AddClickListener(DeletePlan);
		export.AddClickListener(ExportPlan);
	}
	private void OnEnable()
	{
		if (info != null)
		{
			FillData(info);
		}
	}

	private void OnDestroy()
	{
		bigEditor.RemoveClickListener(EditPlan);
		pic.RemoveClickListener(OpenPic);
		editor.RemoveClickListener(EditPlan);
		open.RemoveClickListener(OpenPlan);
		share.RemoveClickListener(OnDecorationListButtonClick);
		copy.RemoveClickListener(CopyPlan);
		delete.RemoveClickListener(DeletePlan);
		export.RemoveClickListener(ExportPlan);
	}

	public void UpdateThumb()
	{
		if (!string.IsNullOrEmpty(info.Thumb))
		{
			Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, pic.rawImage, false, delegate
			{
				UIUtility.ImageResize(pic.rawImage);
			}, PlaceHolderType.X1x1);

		}
		else
		{
			pic.rawImage.texture = noPic;
		}
	}

	public void FillData(HousePlanInfo info)
	{
		this.info = info;
		transform.name = info.Id;
		if (!string.IsNullOrEmpty(info.Thumb))
		{
			Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, pic.rawImage, false, null, PlaceHolderType.X1x1);
		}
		else if (noPic != null)
		{
			pic.rawImage.texture = noPic;
		}
		planName.TextContent = this.info.Name;
		// Shows the layout text, three spaces, then the area to two decimals, for example "...
		// 85.50 ㎡".
		content.TextContent = (this.info.HouseLayout + "   " + this.info.InnerArea.ToString("F2")) + " ㎡";
		City city = ConfigHelper.Citys.Find(c => c.Id == info.CityId);
		string city_name = string.Empty;
		if (city != null)
		{
			city_name = city.Name;
		}
		// Estate and layout each get a leading '-' only when present. With no city the text begins
		// with that '-'.
		zone.TextContent = string.Format("{0}{1}{2}", city_name,
				(string.IsNullOrEmpty(this.info.EstateName) ? string.Empty : "-" + this.info.EstateName),
				(string.IsNullOrEmpty(this.info.HouseLayoutName) ? string.Empty : "-" + this.info.HouseLayoutName));

		explainText.TextContent = this.info.Description;

		DateTime time;
		// If ModifyTime cannot be parsed, the date labels keep their previous text. TimeOfDay
		// prints as hh:mm:ss.
		if (DateTime.TryParse(info.ModifyTime, out time))
		{
			this.time.TextContent = time.TimeOfDay.ToString();
			day.TextContent = time.Day.ToString();
			month.TextContent = time.Month.ToString() + "月";
			year.TextContent = time.Year.ToString();
		}
		else
		{

		}
	}

	private void OpenPic(GameObject go)
	{
		if (info != null)
		{
			Singleton<MyDesignModel>.Instance.OpenPic(info);
		}
	}

	private void EditPlan(GameObject go)
	{
		if (info != null)
		{
			Singleton<MyDesignModel>.Instance.EditPlan(info);
		}
	}

	private void OpenPlan(GameObject go)
	{
		if (info != null)
		{
			Singleton<MyDesignModel>.Instance.OpenPlan(info);
		}
	}

	private void OnDecorationListButtonClick(GameObject go)
	{
		if (info != null)
		{
			Singleton<MyDesignModel>.Instance.DecorationPlan(info);
		}
	}

	private void CopyPlan(GameObject go)
	{
		if (info != null)
		{
			// Copy callback: the copy goes to the front of designList, and a new card is cloned
			// from the parent's first child.
			Singleton<MyDesignModel>.Instance.CopyPlan(info, delegate (HousePlanInfo copyInfo)
			{
				Singleton<PersonalModel>.Instance.designList.Insert(0, copyInfo);

				var parent = m_transform.parent;

				Transform element = Instantiate(parent.GetChild(0).gameObject).transform;
				element.name = copyInfo.Id;

				element.SetParent(parent, false);
				element.SetAsFirstSibling();

				LayoutElement layout = element.GetComponent<LayoutElement>();
				// The clone starts collapsed. The tween grows it to 434 over 0.5 s and fills it
				// only at the end, so while growing it shows the cloned card's content.
				layout.preferredHeight = 0;

				DOTween.To(x => layout.preferredHeight = x, 0, 434, 0.5f).OnComplete(delegate
				{
					element.GetComponent<SingleDesignView>().FillData(copyInfo);

				}).Play();
			});
		}
	}

	private void DeletePlan(GameObject go)
	{
		if (info != null)
		{
			Singleton<MyDesignModel>.Instance.DeletePlan(info, delegate ()
			{
				// Children are hidden so the shrinking card is blank. The plan leaves designList
				// and the object is destroyed only when the tween completes.
				foreach (Transform item in m_transform)
				{
					item.gameObject.SetActive(false);
				}


				LayoutElement layout = GetComponent<LayoutElement>();
				DOTween.To(x => layout.preferredHeight = x, layout.preferredHeight, 0, 0.5f).OnComplete(delegate
				{
					Singleton<PersonalModel>.Instance.designList.Remove(info);

					DestroyImmediate(gameObject);
				}).Play();
			});
		}
	}

	private void ExportPlan(GameObject go)
	{
		if (info != null)
		{
			// The controller is fetched before ShowUI and its Callback is set after it. The
			// browser opens in directory mode, and the callback exports the plan into the chosen
			// path.
			FileBrowserController controller = Singleton<UIManager>.Instance.GetController(UIType.FileBrowserView) as FileBrowserController;
			Singleton<UIManager>.Instance.ShowUI(UIType.FileBrowserView, null, new object[]
			{
				FileBrowserModel.FileBrowserType.Directory,
				string.Empty
			});
			controller.Callback = delegate (string s)
			{
				Singleton<MyDesignModel>.Instance.ExportPlan(info, s, string.Empty);
			};
		}
	}
}
