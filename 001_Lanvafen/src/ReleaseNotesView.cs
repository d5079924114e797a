/*
 * Wires the close button in Start so that clicking it asks UIManager to destroy the release-notes
 * view.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ReleaseNotesView : ViewPresenter
{
    public Button close;

    void Start()
    {
        close.onClick.AddListener(() =>
         {
             Singleton<UIManager>.Instance.DestroyUI(UIType.ReleaseNotesView);
         });
    }
}
