// Stand-in for SteamVR's ClickedEventArgs and ClickedEventHandler: what a controller event hands its listeners.
public struct ClickedEventArgs
{
    /// <summary>Where the thumb is on the touch pad, -1 (bottom) to 1 (top).</summary>
    public float padY;
}

public delegate void ClickedEventHandler(object sender, ClickedEventArgs e);
