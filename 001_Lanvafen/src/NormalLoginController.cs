/*
 * Login controller for the normal view, placed at the last depth.
 */
using Lanvafen.MelvoVio;

public class NormalLoginController : LoginController
{
    public NormalLoginController() : base(UIType.NormalLoginView, UILayer.Forward, UIDepth.LastDepth)
    {
    }
}
