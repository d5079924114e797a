/*
 * Holds the references PanoramaTipsController wires up; on awake it shows the start panel, hides
 * the send-message panel and turns on the hour expiry toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanoramaTipsView : ViewPresenter
{
	public ButtonView close;
	public ButtonView tips;
	public Button openWebBtn;
	public Button sendMessBtn;
	public RawImageView qrCode;
	public Transform startPanel;
	public Transform sendMessPanel;
	public InputFieldView accountInput;
	public InputField infoInputField;
	public Toggle hourToggle;
	public Toggle dayToggle;
	public Toggle weekToggle;
	public Toggle foreverToggle;
	public Button sendBtn;
	public Button returnBtn;
	protected override void WhenAwake()
	{
		startPanel.gameObject.SetActive(true);
		sendMessPanel.gameObject.SetActive(false);
		hourToggle.isOn = true;
		base.WhenAwake();
	}
}
