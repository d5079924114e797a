/// <summary>
/// 材质编辑里可上传的贴图槽，与Standard着色器的贴图属性对应
/// </summary>
public enum TextureType
{
    /// <summary>
    /// Member names match Standard shader property names without the leading underscore.
    /// </summary>
    MainTex,
    MetallicGlossMap,
    SpecGlossMap,
    BumpMap,
    OcclusionMap,
    EmissionMap,
    DetailAlbedoMap,
    DetailNormalMap
}
