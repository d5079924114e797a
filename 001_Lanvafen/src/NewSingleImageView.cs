/*
 * Shows one plan as an image tile in the design grid and, on click, opens a detail panel after the
 * tile's row of four. The open tile, the detail view and the panel's start index live in static
 * fields, so all tiles share one panel. Clicking the open tile closes it, clicking another tile in
 * the same row refills it, and clicking a tile in another row rebuilds it. WhenAwake finds the
 * grid, the detail template and the placeholder template by scene path.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.EventSystems;
using Lanvafen.MelvoVio.Models;

public class NewSingleImageView : ViewPresenter
{
	
	public ImageView backGroud;

	public RawImageView showImage;

	public TextView text;
	public ImageView image;
	public Transform imageList;
	/// <summary>
	/// Name (the plan Id) of the tile whose panel is open, or null when no panel is open.
	/// </summary>
	private static string imageId;
	public Transform initDesign;
	public GameObject initEmpth;
    public int siblingIndex;
    /// <summary>
    /// Detail view placed inside the first placeholder of the open panel.
    /// </summary>
    private static Transform init;

    private HousePlanInfo info;
	public static Texture noPic;

    /// <summary>
    /// Child index where the open panel's placeholders start; it is -1 until a panel has been
    /// opened.
    /// </summary>
    private static int index = -1;

    protected override void WhenAwake()
    {
        backGroud.AddClickListener(rawImageClick);
        // The tile must wake while the NewMyDesignView clone exists at this path, with ImageList,
        // InitDesignDesign and InitEmpty as children.
        GameObject imageItem = GameObject.Find("UIRoot/UIForward/NewMyDesignView(Clone)");
        imageList = imageItem.transform.Find("ImageList");
        initDesign = imageItem.transform.Find("InitDesignDesign");

        initEmpth = imageItem.transform.Find("InitEmpty").gameObject;

        base.WhenAwake();
    }


    public void UpdateThumb()
	{
		if (!string.IsNullOrEmpty(info.Thumb))
		{
			Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, showImage.rawImage, false, delegate
			{
				UIUtility.ImageResize(showImage.rawImage);
			}, PlaceHolderType.X1x1);
		}
	}

	public void FillData(HousePlanInfo info)
	{
		if (noPic == null)
		{
			noPic = showImage.RawImageTexture;
		}
		// Filling any tile forgets which tile was open.
		if (imageId != null)
		{
			imageId = null;
		}

		this.info = info;
		transform.name = info.Id;

		if (!string.IsNullOrEmpty(info.Thumb))
		{
			Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, showImage.rawImage, false, null, PlaceHolderType.X1x1);
		}
		else if (noPic != null)
        {
			showImage.rawImage.texture = noPic;
		}


		text.TextContent = info.Name;

        // The sibling index is read only on the first fill. A tile at position 0 reads it again on
        // every fill.
        if (siblingIndex == 0)
        {
            siblingIndex = base.transform.GetSiblingIndex();
        }

	}

    public void rawImageClick(GameObject go)
	{
        // number is the child index just after the clicked tile's row of four. siblingIndex 2
        // gives 4, and siblingIndex 5 gives (5/4 + 1) * 4 = 8.
        int number = (siblingIndex < 4 ? (1 * 4) : (siblingIndex / 4 + 1) * 4);

        if (imageId == null)
        {
            image.gameObject.SetActive(true);
            imageId = transform.name;

            StartCoroutine(ShowDesign(number));
        }
        else if (imageId.Equals(transform.name))
        {
            DestroyShow();
            image.gameObject.SetActive(false);
            imageId = null;
        }
        else if (!imageId.Equals(transform.name))
        {
            // The clicked tile is in the same row as the open panel, so the existing detail view
            // is refilled instead of being rebuilt.
            if (index == number)
            {
                if (init)
                {
                    init.GetComponent<NewSingleDesignView>().FillData(info);
                    init.GetComponent<NewSingleDesignView>().pic.RawImageTexture = showImage.RawImageTexture;
                    init.GetComponent<NewSingleDesignView>().bordeColor.gameObject.SetActive(true);
                }
            }
            else
            {
                DestroyShow();
                StartCoroutine(ShowDesign(number));
            }
            // The previously open tile's highlight is found under ImageGrid by its Id name and
            // hidden before the new tile is recorded.
            imageList.Find("ImageGrid/" + imageId + "/Image").gameObject.SetActive(false);
            imageId = transform.name;
            image.gameObject.SetActive(true);
        }
    }

   /// <summary>
   /// Inserts four placeholder clones starting at child index number. The first one holds a detail
   /// view filled with this tile's plan and picture.
   /// </summary>
   private IEnumerator ShowDesign(int number)
    {
        yield return new WaitForFixedUpdate();
        for (int i = 0; i < 4; i++)
        {
            var empty = Instantiate(initEmpth);
           
            empty.transform.SetParent(imageList.Find("ImageGrid").transform, false);

            empty.SetActive(true);
            if (i == 0)
            {
                init = Instantiate(initDesign);
                init.SetParent(empty.transform, false);
                init.transform.localPosition = Vector2.zero;
                init.gameObject.SetActive(true);
                Debug.Log("CCCCCCCCCCCCCCCCCC");

                init.GetComponent<NewSingleDesignView>().bordeColor.gameObject.SetActive(true);

                Debug.Log("XXXXXXXXXXXXXXXXX");
                init.GetComponent<NewSingleDesignView>().FillData(info);
                init.GetComponent<NewSingleDesignView>().pic.RawImageTexture = showImage.RawImageTexture;
            }
            empty.transform.SetSiblingIndex(number + i);
        }
        index = number;
    }

    public void DestroyShow()
    {
        Transform imageShow = imageList.Find("ImageGrid");
        foreach (Transform item in imageShow)
        {
            // Instantiate adds a "(Clone)" suffix to copies, and that name is how placeholders are
            // told apart from tiles.
            if (item.name.Equals("InitEmpty(Clone)"))
            {
                Destroy(item.gameObject);
            }
        }
    }

    private void OnDestroy()
    {
        backGroud.RemoveClickListener(rawImageClick);
    }
}
