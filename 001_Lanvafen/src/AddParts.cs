/*
 * Lets the user pick a goods item from a scroll list and place it on the shared model. On start it
 * picks three sort ids by mould type, requests goods items, and clones a hidden template for each
 * item with its thumbnail and a click handler. Clicking an item stores it and shows its image in a
 * marker that Update keeps under the cursor. The next left click hides the marker. If a camera ray
 * then hits the Goods layer, it fetches the item's model config, writes the item into every
 * style's part list and swaps the part on the model.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AddParts : MonoBehaviour
{
    Transform content;
    GameObject item;
    GoodsItems goodsItems;
    GameObject clickImage;
    RectTransform rawRect;
    GoodsItem goodsItem;

    public MaterialDto materialDto;

    void Awake()
    {
        content = transform.Find("GoodScrollView/Viewport/Content");
        item = transform.Find("GoodScrollView/Item").gameObject;
        clickImage = transform.Find("ClickImage").gameObject;
        clickImage.SetActive(false);
        rawRect = clickImage.GetComponent<RectTransform>();
        // Shared with UploadModelManager, so AddPart edits the same material data the manager
        // holds.
        materialDto = Singleton<UploadModelManager>.Instance.materialDto;
    }


    void Start()
    {
        GetGood();
    }

    void GetGood()
    {
        int windowId = 0;
        int doorId = 0;
        int culpriteId = 0;

        Debug.Log(Singleton<UploadModelManager>.Instance.mouldType);

        // A mould type of "CK" reads the ids under alias "CBS"; any other value uses "MBS".
        if (Singleton<UploadModelManager>.Instance.mouldType.Equals("CK"))
        {
            ConfigHelper.GetSortIdByAlias("CBS", out windowId, out doorId, out culpriteId);
        }
        else
        {
            ConfigHelper.GetSortIdByAlias("MBS", out windowId, out doorId, out culpriteId);
        }


        APIHelper.GetGoodsItems(windowId, doorId, culpriteId, 1, 12, string.Empty, -1, -1, -1, 0, -1, (GoodsItems result, HTTPStatus status) =>
        {
            APIHelper.DoWaiting();
            if (status == HTTPStatus.OK)
            {
                int count = result.Items.Count;
                Debug.Log(count + "窗把手得数量");
                for (int i = 0; i < count; i++)
                {
                    goodsItems = result;
                    GameObject obj = GameObject.Instantiate(item);
                    // The clone's name is its index in result.Items, which GoodItemClick parses
                    // back to find the item.
                    obj.name = i.ToString();
                    obj.transform.SetParent(content);
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = Vector3.one;
                    var image = obj.GetComponent<RawImage>();
                    var loader = new MJTextureLoader();
                    // The image first gets whatever the loader's indexer returns, and the callback
                    // replaces it with t when it runs.
                    image.texture = loader[ConfigHelper.WebConfig.PicturePath + result.Items[i].Thumb, (Texture2D t) =>
                    {
                        image.texture = t;
                    }];
                    UIClickListener.Get(obj).ClickHandler += GoodItemClick;
                }
            }
        });


    }

    void GoodItemClick(GameObject obj)
    {
        var objIndex = int.Parse(obj.name);
        // Requires the goods response to have arrived, since goodsItems is only set inside its
        // callback.
        goodsItem = goodsItems.Items[objIndex];
        clickImage.GetComponent<RawImage>().texture = obj.GetComponent<RawImage>().texture;
        clickImage.gameObject.SetActive(true);
    }

    GameObject GetPoint()
    {
        GameObject moulde = Singleton<UploadModelManager>.Instance.model;
        Transform[] trms = moulde.GetComponentsInChildren<Transform>();
        foreach (Transform child in trms)
        {
            if (child.name.Contains("point"))
            {
                return child.gameObject;
            }
        }
        return null;
    }

    void AddPart()
    {

        // Every style ends up with a new one-element part list holding the selected item,
        // replacing the parts it had.
        foreach (MaterialList list in materialDto.Styles.Values)
        {
            List<PartInfo> partInfos = new List<PartInfo>();
            PartInfo part = new PartInfo
            {
                Id = goodsItem.Id,
                StyleId = goodsItem.StyleId
            };
            partInfos.Add(part);
            list.Parts = partInfos;
        }


    }

    void Update()
    {
        if (clickImage.activeInHierarchy)
        {
            Vector2 addpoi = Input.mousePosition;
            // Maps the cursor onto a 2048×1536 space centred on zero and raises the marker by half
            // its height. For example, a cursor at mid-screen horizontally and at the bottom edge
            // gives x = 0 and y = -768 + height/2.
            rawRect.anchoredPosition = new Vector2(addpoi.x / Screen.width * 2048 - 1024, addpoi.y / Screen.height * 1536 - 768 + rawRect.sizeDelta.y / 2); ;
        }
        if (Input.GetMouseButtonDown(0) && clickImage.activeInHierarchy)
        {
            clickImage.SetActive(false);
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            Physics.Raycast(ray, out hit);
            if (hit.collider != null)
            {
                Ray ray1 = Camera.main.ScreenPointToRay(Input.mousePosition);
                // The mask 1 << layer limits the hit to the Goods layer and to 100 units from the
                // camera.
                if (Physics.Raycast(ray1, out hit, 100, 1 << LayerMask.NameToLayer("Goods")))
                {

                    APIHelper.GetGoodsModelConfig(goodsItem.ModelConfig, (ModelConfig result, HTTPStatus status) =>
                    {
                        if (status.Equals(HTTPStatus.OK))
                        {
                            AddPart();
                            // Only the first style of the fetched config is applied, tagged with
                            // the personal goods detail id as text.
                            ModelPartsTool.ReplacePart(Singleton<UploadModelManager>.Instance.model.transform, goodsItem.Bundle, result.Styles[0], Singleton<UploadModelManager>.Instance.personalGoodsDetail.Id.ToString());
                        }
                    });
                }

            }
        }
    }

}
