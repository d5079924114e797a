/*
 * Serializable holder for a list of GoodsStyle entries, for a style config.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
[Serializable]
public class StylesDto
{
    public List<GoodsStyle> Config;
}
