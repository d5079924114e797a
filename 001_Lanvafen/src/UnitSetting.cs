/// <summary>
/// Holds a named measurement unit with a numeric factor and a format string, each behind a plain
/// get/set property with no checks.
/// </summary>
public class UnitSetting
{
    private string name;
    private string unit;
    private float factor;
    private string format;
    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public string Unit
    {
        get { return unit; }
        set { unit = value; }
    }
    public float Factor
    {
        get { return factor; }
        set { factor = value; }
    }
    public string Format
    {
        get { return format; }
        set { format = value; }
    }
}
