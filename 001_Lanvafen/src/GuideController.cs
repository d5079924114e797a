/*
 * Runs a fixed tutorial of seventeen ordered steps, each naming a scene object to highlight, a
 * listener that decides when the step is done, where the explanation image goes and how long to
 * wait between searches. StartGuide picks the task and the start index. NextStep advances the
 * index and hands the step to GuideView, which finds the object and installs the listener's check.
 * Listeners call NextStep back through UIManager, so steps chain until the index passes the end of
 * the list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class GuideController : UIController {
	/// <summary>
	/// Shared with HomeController, which opens the guide only while this is false; DestroyView
	/// clears it.
	/// </summary>
	public static bool guide;
	/// <summary>
	/// 指引任务
	/// </summary>
	private Dictionary<string, List<GuideStep>> guideTask;
	private Action taskComplete;
	private string currentTask;
	private int stepCount;
	/// <summary>
	/// Incremented before use, so -1 means no step has been shown yet.
	/// </summary>
	private int stepIndex;

	public GuideController() : base(UIType.GuideView, UILayer.Forward, UIDepth.Forward) {
		resident = true;
		guideTask = new Dictionary<string, List<GuideStep>>();
		guideTask.Add("guide1", new List<GuideStep>());
		guideTask["guide1"].Add(new GuideStep("Guide_Direction", 
			new Guide_Direction(), new Vector4(587f, -128f, 613f, 534f), 0.2f));
		guideTask["guide1"].Add(new GuideStep("Guide_Draw", 
			new GuideClickListener(), new Vector4(90f, 130f, 648f, 364f), 0.4f));
		guideTask["guide1"].Add(new GuideStep("Guide_Sharp", 
			new Guide_Sharp(), new Vector4(-453.6f,202.5f,602f,405f), 0.4f));
		guideTask["guide1"].Add(new GuideStep("Guide_PutArea", 
			new Guide_PutArea(), new Vector4(-438.1f,202.5f,602f,405f), 0f));
		guideTask["guide1"].Add(new GuideStep("RoomView", 
			new Guide_SetRoomName(), new Vector4(502.7f, 198.8f, 395f, 425f), 0.2f));
		guideTask["guide1"].Add(new GuideStep("Guide_Widget",
			new Guide_Widget(), new Vector4(-419.9f,-163.4f,602f,442f), 0.2f));
		guideTask["guide1"].Add(new GuideStep("Guide_GoDecorate", 
			new GuideClickListener(), new Vector4(437.1f,373f,869f,265f), 0f));
		guideTask["guide1"].Add(new GuideStep("Guide_Soft", 
			new GuideClickListener(), new Vector4(35.3f,564.27f,776f,377f), 1f));
		guideTask["guide1"].Add(new GuideStep("Guide_Sort", 
			new Guide_Sort(), new Vector4(-410.61f,183f,530f,334f), 0.4f));
		guideTask["guide1"].Add(new GuideStep("Guide_Good", 
			new Guide_Good(), new Vector4(-345.5f,280.5f,621f,391f), 0.4f));
		guideTask["guide1"].Add(new GuideStep("Guide_Display", 
			new GuideClickListener(), new Vector4(458.2f,600f,627f,330f), 0.4f));
		guideTask["guide1"].Add(new GuideStep("Guide_Arraw", 
			new GuideClickListener(), new Vector4(308f,164.6f,670f,353f), 0.4f));
		guideTask["guide1"].Add(new GuideStep("Guide_SelectRoom", 
			new GuideClickListener(), new Vector4(96.9f, 388f, 670f, 408f), 0.4f));
		guideTask["guide1"].Add(new GuideStep("Guide_OnekeyButton",
			new GuideClickListener(), new Vector4(-379.2f,101f,827f,371f), 0.4f));
		guideTask["guide1"].Add(new GuideStep("Guide_OnDecorateApply", 
			new Guide_OnDecorateApply(), new Vector4(-390f,242.7f,515f,380f), 0.4f));
		guideTask["guide1"].Add(new GuideStep("RoamingView", 
			new GuideClickListener(), new Vector4(389.6f,-334f,1083f,393f), 0.4f));
		// With no listener, GuideView clears the mask and installs no check, so only the buttons
		// end this step.
		guideTask["guide1"].Add(new GuideStep("GuideEnd", 
			null, new Vector4(0f,49f,992f,713f), 0.4f));
	}

	/// <summary>
	/// A first argument, when given, must be a boxed int or the cast throws. Passing 3 shows step 4
	/// (RoomView); passing no arguments gives -1, so step 0 is shown.
	/// </summary>
	public override void PassValue (params object[] args) {
		if (args != null && args.Length > 0) {
			StartGuide ("guide1", (int)args [0]);
		} else {
			StartGuide ("guide1", -1);
		}
	}
	protected override void SetView() {
		if(view!= null) {
			view.MyTransform.SetAsLastSibling();
			//开始引导
			UIClickListener.Get((view as GuideView).guideStart.gameObject).ClickHandler=(GameObject go)=>{
				(Singleton<UIManager>.Instance.GetController(UIType.HomeView).View as HomeView)
				.direction.button.onClick.Invoke();
			};
			//取消引导
			UIClickListener.Get((view as GuideView).guideCancle.gameObject).ClickHandler=(GameObject go)=>{
				// Only cancelling stores Guide=1 in the config; the break and end buttons just
				// close the view.
				DestroyView();
				ConfigHelper.SetConfigValue("Guide","1");
			};
			// 暂时退出引导
			UIClickListener.Get((view as GuideView).guideBreak.gameObject).ClickHandler=(GameObject go)=>{
				DestroyView();
			};
			// 结束引导
			UIClickListener.Get((view as GuideView).guideEnd.gameObject).ClickHandler=(GameObject go)=>{
				DestroyView();
			};

			(view as GuideView).guideBreak.gameObject.SetActive(false);
			(view as GuideView).guideEnd.gameObject.SetActive(false);
			// The start button reaches HomeController.GoDirection, which skips reopening the guide
			// because this flag is already true.
			base.SetView();
			guide = true;
		}

			
	}

	public override void DestroyView(Action callback = null) {
		if (view != null) {
			// guide is reset here so the home screen can open the guide again.
			Resources.UnloadUnusedAssets();
			guide = false;
			base.DestroyView(callback);
		}
	}

	public void StartGuide(string guideId, int index) {
		guide = true;
		currentTask = guideId;
		stepCount = guideTask[currentTask].Count;
		stepIndex = index;
		NextStep();
	}

	/// <summary>
	/// The overlay is hidden at once and faded back in by GuideView.CheckTarget. Past the last step
	/// nothing more is shown: the view stays open but invisible, with no check running.
	/// </summary>
	public void NextStep() {
		//黑幕隐藏，引导框隐藏
		(view as GuideView).WaitForComplete = null;
		view.ViewGroup.alpha = 0f;
			stepIndex ++;
			if (stepIndex < stepCount) {
			// While cancel is still visible, the first step above 0 swaps start and cancel for
			// break, and that call skips the end-button check. Otherwise the end button appears at
			// index 16. SetTarget runs for every in-range step.
			if (stepIndex > 0 && (view as GuideView).guideCancle.gameObject.activeSelf) {
				(view as GuideView).guideCancle.gameObject.SetActive (false);
				(view as GuideView).guideStart.gameObject.SetActive (false);
				(view as GuideView).guideBreak.gameObject.SetActive (true);
			}else
				//最后一步，出现结束按钮
				if (stepIndex == stepCount - 1) {
					(view as GuideView).guideEnd.gameObject.SetActive(true);
				}
				(view as GuideView).SetTarget(guideTask[currentTask][stepIndex]);
			}
	}

	/// <summary>
	/// path is the name searched with GameObject.Find, and as id it also selects the texture
	/// Guide/&lt;id&gt;. explainPos holds the image's x, y anchored position and its z, w size.
	/// fadeDelay is the wait after each search attempt.
	/// </summary>
	public class GuideStep {
		public string id;
		public string path;
		public GuideListener listener;
		public Vector4 explainPos;
		public float fadeDelay;
		public GuideStep(string path, GuideListener listener, 
			Vector4 explainPos, float fadeDelay = 0.4f) {
			this.id = path;
			this.path = path;
			this.listener = listener;
			this.explainPos = explainPos;
			this.fadeDelay = fadeDelay;
		}
	}
}
