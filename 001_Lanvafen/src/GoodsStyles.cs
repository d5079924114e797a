using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
[Serializable]
public class StylesDto
{
    public List<GoodsStyle> Config;
}

[Serializable]
public class GoodsStyle
{
    public string Id;

    public int StyleTypeId;

    public int ColorTypeId;

    public string Name = string.Empty;

    public string SKU = string.Empty;

    public string Thumb;

    public float Price;

    public List<PartInfo> Parts;
}
