/*
 * Wraps a GameObject whose child Light components are switched, shadowed, aimed and tuned
 * together, with angle holding the last direction set.
 */
using UnityEngine;
/// <summary>
/// 灯光相关参数定义
/// </summary>
public class LightN
{
    public GameObject mlight;  //关联物体
    public string lightid;    //灯光掐头
    public int lighttype; //标记
    public Vector3 angle; //灯光方向
    public Vector3 position;//灯光位置信息
    public LightN()
    {
    }
    public void InitLight(GameObject lightob)
    {
        mlight = lightob;
        this.angle = mlight.transform.localEulerAngles;
    }
    /// <summary>
    /// 灯光开关
    /// </summary>
    /// <param name="enable"></param>
    public void EnableLight(bool enable)
    {
        // GetComponentsInChildren without includeInactive skips inactive objects, so lights hidden
        // by ActiveLight(false) are not reached here.
        if (mlight)
        {
            var lights = mlight.GetComponentsInChildren<Light>();
            foreach (var light in lights)
            {
                if (light)
                {
                    light.enabled = enable;
                }
            }
        }
    }
    public void ActiveLight(bool enable)
    {
        if (mlight)
        {
            var lights = mlight.transform;
            // Only direct children are toggled, not deeper descendants.
            foreach (Transform light in lights)
            {
                light.gameObject.SetActive(enable);
            }
        }
    }
    /// <summary>
    /// 阴影开关
    /// </summary>
    public void EnableShadow()
    {
        // Assumes mlight has a parent: lights under a layer-14 parent go to EnableShadow(true),
        // and all others lose their shadows.
        if (this.mlight != null && this.mlight.transform.parent.gameObject.layer == 14)
            this.EnableShadow(true);
        else if (mlight)
        {
            var lights = mlight.GetComponentsInChildren<Light>();
            foreach (var light in lights)
            {
                if (light)
                {
                    light.shadows = LightShadows.None;
                }
            }
        }
    }
    /// <summary>
    /// Does nothing unless the parent is on layer 14.
    /// </summary>
    public void EnableShadow(bool enable)
    {
        if (this.mlight != null && this.mlight.transform.parent.gameObject.layer == 14)//吊管灯
        {
            if (enable)
            {
                var lights = mlight.GetComponentsInChildren<Light>();
                for (int i = 0; i < lights.Length; i++)
                {
                    // Only the middle light at index Length/2 gets soft shadows, and only while
                    // enabled: 5 lights give index 2, and 4 lights also give index 2; the rest
                    // keep their setting.
                    if (lights[i].enabled)
                        if (i == lights.Length / 2)
                            lights[i].shadows = LightShadows.Soft;
                }
            }
            else
            {
                var lights = mlight.GetComponentsInChildren<Light>();
                foreach (var light in lights)
                {
                    if (light)
                    {
                        light.shadows = LightShadows.None;
                    }
                }
            }
        }

    }
    /// <summary>
    /// 修改灯光方向
    /// </summary>
    /// <param name="dir"></param>
    internal void SetLightDir(Vector3 dir)
    {
        if (mlight)
        {
            foreach (Transform item in mlight.transform)
            {
                item.localEulerAngles = dir;
            }
        }
        // angle is updated even when mlight is missing, so it still records the requested
        // direction.
        this.angle = dir;
    }
    /// <summary>
    /// 灯光参数修改
    /// </summary>
    internal void SetLightParam(string type, object param)
    {
        // param must be a boxed float for "intensity" and a boxed Color for "color"; unboxing a
        // boxed double or int throws. Any other type name does nothing.
        switch (type)
        {
            case "intensity":
                foreach (var item in mlight.GetComponentsInChildren<Light>())
                {
                    item.intensity = (float)param;
                }
                break;
            case "color":
                foreach (var item in mlight.GetComponentsInChildren<Light>())
                {
                    item.color = (Color)param;
                }
                break;
            default:
                break;
        }
    }
}
