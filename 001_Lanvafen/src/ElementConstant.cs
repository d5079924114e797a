/// <summary>
/// Shared static string keys for shower, fire and water effects, plus a demo video address.
/// </summary>
public class ElementConstant
{
    public static string TV_ONE = "http://videos.example/Static/images/demo.MP4";
    public static string ShowerWater = "ShowerWater";
    public static string FireParticle = "FireParticle";
    public static string WaterParticle = "WaterParticle";
    public static string WideWaterParticle = "WideWaterParticle";
}
