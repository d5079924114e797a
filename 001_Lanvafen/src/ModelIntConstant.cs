/// <summary>
/// Static integer codes for map and model resource types, 0 and 10.
/// </summary>
public class ModelIntConstant
{
    public static int MapResType = 0;
    public static int ModelResType = 10;
}
