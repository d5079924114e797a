/*
 * Shows a panorama's link encoded by QrCode.Encoding into a 256×256 texture, with options to open
 * it or share it to an account with an expiry. SetView wires the buttons and toggles and caches
 * panoramaTipsView. PassValue needs that view, so SetView must run first. The four expiry toggles
 * write codes 0 to 3 into expiredtime, which SendBtnClick sends with the panorama id, title and
 * message.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Events;

public class PanoramaTipsController : UIController
{
	private EffectPicture panorama;
	private PanoramaTipsView panoramaTipsView;
	private int expiredtime;
	private string title;
	public PanoramaTipsController() : base(UIType.PanoramaTipsView, UILayer.Top, UIDepth.Forward)
	{
		
	}
	/// <summary>
	/// With no args nothing is set; the title is args[1] as text, or the current plan name when
	/// only the panorama is given.
	/// </summary>
	public override void PassValue(params object[] args)
	{
		if (args != null && args.Length > 0)
		{
			panorama = (EffectPicture) args[0];
			panoramaTipsView.qrCode.rawImage.texture = (Texture) QrCode.Encoding(panorama.Link, 256, 256);
			if (args.Length > 1)
			{
				title = args[1].ToString();
			}
			else
			{
				title = HousePlanHelper.PlanInfo.Name;
			}
		}
	}
	
	protected override void SetView()
	{
		if (this.view != null)
		{
			panoramaTipsView = view as PanoramaTipsView;
			panoramaTipsView.close.button.onClick.AddListener(Close);
			panoramaTipsView.openWebBtn.onClick.AddListener(OpenLink);
			panoramaTipsView.sendMessBtn.onClick.AddListener(SendMessBtnClick);
			panoramaTipsView.hourToggle.onValueChanged.AddListener(HourToggleChanged);
			panoramaTipsView.dayToggle.onValueChanged.AddListener(DayToggleChanged);
			panoramaTipsView.weekToggle.onValueChanged.AddListener(WeekToggleChanged);
			panoramaTipsView.foreverToggle.onValueChanged.AddListener(ForeverToggleChanged);
			panoramaTipsView.sendBtn.onClick.AddListener(SendBtnClick);
			panoramaTipsView.returnBtn.onClick.AddListener(ReturnBtnClick);
		}
	}

	private void ReturnBtnClick()
	{
		panoramaTipsView.sendMessPanel.gameObject.SetActive(false);
		panoramaTipsView.startPanel.gameObject.SetActive(true);
	}

	private void SendBtnClick()
	{
		APIHelper.DoWaiting();
		APIHelper.CreateShareContent(panoramaTipsView.accountInput.text.text.ToString(), expiredtime, panorama.Id,
			1, title, panoramaTipsView.infoInputField.text, delegate(Empty e, HTTPStatus statue)
			{
				// On success the view is destroyed; any other status leaves it open.
				if (statue == HTTPStatus.Success)
				{
					DestroyView(null);
				}
			});
	}

	void ForeverToggleChanged(bool ison)
	{
		// Only a toggle turning on writes its code; off events are ignored.
		if (ison)
		{
			expiredtime = 3;
		}
	}

	void WeekToggleChanged(bool ison)
	{
		if (ison)
		{
			expiredtime = 2;
		}
	}

	void DayToggleChanged(bool ison)
	{
		if (ison)
		{
			expiredtime = 1;
		}
	}

	void HourToggleChanged(bool ison)
	{
		if (ison)
		{
			expiredtime = 0;
		}
	}

	private void SendMessBtnClick()
	{
		panoramaTipsView.sendMessPanel.gameObject.SetActive(true);
		panoramaTipsView.startPanel.gameObject.SetActive(false);
	}

	private void Close()
	{
		// The texture created in PassValue is destroyed before the view.
		Object.Destroy(panoramaTipsView.qrCode.rawImage.texture);
		DestroyView(null);
	}

	private void OpenLink()
	{
		Application.OpenURL(panorama.Link);
	}
}
