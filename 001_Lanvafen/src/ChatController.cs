/*
 * Registers the chat view on the forward layer at last depth. The shared page-close handler is
 * wired to its close button when the view is set and removed before destroying.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChatController : UIController {
    public ChatController(): base(UIType.ChatView, UILayer.Forward, UIDepth.LastDepth){
    }
    protected override void SetView(){
        if (view != null){
            (view as ChatView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
	    }
	}
    public  override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as ChatView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
	        base.DestroyView(callback);
	    }
	}
}
