/*
 * Shows a text page fetched with GetContentConfig(2) and lets the user step its scrollbar up or
 * down or tap the read area to go back. Listeners are added in SetView and removed in DestroyView.
 */
using Lanvafen.MelvoVio;
using System;
using UnityEngine;
public class ServerContentController : UIController
{
    public ServerContentController() : base(UIType.ServerContentView, UILayer.Forward, UIDepth.Forward)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as ServerContentView).readView.AddClickListener(Back);

            (view as ServerContentView).upBtn.button.onClick.AddListener(UpMoveRoller);
            (view as ServerContentView).downBtn.button.onClick.AddListener(DownMoveRoller);

            // The title and body are filled when the response arrives, which may be after the view
            // is already showing.
            APIHelper.GetContentConfig(2, (c, s) =>
            {
                (view as ServerContentView).title.TextContent = c.Title;
                (view as ServerContentView).textContent.TextContent = c.Content;
            });

            base.SetView();
        }
    }

    private void UpMoveRoller()
    {
        (view as ServerContentView).MoveRoller(true);
    }

    private void DownMoveRoller()
    {
        (view as ServerContentView).MoveRoller(false);
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as ServerContentView).readView.RemoveClickListener(Back);
            (view as ServerContentView).upBtn.button.onClick.RemoveListener(UpMoveRoller);
            (view as ServerContentView).downBtn.button.onClick.RemoveListener(DownMoveRoller);

            base.DestroyView(callback);
        }
    }

    private void Back(GameObject go)
    {
        // Goes back from this controller's own uiType, passing true.
        Singleton<UIManager>.Instance.BackUI(uiType, true);
    }
}
