/*
 * Opens ModelDisplayView with isJudgeClose set and passes it its data. NeedJudgeView shows a leave
 * prompt whose action closes the view with false, then runs callback.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Events;

public class ModelDisplayController : UIController
{
	public ModelDisplayController() : base(UIType.ModelDisplayView, UILayer.Back, UIDepth.Forward)
	{
		isJudgeClose = true;
	}

	/// <summary>
	/// args must be a bool, GameObject and DecoData in that order; a wrong type throws on the cast.
	/// </summary>
	public override void PassValue(params object[] args)
	{
		(view as ModelDisplayView).HasExplodedView = (bool) args[0];
		(view as ModelDisplayView).Target = (GameObject) args[1];
		(view as ModelDisplayView).DecoData = (DecoData) args[2];
	}

	public override void NeedJudgeView(System.Action callback = null)
	{
		MessageBoxView.DisplayWithContent(MessageInfoStr.Prompt, MessageInfoStr.Leave_Cur_View, MessageInfoStr.Cancel,
			MessageInfoStr.Sign_Out, string.Empty, null, () =>
			{
				(view as ModelDisplayView).Close(false);
				if (callback != null)
					callback();
			});
	}
}
