/*
 * Creates the scene objects and a LineSegController for every line of a paving area. It keeps them
 * in a registry keyed first by plan id, then by line id. The current plan's inner dictionary must
 * already exist, and ManagerHelper.AddPlan creates it.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.MelvoVio.Models;

public class LineSegManager : Singleton<LineSegManager>
{
	public Dictionary<string, Dictionary<string, LineSegController>> lineSegs;
	private float height;
	private GameObject chicun;

	protected override void Init()
	{

		lineSegs = new Dictionary<string, Dictionary<string, LineSegController>>();
		chicun=Resources.Load<GameObject>("Line/Prefabs/chicun");
	}
	public void CreateLineSeg(List<LineSeg> lines, GameObject parent)
	{
        GameObject staffria = new GameObject(parent.name);
        staffria.layer=GlobalValue.layerToPH;
        staffria.transform.parent = Singleton<DataController>.Instance.AreaSidesParent;
		// The dictionary indexers throw KeyNotFoundException if the current plan has no area named
		// after the parent. Segments sit 0.2 above the area's paving height.
		PavingAreaController area = Singleton<PavingAreaManager>.Instance.areas[HousePlanHelper.PlanInfo.Id][parent.transform.name];
		height = area.PavingHeight+0.2f;
        for (int i = 0, c = lines.Count; i < c; i++)
        {
            //创建物体
            GameObject obj = new GameObject(lines[i].Id, typeof(MeshFilter), typeof(MeshRenderer),typeof(PavingLineSegView));
			obj.layer=GlobalValue.layerToPH;
			obj.transform.parent = staffria.transform;

			//创建尺寸
			GameObject chicunObj = GameObject.Instantiate(chicun, Vector3.zero, Quaternion.identity);
			chicunObj.transform.parent = obj.transform;
			chicunObj.transform.localScale = new Vector3(.2f, .2f, .2f);
			chicunObj.transform.GetComponent<TextMesh>().fontSize = 50;
			// ChiCunController is added before the controller constructor runs, because that
			// constructor reads it with GetComponent.
			chicunObj.AddComponent<ChiCunController>();
			LineSegController model = new LineSegController(lines[i], obj, height, chicunObj);
			// Add throws on a repeated line id. wallArray is filled by position, so it needs at
			// least lines.Count slots.
			lineSegs[HousePlanHelper.PlanInfo.Id].Add(lines[i].Id, model);
			area.wallArray[i] = model;
        }
	}
	public void DeletePavingLine(LineSeg line)
	{
		lineSegs[HousePlanHelper.PlanInfo.Id].Remove(line.Id);
	}

}
