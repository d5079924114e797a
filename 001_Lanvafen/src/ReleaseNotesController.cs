/*
 * Registers the release-notes view on the top UI layer with forward depth; unlike the update
 * dialog, it is not marked resident.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ReleaseNotesController : UIController
{
    public ReleaseNotesController() : base(UIType.ReleaseNotesView, UILayer.Top, UIDepth.Forward)
    {
    }
}
