/*
 * Polls an item's processing status by id and, once processing ends, offers to replace the current
 * plan's goods item with it. While the status is 0 or 1, each new status request is issued from
 * inside the previous callback. Status -1 moves on to fetching the personal goods item, and any
 * other status or a non-OK response ends polling without a prompt. Both prompt answers remove this
 * component, so one instance serves one poll.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class EditPollingState : MonoBehaviour
{
    /// <summary>
    /// Set just before the prompt opens; YesAction sends it along with the upload manager's plan
    /// and model ids.
    /// </summary>
    GoodsItem goodsItem;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void PollingState(int id) {
        APIHelper.GetModelProcessingStatus(id, (r,s) => {
            Debug.Log("商品ID" + id);
            if (s==HTTPStatus.OK)
            {
                Debug.Log("状态" + r.Status);
                if (r.Status.Equals(0)|| r.Status.Equals(1))
                {
                    PollingState(id);
                }
                else if (r.Status.Equals(-1))
                {
                    GetPersonalGoodsItem(id);
                }
            }
        });
    }
    private void GetPersonalGoodsItem(int id)
    {
        APIHelper.GetPersonalGoodsItem(id, Singleton<UploadModelManager>.Instance.StyleId, (r, s) =>
        {
            if (s == HTTPStatus.OK)
            {
                Debug.Log("OKKKKKKKKK");
                var controller = Singleton<UIManager>.Instance.GetController(UIType.NewPurePersonalView) as NewPurePersonalController;
                controller.CloseModelToggle();
                goodsItem = r;
                MessageBoxView.DisplayWithContent(
                     MessageInfoStr.Prompt,
                     MessageInfoStr.Edit_Plan_Replace,
                     MessageInfoStr.True,
                     MessageInfoStr.False,
                     string.Empty,
                     YesAction,
                     NoAction,
                     null
                 );
            }
        });
    }
    void NoAction()
    {
        // Removes only this component; the GameObject it sits on stays.
        Destroy(transform.GetComponent<EditPollingState>());
    }
    void YesAction()
    {
        EventDispatcher.TriggerEvent(
                 MyEventType.EditReplaceGoodItem,
                 Singleton<UploadModelManager>.Instance.PlanId,
                 Singleton<UploadModelManager>.Instance.ModelId,
                 goodsItem
             );
        Destroy(transform.GetComponent<EditPollingState>());
    }
}
