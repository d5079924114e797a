/*
 * Holds the list of environment presets as an asset.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentProfile : ScriptableObject
{
    [SerializeField]
    public List<EnvironmentConfig> Environments = new List<EnvironmentConfig>();
}
