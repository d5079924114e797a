/*
 * Builds a clickable room list from HousePlanHelper.Plan and, for the selected room, a table of
 * its lightings whose rows are reused between selections. Each room row is a clone of instRoomName
 * named by room Id, and clicking it runs InstanFunction, which grows or shrinks the rows under
 * FunctionGrid to match the room's lighting count, resizes the panel and grid, then lets
 * FullLightList fill the rows and rebind their handlers. Row clicks and switch clicks raise
 * SelectLighting and SwitchLighting with the lighting Id stored in the row name. With more than
 * four rooms, arrow buttons tween the room list sideways, and a master toggle flips every row
 * switch that differs from it.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LightingShowView : ViewPresenter
{
	private HousePlan planInfo;
	public ImageView leftButton;
	public ImageView rightButton;
	public Transform roomList;
	public GameObject instRoomName;
	private enum ScrollBtn
	{
		TurnLeftBtn,
		TurnRightBtn
	}
	/// <summary>
	/// Anchored x of the room list at its start; GetGridleftPos and the scroll clamps are measured
	/// from it.
	/// </summary>
	private float GridStartPos;
	/// <summary>
	/// True while a scroll tween runs; extra arrow clicks are ignored until the tween's OnComplete
	/// clears it.
	/// </summary>
	private bool isScrolling;
	private ToggleButton[] tbArray;
	private MyToggleGroup roomToggleGroup;
	GameObject instanFunction;
	Transform instanGrid;
	RectTransform thisRect;
	RectTransform scrolRect;
	public ImageView virtualLine;
	public Transform scrollview;
	Transform lightOn;
	/// <summary>
	/// Panel height taken before any room is selected, so each resize adds row height to this base
	/// instead of to the last resized height.
	/// </summary>
	float thisRectY;

	/// <summary>
	/// Order matters: ShowInventory must clone the room rows before GetComponentsInChildren
	/// collects them into tbArray, and thisRectY is read before InstanFunction first changes the
	/// panel size.
	/// </summary>
	protected override void WhenAwake()
	{
		roomList = this.transform.Find("AboveGroud/ScrollView/RoomList");
		scrolRect = this.transform.Find("AboveGroud/ScrollGrid").GetComponent<RectTransform>();
		instRoomName = this.transform.Find("RoomName").gameObject;
		instanGrid = transform.Find("AboveGroud/ScrollGrid/FunctionGrid");
		instanFunction = this.transform.Find("AboveGroud/InstanFunction").gameObject;
		scrollview = transform.Find("AboveGroud/ScrollView");
		lightOn = transform.Find("AboveGroud/LightAllOn/LightOn");
		lightOn.GetComponent<ToggleButton>().ClickAction += SetAllLight;
		thisRect = this.transform.GetComponent<RectTransform>();

		ShowInventory(HousePlanHelper.Plan);
		tbArray = roomList.GetComponentsInChildren<ToggleButton>();
		roomToggleGroup = new MyToggleGroup(tbArray);
		thisRectY = thisRect.sizeDelta.y;
		ToggleButAddEvent();
		// Raises CreateLighting with the selected room's Id, then resets the group and reselects
		// the same index saved beforehand, and finally clicks the last row under FunctionGrid.
		virtualLine.AddClickListener((obj) => {
			EventDispatcher.TriggerEvent(MyEventType.CreateLighting, tbArray[roomToggleGroup.GetIsOnIndex()].name);
			int lastindex = roomToggleGroup.GetIsOnIndex();
			roomToggleGroup.ResetButton();
			roomToggleGroup.ForceChangeState(lastindex);
			instanGrid.GetChild(instanGrid.childCount-1).GetComponent<ToggleButton>().OnClick();
		});
	}
	protected override void WhenStart()
	{
		//使第A选中状态
		roomToggleGroup.ForceChangeState(0);
	}
	void Update()
	{
		// On release of the left or right mouse button, IsHitUI tests against this transform and
		// receives a callback that closes the lighting manager through NewBottomController.
		if ((Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1)))
		{
			UIUtility.IsHitUI(transform, null, () => {
			(Singleton<UIManager>.Instance.GetController(UIType.NewBottomView) as NewBottomController).CloseLightingManager();
			});
		}

	}

	/// <summary>
	/// 生成房间列表
	/// </summary>
	private void ShowInventory(HousePlan decolist)
	{
		// Both branches clone one row per room named by its Id, which InstanFunction later passes
		// to HousePlanHelper.GetLightings; only this branch wires the arrows and scroll tracking.
		if (decolist.Rooms.Count > 4)
		{
			for (var i = 0; i < decolist.Rooms.Count; i++)
			{
				GameObject newObj = (GameObject)GameObject.Instantiate(instRoomName);
				newObj.SetActive(true);
				newObj.transform.SetParent(roomList, false);
				newObj.name = decolist.Rooms[i].Id;
				newObj.GetComponentInChildren<Text>().text = decolist.Rooms[i].Name;
			}
			leftButton.AddClickListener(go => OnScrollBtnClick(ScrollBtn.TurnLeftBtn));
			rightButton.AddClickListener(go => OnScrollBtnClick(ScrollBtn.TurnRightBtn));

			// The list starts at its start edge, so left starts disabled; SetButton updates both
			// arrows from then on.
			leftButton.transform.GetComponent<Button>().interactable = false;

			//为滑动视图添加按钮检测
			scrollview.GetComponent<ScrollRect>().onValueChanged.AddListener(SetButton);
		}
		else
		{
			for (var i = 0; i < decolist.Rooms.Count; i++)
			{
				GameObject newObj = (GameObject)GameObject.Instantiate(instRoomName);
				newObj.SetActive(true);
				newObj.transform.SetParent(roomList, false);
				newObj.name = decolist.Rooms[i].Id;

				newObj.GetComponentInChildren<Text>().text = decolist.Rooms[i].Name;
				
			}
			// Four rooms or fewer need no scrolling, so both arrows are disabled and stop taking
			// raycasts.
			leftButton.transform.GetComponent<Button>().interactable = false;
			leftButton.transform.GetComponent<Image>().raycastTarget = false;
			rightButton.transform.GetComponent<Button>().interactable = false;
			rightButton.transform.GetComponent<Image>().raycastTarget = false;
		}
	}


	/// <summary>
	/// Hooks every room toggle so a click calls InstanFunction with that room's object.
	/// </summary>
	void ToggleButAddEvent()
	{
		int num = roomToggleGroup.childrens.Length;
		if (num > 0)
		{
			for (int i = 0; i < num; i++)
			{
				
				roomToggleGroup.childrens[i].ClickAction += InstanFunction;
			}
		}
	}

	/// <summary>
	/// 生成灯具列表
	/// </summary>
	/// <param name="go"></param>
	public void InstanFunction(GameObject go)
	{
		//1、选择房间添加其灯具列表
		//2、生成灯具表
		//3、替换数据 原生成多出 隐藏 原生成不够 复制
		List<Lighting> lightList = HousePlanHelper.GetLightings(go.name);
		// Rows are kept from the previous room and only added or removed to match the new count.
		var len = instanGrid.childCount;
		// Zero or one lighting keeps exactly one row, created if none exist, extras destroyed from
		// the end.
		if (lightList.Count == 0 || lightList.Count == 1)
		{
			if (len == 0)
			{
				GameObject newObj = (GameObject)GameObject.Instantiate(instanFunction);
				newObj.transform.SetParent(instanGrid, false);
				newObj.SetActive(true);
			}
			else if (len > 1)
			{
				// DestroyImmediate lowers childCount at once, which FullLightList needs because it
				// indexes rows with GetChild in the same frame.
				for (int i = len; i > 1; i--)
					UnityEngine.Object.DestroyImmediate(instanGrid.GetChild(i - 1).gameObject);
			}
			else if (len == 1)
			{

			}
		}
		else
		{
			// Example: 5 rows and 3 lightings destroys children 4 and 3, leaving 3; 2 rows and 5
			// lightings clones 3.
			if (len < lightList.Count)
			{
				int num = lightList.Count - len;
				for (int i = 0; i < num; i++)
				{
					GameObject newObj = (GameObject)GameObject.Instantiate(instanFunction);
					newObj.transform.SetParent(instanGrid, false);
					newObj.SetActive(true);
				}
			}
			else if (len == lightList.Count) { }
			else if (len > lightList.Count)
			{
				for (int i = len; i > lightList.Count; i--)
					UnityEngine.Object.DestroyImmediate(instanGrid.GetChild(i - 1).gameObject);
			}
		}
		// Each row adds 50 to both heights, up to 10 rows: 3 lightings give thisRectY + 150 and a
		// 150 grid; zero keeps one placeholder row at 50; above 10 both cap at 500.
		if (10 >= lightList.Count && lightList.Count > 0)
		{
			var x = thisRect.sizeDelta.x;
			var newy = thisRectY + lightList.Count * 50;
			thisRect.sizeDelta = new Vector2(x, newy);
			var x1 = scrolRect.sizeDelta.x;
			var newy1 = lightList.Count * 50;
			scrolRect.sizeDelta = new Vector2(x1, newy1);
		}else if (lightList.Count == 0)
		{
			var x = thisRect.sizeDelta.x;
			var newy = thisRectY + 50;
			thisRect.sizeDelta = new Vector2(x, newy);
			var x1 = scrolRect.sizeDelta.x;
			var newy1 = 50;
			scrolRect.sizeDelta = new Vector2(x1, newy1);
		}else if (lightList.Count >10)
		{
			var x = thisRect.sizeDelta.x;
			var newy = thisRectY + 500;
			thisRect.sizeDelta = new Vector2(x, newy);
			var x1 = scrolRect.sizeDelta.x;
			scrolRect.sizeDelta = new Vector2(x1, 500);

		}
		FullLightList(lightList);
		

	}

	/// <summary>
	/// 填充生成好的灯具组数据
	/// </summary>
	/// <param name="lightList"></param>
	void FullLightList( List<Lighting> lightList)
	{
		// The single placeholder row shows dashes and white, is renamed empty, and gets a
		// CanvasGroup, added if missing, that blocks raycasts off so it cannot be clicked.
		if (lightList.Count == 0)
		{
			var preInst = instanGrid.GetChild(0);
			preInst.Find("SerialNumber").GetComponent<Text>().text = "-";
			preInst.Find("LightType").GetComponent<Text>().text = "-";
			preInst.Find("LightColor").GetComponent<Image>().color = Color.white;
			preInst.Find("Brightness").GetComponent<Text>().text = "-";
			preInst.Find("LightRange").GetComponent<Text>().text = "-";
			preInst.Find("LightAngle").GetComponent<Text>().text = "-";
			preInst.Find("LightOnBack").GetComponentInChildren<ToggleButton>().isActive = false;
			preInst.name = string.Empty;
			CanvasGroup canWhit= preInst.GetComponent<CanvasGroup>();
			if (canWhit == null)
			{
				canWhit = preInst.gameObject.AddComponent<CanvasGroup>();
			}
			canWhit.blocksRaycasts = false;
			preInst.GetComponent<ToggleButton>().IsOn(false);
		}
		else
		{
			// Rows are reused, so every old ClickAction delegate is removed first; otherwise
			// reselecting rooms would stack SelectLighting handlers.
			ToggleButton[] togArray = new ToggleButton[lightList.Count];
			for(int i=0;i< lightList.Count; i++)
			{
				togArray[i] = instanGrid.GetChild(i).GetComponent<ToggleButton>();
				if (instanGrid.GetChild(i).GetComponent<ToggleButton>().ClickAction!=null)
				{
					Delegate[] deg = instanGrid.GetChild(i).GetComponent<ToggleButton>().ClickAction.GetInvocationList();
					for (int a = 0; a < deg.Length; a++)
					{
						instanGrid.GetChild(i).GetComponent<ToggleButton>().ClickAction -= (Action<GameObject>)deg[a];
					}
				}
			}
			MyToggleGroup lightToggleGroup = new MyToggleGroup(togArray);
			lightToggleGroup.ResetButton();
			for (int i = 0; i < lightList.Count; i++)
			{
				var preInst = instanGrid.GetChild(i);
				preInst.name = lightList[i].Id;
				// Only row 0 can have been disabled as the placeholder, so only its raycast
				// blocking is restored.
				if (i == 0)
				{
					CanvasGroup canWhit = preInst.GetComponent<CanvasGroup>();
					if (canWhit != null)
					{
						if (!canWhit.blocksRaycasts)
							canWhit.blocksRaycasts = true;
					}
				}
				//增加点击事件
				preInst.GetComponent<ToggleButton>().ClickAction += new Action<GameObject>((obj)=> {
					EventDispatcher.TriggerEvent(MyEventType.SelectLighting, preInst.name);
				});
				// 灯具编号
				preInst.Find("SerialNumber").GetComponent<Text>().text = (i + 1).ToString();
				// 灯具类型
				Debug.Log(HousePlanHelper.GetDecorateItem(lightList[i].Id).GoodsId);
				//配饰柜灯具id判断
				if(HousePlanHelper.GetDecorateItem(lightList[i].Id).GoodsId== "-1001")
				{
					preInst.Find("LightType").GetComponent<Text>().text = lightList[i].Type == 0 ? "点光源(虚拟)" : "聚光源(虚拟)";
				}
				else
				{
					preInst.Find("LightType").GetComponent<Text>().text = lightList[i].Type == 0 ? "点光源(灯饰)" : "聚光源(灯饰)";
				}
				// 灯光颜色
				preInst.Find("LightColor").GetComponent<Image>().color =lightList[i].Color;
				// 灯光亮度
				preInst.Find("Brightness").GetComponent<Text>().text = lightList[i].Intensity.ToString();
				// 灯光范围
				preInst.Find("LightRange").GetComponent<Text>().text = lightList[i].Range.ToString();
				// 灯光角度
				preInst.Find("LightAngle").GetComponent<Text>().text = lightList[i].Angle.ToString();
				// 是否开灯
				ToggleButton switchLight = preInst.Find("LightOnBack").GetComponentInChildren<ToggleButton>();
				// The switch state is set from Power before its handler is replaced.
				switchLight.IsOn(lightList[i].Power);
				if (switchLight.ClickAction != null)
				{
					Delegate[] dege = switchLight.ClickAction.GetInvocationList();
					for (int b = 0; b < dege.Length; b++)
					{
						switchLight.ClickAction -= (Action<GameObject>)dege[b];
					}
				}
				// Plain assignment replaces whatever handler remains; the event carries the row's
				// Id and the switch's isActive as read at click time.
				switchLight.ClickAction = new Action<GameObject>((obj) => {
					EventDispatcher.TriggerEvent(MyEventType.SwitchLighting, preInst.name, switchLight.isActive);
				});
			}
		}
	}


	/// <summary>
	/// Scroll limit on the other side: each room beyond four shifts it by 150, so 7 rooms with
	/// GridStartPos 0 give -450.
	/// </summary>
	float GetGridleftPos()
	{
		
		return roomList.childCount > 4 ? GridStartPos - (roomList.childCount - 4) * 150 : GridStartPos;
	}

	/// <summary>
	/// A step moves 600, clamped to the limit, then goes 30 past it; an unclamped step is adjusted
	/// by the remainder of the distance modulo 530.2 going left or 150 going right. Example with 7
	/// rooms: right from 0 gives -600, clamped to -450, ending at -480; left from -480 gives 120,
	/// clamped to 0, ending at 30.
	/// </summary>
	void OnScrollBtnClick(ScrollBtn scrollBtn)
	{
		if (!isScrolling)
		{
			isScrolling = true;
			var toPos = 0f;
			var rt = roomList.gameObject.GetComponent<RectTransform>();
			var gridLeftPos = GetGridleftPos();
			if (scrollBtn == ScrollBtn.TurnLeftBtn)
			{
				toPos = rt.anchoredPosition.x + 600 > GridStartPos ? GridStartPos : rt.anchoredPosition.x + 600;
				if (toPos == GridStartPos)
					toPos = toPos + 30;
				else
				{
					float yu = Mathf.Abs((gridLeftPos - rt.anchoredPosition.x) % (530.2f));
					toPos = toPos - yu;
				}
			}
			else
			{
				toPos = rt.anchoredPosition.x - 600 < gridLeftPos ? gridLeftPos : rt.anchoredPosition.x - 600;
				if (toPos == gridLeftPos)
					toPos = toPos - 30;
				else
				{
					float yu = Mathf.Abs((GridStartPos - rt.anchoredPosition.x) % (150f));
					toPos = toPos + yu;
				}
			}

			// 0.28-second tween; scrolling unlocks only when it completes.
			rt.DOAnchorPosX(toPos, 0.28f).OnComplete(() => isScrolling = false).Play();
		}
	}

	/// <summary>
	/// grid is the ScrollRect's normalized position: x at or below 0 disables left, at or above 1
	/// disables right, and anything between enables both.
	/// </summary>
	public void SetButton(Vector2 grid)
	{
		var  x= grid.x;
		if (x <= 0)
		{
			leftButton.transform.GetComponent<Button>().interactable = false;
			rightButton.transform.GetComponent<Button>().interactable = true;
		}
		else if (x >= 1)
		{
			rightButton.transform.GetComponent<Button>().interactable = false;
			leftButton.transform.GetComponent<Button>().interactable = true;
		}
		else
		{
			rightButton.transform.GetComponent<Button>().interactable = true;
			leftButton.transform.GetComponent<Button>().interactable = true;
		}
	}
	/// <summary>
	/// 开关所有灯具
	/// </summary>
	/// <param name="go"></param>
	void SetAllLight(GameObject go)
	{
		// Each row whose switch differs from the master state is triggered through ClickEvent
		// instead of having its state set directly.
		bool isOn = go.GetComponent<ToggleButton>().isActive;
		foreach(Transform trans in instanGrid)
		{
			var trans1= trans.Find("LightOnBack/LightOn");
			var tog = trans1.GetComponent<ToggleButton>();
			if (tog.isActive!= isOn)
			{
				tog.ClickEvent(null);
			}
		}
	}

	protected override void WhenDestroy()
	{
		base.WhenDestroy();
		leftButton.RemoveClickListener(go => OnScrollBtnClick(ScrollBtn.TurnLeftBtn));
		rightButton.RemoveClickListener(go => OnScrollBtnClick(ScrollBtn.TurnRightBtn));
	}
}
