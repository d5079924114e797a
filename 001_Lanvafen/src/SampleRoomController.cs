/*
 * Registers the controller for SampleRoomView on the Forward layer and depth, with no behaviour of
 * its own.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Events;

public class SampleRoomController : UIController
{
    public SampleRoomController() : base(UIType.SampleRoomView, UILayer.Forward, UIDepth.Forward)
    {
    }
}
