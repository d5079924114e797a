/*
 * Shows one design-work thumbnail card that, when dragged off or when its add button is clicked,
 * downloads that design's house plan and copies its decoration onto the current plan. FillItem
 * stores the DesignWork and loads its thumbnail and name, and it has to run before any drag or
 * click, because ImageEndDrag reads designWork. Awake wires the hover handlers and builds a
 * horizontal DragPanel that Update advances every frame. ImageEndDrag chains two requests, first
 * the plan info by design id and then the plan by that info's id. It then copies either the whole
 * plan or only the room whose name matches the selected room.
 */
using DG.Tweening;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlaneItemView : ViewPresenter
{
    private RawImage rawImage;
    private DesignWork designWork;
    private Text designName;
    private GameObject maskObj;
    private Button addBtn;
    public DragPanel dragItem;
    private RectTransform m_Transform;

  
    void Awake()
    {
        // The child paths "RawImage", "Text", "Mask" and "Mask/addBtn" must exist, or Find returns
        // null and the GetComponent call throws.
        rawImage = transform.Find("RawImage").GetComponent<RawImage>();
        designName = transform.Find("Text").GetComponent<Text>();

        maskObj = transform.Find("Mask").gameObject;

        // The add button sits under the mask, so it can only be reached while the mask is shown on
        // hover.
        addBtn = maskObj.transform.Find("addBtn").GetComponent<Button>();
        addBtn.onClick.AddListener(AddBtnClick);

        UIClickListener.Get(gameObject).MouseEnterHandler = MaskObjMouseEnter;
        UIClickListener.Get(gameObject).MouseExitHandler = MaskObjMouseExit;

        designName.gameObject.SetActive(false);
        m_Transform = transform as RectTransform;
        // Ending a drag of this card runs the same copy as clicking the add button.
        dragItem = new DragPanel(m_Transform, Direction.Honrizontal, false);
        dragItem.OnEndDrag = ImageEndDrag;
    }

    void AddBtnClick()
    {
        // The GameObject argument only fits the drag callback's signature; ImageEndDrag does not
        // read it.
        ImageEndDrag(this.gameObject);
    }

    void Update()
    {
        // The drag state only advances here, so dragging stops while this component is disabled
        // and Update does not run.
        if (dragItem != null)
        {
            dragItem.Update();
        }
    }
    void Start()
    {
    }

    void ImageEndDrag(GameObject obj)
    {
        Debug.Log("Go的Name" + designWork.Id);
        int planId;
        // The id goes through its string form, so for example Id 1024 gives planId 1024; text that
        // does not parse as an int skips the copy without any message.
        if (int.TryParse(designWork.Id.ToString(), out planId))
        {
            APIHelper.GetDesignWorkPlanInfo(planId, (HousePlanInfo info, HTTPStatus status) =>
            {
                // A non-OK status on either request drops the copy with no feedback.
                if (status == HTTPStatus.OK)
                {
                    APIHelper.GetDesignWorkPlan(info.Id, (HousePlan plan, HTTPStatus s) =>
                    {
                        if (s == HTTPStatus.OK)
                        {
                            // An empty selected-room id means no room is chosen, so the whole
                            // house is copied.
                            if (string.IsNullOrEmpty(DecorateMenuModel.curSelectRoomId))
                            {
                                //全屋复制
                                HousePlanHelper.CopyPlanDecorate(plan);
                            }
                            else
                            {
                                //单个房间复制
                                var planRoomName = HousePlanHelper.Plan.Rooms.Find(m => m.Id == DecorateMenuModel.curSelectRoomId).Name;//制定拷贝的房间，未命名不拷贝


                                // A room still carrying the default "unnamed" name is refused with
                                // an error, because rooms are matched across plans by name.
                                if (planRoomName == "未命名")
                                {
                                    HTTPEvents.ErrorHandle(-1, InfoStr.UnSetName_To_Decorate);
                                    return;
                                }

                                // This stays empty when the downloaded plan has no room with the
                                // same name, and the empty id is still passed on; for example a
                                // selected "Kitchen" takes the id of the source plan's "Kitchen".
                                string curRoomId = string.Empty;
                                //将房间名字相同的拿出去赋能
                                var findRoom = plan.Rooms.Find(r => r.Name == planRoomName);//名字相同的房间

                                if (findRoom != null)
                                {
                                    curRoomId = findRoom.Id;
                                }



                                // Arguments are the target room in the current plan, the matched
                                // room in the downloaded plan, and the downloaded plan.
                                HousePlanHelper.CopyRoomDecorate(DecorateMenuModel.curSelectRoomId, curRoomId, plan);
                            }
                        }

                    });
                }
            }
            );
        }

    }
    /// <summary>
    /// 隐藏遮罩
    /// </summary>
    /// <param name="obj"></param>
    void MaskObjMouseExit(GameObject obj)
    {
        designName.gameObject.SetActive(false);
        maskObj.SetActive(false);
    }
    /// <summary>
    /// Hovering shows the name and the mask, which holds the add button, together.
    /// </summary>
    void MaskObjMouseEnter(GameObject obj)
    {
        designName.gameObject.SetActive(true);
        maskObj.SetActive(true);
    }
    public void FillItem(DesignWork designWork)
    {
        this.designWork = designWork;
        // The image object is named after the design id.
        rawImage.transform.name = designWork.Id.ToString();

        // A 16x9 placeholder type is used while the thumbnail loads.
        Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Plan, designWork.Thumb, rawImage, false, null, PlaceHolderType.X16x9);
        designName.text = designWork.Name;
    }

}
