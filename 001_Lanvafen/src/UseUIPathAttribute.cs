using System;

/// <summary>
/// Names the prefab path a controller's view was made from.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class UseUIPathAttribute : Attribute
{
    public string Path { get; private set; }

    public UseUIPathAttribute(string path)
    {
        Path = path;
    }
}
