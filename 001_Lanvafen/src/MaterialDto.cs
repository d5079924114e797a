/*
 * Serializable container that maps string keys to MaterialList values under Styles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MaterialDto
{
    public Dictionary<string, MaterialList> Styles;
}
