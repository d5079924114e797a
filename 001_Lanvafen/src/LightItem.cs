/*
 * Turns a decorate item's model into a controllable light and keeps its Lighting record in step
 * with DataManager. The constructor aligns a "light" object with the model's light point, creates
 * one Light child per light-point child (or one if there are none), then either copies the model's
 * own light settings into a new Lighting and writes it out, or loads the stored Lighting and
 * applies it. ComToLighting and LightingToCom translate between Light components and the Lighting
 * record, which is the state the other methods share. Adding, deleting and switching raise
 * ModifyLighting events carrying lightid.
 */
using System.Collections.Generic;
using House.Wall;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using WELDAREX.Extand;
using Doorway = Lanvafen.MelvoVio.Models.Doorway;

public class LightItem : LightN
{
    public GameObject lightob;
    /// <summary>
    /// 灯光点位置 
    /// </summary>
    public Transform mlightpoint;
    /// <summary>
    /// Scratch reference set while applying settings and cleared at the end of SetLightParam.
    /// </summary>
    Light mlightcom;

    public Lighting lighting;

    public bool isprimary;
    public Color lightcolor = Color.white;
    public bool lightenable;
    public float range = 5;
    public float intensity = .5f;

    List<int> lightmateindex = new List<int>();

    /// <summary>
    /// The cookie read from a model light by ComToLighting, reapplied to every created light in
    /// LightingToCom.
    /// </summary>
    private Texture cokies=null;


    public LightItem()
    {

    }
    public LightItem(DecorateItem decoitem,bool write)
    {
        lightob = decoitem.itemgameobj;
        // The name with a trailing space is tried first, then the plain name.
        mlightpoint = decoitem.itemgameobj.transform.Find("lightpoint ") ?? decoitem.itemgameobj.transform.Find("lightpoint");
        // Reuses an existing "light" child of the model, otherwise creates a new object.
        mlight = decoitem.itemgameobj.transform.Find("light")==null? (new GameObject("light")): decoitem.itemgameobj.transform.Find("light").gameObject;


        // Placed under the light point's parent with its local pose, so the created lights sit
        // where the light point is.
        mlight.transform.parent = mlightpoint.parent;
        mlight.transform.localPosition = mlightpoint.localPosition;
        mlight.transform.localEulerAngles= mlightpoint.localEulerAngles;

        //灯光的id
        lightid = decoitem.itemid;

        lightenable = true;

        CreateLight(write);
        SetLightParam(write);

        // The Add event is raised through Common.Coroutine rather than directly here.
        Common.Coroutine(() => { EventDispatcher.TriggerEvent<string, int>(MyEventType.ModifyLighting, lightid, (int)LightingModifyState.Add); });
    }


    private void CreateLight(bool write)
    {
        // With no children a single "light1" is made at mlight's origin; otherwise light1..lightN
        // copy each child's local pose. Any Light on the light point or its children is disabled
        // so only the created lights shine.
        if (mlightpoint.childCount == 0)
        {
            CreateLight("1", Vector3.zero, Vector3.zero);

            if (mlightpoint.GetComponent<Light>())
            {
                mlightpoint.GetComponent<Light>().enabled = false;
            }
        }
       else
       {
            for (int i = 0; i < mlightpoint.childCount; i++)
            {
                Transform point = mlightpoint.GetChild(i);
                CreateLight((i + 1).ToString(), point.localPosition, point.localEulerAngles);
                if (point.GetComponent<Light>())
                {
                    point.GetComponent<Light>().enabled = false;
                }
            }
       }

    }

    private void CreateLight(string name,Vector3 pos,Vector3 ori)
    {
        // An existing child of that name is kept, so rebuilding does not duplicate lights.
        if (mlight.transform.Find("light" + name))
            return;
        var child = new GameObject("light" + name);
        child.transform.parent = mlight.transform;
        child.transform.localPosition = pos;
        child.transform.localEulerAngles = ori;
       var cpn=child.EXCreateComponent<Light>();
        cpn.enabled = true;
    }

    /// <summary>
    /// 灯光参数初始化
    /// </summary>
    /// <param name="write"></param>
    private void SetLightParam(bool write)
    {
        // write true reads settings from the model and stores them; write false loads the stored
        // record and pushes it onto the created lights.
        if (write)
        {
            LightParam();
            ComToLighting(mlightcom);
            LightToData();


        }
        else//需要读取模型（已创建）,将模型参数赋值给灯光数据
        { 
            
            DataToLight();
            //灯光数据复制给灯光组件

            LightingToCom(lighting);
        }
        mlightcom = null;

    }

