/*
 * Controls the tag-editing window: PassValue takes the tag type as its first argument, stores it
 * on NewTagView, asks TagManager for that type's tags and hands them to the view to lay out, while
 * the close button destroys the window.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;

public class NewTagController : UIController {
    private NewTagView newTagView;
    public NewTagController() : base(UIType.NewTagView, UILayer.Top, UIDepth.Forward) { }
    public override void PassValue(params object[] args) {
        if (args.Length > 0) {
            (this.view as NewTagView).type = (int)args[0];
            // The callback goes through newTagView, which SetView assigns, so SetView must have
            // run before tags arrive.
            Singleton<TagManager>.Instance.GetTags((int)args[0], (tags) =>
            {
                FillContent(tags);
                Debug.Log(tags.Count+"数量数量数量");
            });
            
        }
        
    }

    protected override void SetView() {
        this.newTagView = this.view as NewTagView;
        this.newTagView.close.AddClickListener(CloseBtnClick);
    }

    void CloseBtnClick(GameObject obj) {
        Singleton<UIManager>.Instance.DestroyUI(UIType.NewTagView);
    }

    public override void DestroyView(System.Action callback = null) {
        if (this.view != null) {
            base.DestroyView(callback);
        }
    }

    void FillContent(List<TagItem> tags) {
        this.newTagView.FillContent(tags);
    }

}
