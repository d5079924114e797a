/*
 * Keeps, per plan id, a map from a group key to lists of lights: the key "Sun" holds the plan's
 * sun and other keys hold room lights. InitPlanLight must run first for a plan. It builds the sun,
 * aims it from stored sunlight data, registers the plan and makes it current. Most instance
 * methods then act on the current plan id and the cached sun, and SwichPlanLighs refreshes both
 * when plans change. Room-light toggling runs one frame later through a coroutine, and the static
 * SetAmbient overloads change the scene's ambient light directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;

public class LightManager : ISingleton<LightManager>
{
    /// <summary>
    /// The outer key is a plan id and the inner key is "Sun" or a room id; indexing with a missing
    /// id throws KeyNotFoundException.
    /// </summary>
    public Dictionary<string, Dictionary<string, List<LightN>>> PlanLights = new Dictionary<string, Dictionary<string, List<LightN>>>();
    private LightN cursun;

    private string curplan;

    public void SwichPlanLighs(string planid,bool enable)
    {
        curplan = planid;
        // Throws if the plan was never initialised; the first entry of the "Sun" list becomes the
        // current sun.
        cursun = PlanLights[planid]["Sun"][0];
        EnableSun(enable);
        EnablePlanLight(enable);
    }


    public void EnableSun(bool enable)
    {
        cursun.EnableLight(enable);
    }

    public void EnableShadow(bool enable)
    {
        foreach (KeyValuePair<string, List<LightN>> pair in PlanLights[curplan])
        {
            if (pair.Key != "Sun")
            {
                foreach (LightItem plight in pair.Value)
                {
                    if (plight != null)
                    {
                        plight.EnableShadow(enable);
                    }
                }
            }
        }
    }
    public void EnablePlanLight(bool enable)
    {
        Common.Coroutine(EnablePlanLights(enable));
    }

    private IEnumerator EnablePlanLights(bool enable)
    {
        // The light changes are delayed by one frame, and skipped when the plan has closed meanwhile.
        // Room lights are set to the opposite of the enable flag, so enabling the sun turns the room
        // lights off.
        yield return null;
        if (!PlanLights.ContainsKey(curplan))
            yield break;
        foreach (KeyValuePair<string, List<LightN>> pair in PlanLights[curplan])
        {
            if (pair.Key != "Sun")
            {
                foreach (LightItem plight in pair.Value)
                {
                    if (plight != null)
                    {
                        plight.EnableLight(!enable);
                        plight.EnableShadow();
                    }
                }
            }
        }
    }

    public void AddRoomLightitem(string roomid, LightN lightitem)
    {
        // A room's list is created on its first add, so one room id gathers many lights, and
        // adding the same light twice stores it twice.
        if (PlanLights[curplan].ContainsKey(roomid))
        {
            PlanLights[curplan][roomid].Add(lightitem);
        }
        else
        {
            PlanLights[curplan].Add(roomid, new List<LightN>() { lightitem });
        }
    }

    internal void SetSunDir(Vector3 pos)
    {
        // Yaw comes from the angle between the x axis and the sun position, and pitch is kept from
        // the first child's current rotation; an angle of 90 gives a yaw of 270 - 90 = 180.
        float y = ExVector.Angle(Vector3.right, pos);
        float x = cursun.mlight.transform.GetChild(0).localEulerAngles.x;
        cursun.SetLightDir(new Vector3(x, 270 - y, 0));
    }
    internal void SetSunHight(float angle)
    {
        // Only the x component of the stored angle is replaced before the whole angle is applied
        // again.
        cursun.angle.x = angle;
        cursun.SetLightDir(cursun.angle);
    }

    internal void SetSunColor(ViewState type)
    {
        float intensity = 1f;
        cursun.SetLightParam("intensity", intensity);
    }

    internal void SetSunLightness(ViewState type, float _intensity)
    {
        float intensity = 1f;
        intensity = _intensity;
        cursun.SetLightParam("intensity", intensity);
    }

    internal void SwitchSun( bool enable,ViewState viewstate)
    {
        EnableSun(enable);
    }

    internal void InitPlanLight(string planid, GameObject mlight)
    {
        Dictionary<string, List<LightN>> planlight = new Dictionary<string, List<LightN>>();
        cursun = new LightN();
        cursun.InitLight(mlight);
        // Both shadow biases are zeroed only when a Light exists under the sun object.
        if (cursun.mlight.GetComponentInChildren<Light>())
        {
            cursun.mlight.GetComponentInChildren<Light>().shadowBias = 0;
            cursun.mlight.GetComponentInChildren<Light>().shadowNormalBias = 0f;
        }
        // The stored sun position is cut to its x and y before the yaw is computed.
        SetSunDir((Vector2)DataManager.Sunlight.Position);
        planlight.Add("Sun", new List<LightN>() { cursun });
        // Dictionary.Add throws if the plan id is already registered, so a plan has to be removed
        // before it is initialised again.
        PlanLights.Add(planid, planlight);
        curplan = planid;
    }

    internal void RemovePlanLight(string planid)
    {
        PlanLights.Remove(planid);
    }

    internal void ClearRoomLight(string roomid)
    {
        PlanLights[curplan].Remove(roomid);
    }

    internal void RemoveAlight(string roomid, string itemid)
    {
        if (PlanLights[curplan].ContainsKey(roomid))
        {
            // If no light has that id, Find yields null, and Remove then only takes out a null
            // entry if one is in the list.
            PlanLights[curplan][roomid].Remove(PlanLights[curplan][roomid].Find(item => item.lightid == itemid));
        }
    }

    /// <summary>
    /// Searches every group, the sun's included, and returns the first light with the id, or null.
    /// </summary>
    internal LightN FindALight(string planid, string id)
    {
        foreach (KeyValuePair<string, List<LightN>> pair in PlanLights[planid])
        {
            foreach (LightN item in pair.Value)
            {
                if (item.lightid == id)
                {
                    return item;
                }
            }
        }
        return null;
    }

    internal void LightSaveAs(string oldid, string newid)
    {
        // The same inner dictionary moves to the new key, Add throws if newid already exists, and
        // the current plan follows the rename.
        PlanLights.Add(newid, PlanLights[oldid]);
        PlanLights.Remove(oldid);
        curplan = newid;
    }


    public static void SetAmbient(float brightness)
    {
        RenderSettings.ambientLight = Color.white * brightness;
    }



    internal static void SetAmbient(float brightness, float plantime)
    {
        float dur = 0.5f;
        // Current brightness is read from the red channel, which matches SetAmbient(float) because
        // that overload scales white evenly.
        float currentbirghtness = RenderSettings.ambientLight.r;
        // The target is 0.6 when plantime is 12 or less and 0.2 otherwise, and r is the distance
        // to it; a current 0.4 at plantime 15 gives r = -0.2.
        float r = plantime <= 12 ? 0.6f - currentbirghtness : 0.2f - currentbirghtness;
        Common.InvokeTimer(dur,t=> {
            // Each callback sets the brightness to the start value plus r scaled by t, so it
            // reaches the target when t is 1.
            float d = r * t;
            SetAmbient(currentbirghtness + d);
        });
    }


    internal static void SetAmbient(Color color)
    {
        RenderSettings.ambientLight = color;
    }

    internal void SwitchFilllights(bool enable)
    {
        // The fill-light object is found by its path under the current plan's home and toggled
        // only if it exists.
        if (GameObject.Find("Homes/" + curplan + "/Lights/FilllightSFX"))
        {
            GameObject.Find("Homes/" + curplan + "/Lights/FilllightSFX").SetActive(enable);
        }
    }

    internal void SwitchMainLight(float value)
    {
        foreach (KeyValuePair<string, List<LightN>> pair in PlanLights[curplan])
        {
            if (pair.Key != "Sun")
            {
                foreach (LightItem plight in pair.Value)
                {
                    if (plight != null)
                    {
                        if (plight.isprimary)
                        {
                            plight.EnableLight(true);
                        }
                    }
                }
            }
        }
    }

    internal void SelectLight(string planid, string id)
    {
        LightN light = FindALight(planid, id);
        // Selects the light's parent object; if FindALight returns null, the member access throws.
        InputManager.Instance.PickObject(light.mlight.transform.parent.gameObject);
    }

    internal void SetSunColor(Color color)
    {
        cursun.SetLightParam("color", color);
    }
}