    private void LightParam()
    {
        // The light point's own Light wins; failing that, the first Light among its children
        // supplies the settings after all of them are disabled; failing both, the field defaults
        // (white, point, range 5, intensity 0.5, no shadows) are applied.
        if (mlightpoint.GetComponent<Light>())   //如果点存在灯光
        {
            //隐藏灯光点
            mlightpoint.GetComponent<Light>().enabled = false;

            //灯光点参数
            ComToLighting(mlightpoint.GetComponent<Light>());
            LightingToCom(lighting);
        }
        else if(mlightpoint.GetComponentsInChildren<Light>().Length>0)
        {

            foreach (Light item in mlightpoint.GetComponentsInChildren<Light>())
            {
                item.enabled = false;
            }
            ComToLighting(mlightpoint.GetComponentsInChildren<Light>()[0]);
            LightingToCom(lighting);
        }
        else   //否则 灯光跟随 灯光点
        {

            foreach (Light item in mlight.GetComponentsInChildren<Light>())
            {
                mlightcom = item;

                //赋值参数
                mlightcom.enabled = lightenable;
                mlightcom.color = lightcolor;

                mlightcom.type = LightType.Point;

                mlightcom.range = range;
                mlightcom.intensity = intensity;

                mlightcom.shadows = LightShadows.None;
            }


        }
    }
    private void ComToLighting(Light com)
    {
        lighting = new Lighting();
        // Spot lights map to Type 1 and every other light type to 0; Primary is always written as
        // false.
        lighting.Type = com.type == LightType.Spot ? 1 : 0;
        lighting.Angle = com.spotAngle;
        lighting.Color = com.color;

        lighting.Intensity = com.intensity;
        lighting.Power = lightenable;
        lighting.Range = com.range;

        lighting.Id = lightid;

        lighting.Primary = false;

         cokies = com.cookie;

    }
    private void LightingToCom(Lighting lighting)
    {

        if (lighting!= null)
        {
            // Applies the same settings to every Light under mlight; a null record changes
            // nothing.
            foreach (Light item in mlight.GetComponentsInChildren<Light>())
            {
                mlightcom = item;

                if (lighting.Type == 0)
                {
                    mlightcom.type = LightType.Point;
                }
                else
                {
                    mlightcom.type = LightType.Spot;
                }
                mlightcom.spotAngle = lighting.Angle;
                mlightcom.color = lighting.Color;
                mlightcom.intensity = lighting.Intensity;
                mlightcom.enabled = lighting.Power;
                mlightcom.range = lighting.Range;
                mlightcom.cookie = cokies;

            }
        }
    }

    private void DataToLight()
    {
        lighting = DataManager.GetLightData(lightid);

        // A missing record falls back to a white Lighting with only the id set, and a log line is
        // written.
        if (lighting == null)
        {
            lighting = new Lighting { Id = lightid, Color = Color.white };
            Debug.Log(lightid + ",,,灯光数据不存在! ");
        }
    }
    private void LightToData()
    {

        DataManager.WriteALightItem(lighting);
    }
    public void IsPrimary()
    {
        if (mlight == null || lighting == null)
            return;
        // Only sets isprimary to true, for a non-spot light whose parent is on layer 14; nothing
        // here resets it to false.
        if (mlight.transform.parent.gameObject.layer == 14)
        {
            if (lighting.Type!=1)
                isprimary = true;
        }
    }
    public void DeleteLight()
    {
        if (lighting != null)
        {
          
            // Nothing is deleted or announced when no record was ever built.
            DataManager.DeleteALightItem(lighting);
            EventDispatcher.TriggerEvent<string, int>(MyEventType.ModifyLighting, lightid, (int)LightingModifyState.Delete);
        }

    }

    public void LightBehavious(object result)
    {
        lighting = (Lighting)result;


        //参数赋值
       
        EnableLight(lighting.Power);
        LightingToCom(lighting);


        // Shadows follow the power state only in the VFspView view.
        if (Main.CurState==ViewState.VFspView)
        {
            EnableShadow(lighting.Power);

        }

    }
    /// <summary>
    /// 灯光参数赋值
    /// </summary>
    /// <param name="orilighting"></param>
    public void LightingCopy(Lighting orilighting)
    {
        if (lighting == null)
        {
            lighting = new Lighting();
        }
        // The clone keeps the source's settings but takes this light's id; Color is also assigned
        // explicitly from the source.
        lighting = orilighting.Clone();
        lighting.Color = orilighting.Color;
        lighting.Id = lightid;
    }

    public void CopyLightToCom(Lighting orilighting)
    {
        // Applies to the components first, then copies the record and writes it to DataManager.
        LightingToCom(orilighting);
        LightingCopy(orilighting);
        LightToData();
    }
    /// <summary>
    /// 开灯关灯
    /// </summary>
    /// <param name="enable"></param>
    public void EnableLight(bool enable)
    {
        // Runs the base switching first, then updates emission, the stored Power flag and raises
        // the Ignit event.
        base.EnableLight(enable);

        lightenable = enable;
        //自发光
        LightMaterial(enable);

        if (lighting != null)
        {
            lighting.Power = enable;
        }
        EventDispatcher.TriggerEvent<string, int>(MyEventType.ModifyLighting, lightid, (int)LightingModifyState.Ignit);
    }

    /// <summary>
    /// 设置漫反射发光 EnableLight (管子，灯管等)
    /// EnableLight Color
    /// </summary>
    /// <param name="enable"></param>
    void LightMaterial(bool enable)
    {
        // Turns the emission keyword on or off for each material LightingMatTool returns and sets
        // its emission colour from lighting.Color.
        var mats = LightingMatTool.GetLightingMatIndex(lightob);
        foreach (var item in mats)
        {  
            if (enable)
                item.EnableKeyword("_EMISSION");
            else
                item.DisableKeyword("_EMISSION");
            item.SetColor("_EmissionColor", lighting.Color);
        }
    }


}
