/*
 * Registers the update dialog on the top UI layer, marks it resident, and forwards the first
 * PassValue argument to the view's Init as an UpgradeNote.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Lanvafen.MelvoVio.Models;

public class CheckForUpdateController : UIController
{
    public CheckForUpdateController() : base(UIType.CheckForUpdateView, UILayer.Top, UIDepth.Forward)
    {
        resident = true;
    }

    public override void PassValue(params object[] args)
    {
        var view = this.view as CheckForUpdateView;
        // If args[0] is not an UpgradeNote, the cast yields null and Init throws when it reads
        // Address.
        view.Init(args[0] as UpgradeNote);
    }
}
