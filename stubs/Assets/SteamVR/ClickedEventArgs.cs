// Stand-in for SteamVR's ClickedEventArgs and ClickedEventHandler: what a controller event hands its listeners.
public struct ClickedEventArgs
{
    public uint controllerIndex;
}

public delegate void ClickedEventHandler(object sender, ClickedEventArgs e);
