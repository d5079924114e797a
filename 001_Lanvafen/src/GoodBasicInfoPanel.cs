/*
 * Editing panel for the basic details of a goods item being uploaded: name, dimensions, brand,
 * tags, classification and visibility. Start binds the panel to UploadModelManager's
 * personalGoodsDetail as addGoodsDto, fills the fields, and requests brands and tags
 * asynchronously. User clicks then write choices straight back into that shared object, and
 * OnDisable commits the name and selected tags. The brand list is a fixed pool of child entries
 * that ShowBrand filters, and Update hands close actions for the popups to a UI hit test on each
 * click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Lanvafen.MelvoVio.Models;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using DG.Tweening;

public class GoodBasicInfoPanel : UnityEngine.MonoBehaviour
{
	#region Private Field
	GameObject classifyBar;
	GameObject tagBar;
	Transform styleBar;
	Transform toneBar;
	Transform authorityBar;
	
	InputField nameInputField;
	InputField lengthInputField;
	InputField widthInputField;
	InputField heightInputField;
	InputField brandInputField;
	
	OptionBar classifyOptionBar;
	GameObject jurisdictionBtn;
	
	OptionBar tagOptionBar;
	GameObject classifyPopup;
	GameObject classifyBtn;
	
	Text jurisdictionTx;
	GameObject tagPopup;
	
	GameObject brandPanel;

	/// <summary>
	/// Authority toggles keyed by child object name; CreateAuthority and AuthorityClick look up
	/// "Public", "VisibleToYourself" and "PublicAndFree" here.
	/// </summary>
	Dictionary<string, ToggleButton> tgList = new Dictionary<string, ToggleButton>();

	/// <summary>
	/// Name of the currently selected visibility toggle; the default is the confidential option.
	/// </summary>
	string oldSet = "VisibleToYourself";
	List<TagItem> tagList = new List<TagItem>();

	/// <summary>
	/// Indexed in step with tagList by UpdataTag and DeleteClick, so it needs at least as many
	/// entries as tagList can hold (five).
	/// </summary>
	List<GameObject> tagObjList = new List<GameObject>();

    List<Brand> brandInfos = new List<Brand>();

    public PersonalGoodsDetail addGoodsDto;

	TagDropBox tagDropBox;
	#endregion

	private void Update()
	{
		// On each left click, close actions for the classification popup, the authority bar and
		// the brand list go to UIUtility.IsHitUI; the brand case checks the typed text first.
		if (UnityEngine.Input.GetMouseButtonDown(0))
		{
			UIUtility.IsHitUI(classifyPopup.transform, null, () => { classifyPopup.SetActive(false); });
			UIUtility.IsHitUI(authorityBar, null, () => { authorityBar.gameObject.SetActive(false); });
			UIUtility.IsHitUI(brandPanel.transform, null, () =>
			{
				InputJudge();
			});
		}

	}

    /// <summary>
    /// Keeps the typed brand only if it exactly equals a known brand name. For example, typing
    /// "Acm" when only "Acme" exists clears the field, sets BrandId to 0 and blanks the manager's
    /// BrandName.
    /// </summary>
    private void InputJudge()
    {
		if (brandInfos.Find(x => x.Name.Equals(brandInputField.text)) is Brand brand)
		{
			brandInputField.text = brand.Name;
			addGoodsDto.BrandId = brand.Id;
			Singleton<UploadModelManager>.Instance.BrandName = brand.Name;
		}
		else
		{
			brandInputField.text = string.Empty;
            addGoodsDto.BrandId = 0;
            Singleton<UploadModelManager>.Instance.BrandName = string.Empty;
        }
		brandPanel.SetActive(false);
	}

	/// <summary>
	/// The name is always copied back. Tags are only written when the dropdown has a selection, so
	/// an empty selection leaves the previous Tags in place.
	/// </summary>
	private void OnDisable()
	{
		addGoodsDto.Name = nameInputField.text;
		List<DropBoxItemInfo> list = tagDropBox.GetSelectedID();
		if (list.Count<1)
			return;
		// Ids and names are joined with "_": selected ids 3 and 7 give Tags "3_7".
		string tags = list[0].id.ToString();
		string tagNames = list[0].name;
		for (int i = 1; i < list.Count; i++)
		{
			UnityEngine.Debug.Log(list[i].name);
			tags += "_" + list[i].id;
			tagNames += "_" + list[i].name;
		}
		addGoodsDto.Tags = tags;
		Singleton<UploadModelManager>.Instance.tags = tagNames;
	}

	/// <summary>
	/// Child lookups by fixed names must come first. addGoodsDto must be assigned before
	/// InitBrandList, ShowInfo and CreateAuthority, because they all read it.
	/// </summary>
	private void Start()
	{
		classifyBar = transform.Find("ClassifyBar").gameObject;
		classifyBtn = transform.Find("ClassifyBtn").gameObject;
		
		jurisdictionBtn = transform.Find("JurisdictionBtn").gameObject;
		authorityBar = transform.Find("AuthorityBar");
		jurisdictionTx = jurisdictionBtn.transform.Find("Text").GetComponent<Text>();

		nameInputField = transform.Find("NameInputField").GetComponent<InputField>();
		lengthInputField = transform.Find("LengthInputField").GetComponent<InputField>();
		widthInputField = transform.Find("WidthInputField").GetComponent<InputField>();
		heightInputField = transform.Find("HeighInputField").GetComponent<InputField>();
		brandInputField = transform.Find("BrandInputField").GetComponentInChildren<InputField>();
		brandPanel = transform.Find("BrandPanel/BrandList").gameObject;

		tagDropBox = transform.Find("TagDropBox").GetComponent<TagDropBox>();
		classifyOptionBar = classifyBar.GetComponent<OptionBar>();

		classifyPopup = transform.Find("ClassifyPopup").gameObject;
		tagPopup = transform.Find("TagPopup").gameObject;
		tagPopup.GetComponent<AddTagPanel>().onConfirmAction += this.TagPanelConfirmCallback;
		UIClickListener.Get(classifyBtn).ClickHandler = ClassifyClick;
		UIClickListener.Get(jurisdictionBtn).ClickHandler = JurisdictionBtnClick;
		UIClickListener.Get(brandInputField.gameObject).ClickHandler = BrandBtnClick;
		brandInputField.onValueChanged.AddListener(OnBrandInputChanged);

		addGoodsDto = Singleton<UploadModelManager>.Instance.personalGoodsDetail;
        InitBrandList();
		
		ShowInfo();
		CreateAuthority();
		AddListener();
        if (!string.IsNullOrEmpty(addGoodsDto.Tags))
            ShowTag();
    }

    private void ShowTag()
    {
        // Splits Tags on "_" and looks each id up in the fetched list, so "3_7" selects ids 3 and
        // 7. A part that is not a number makes int.Parse throw, and an id absent from the list
        // fails when reading Name.
        APIHelper.GetTags(0, (list, status) =>
        {
            if(status == HTTPStatus.OK)
            {
                List<DropBoxItemInfo> selectList = new List<DropBoxItemInfo>();
                string[] tagsId = addGoodsDto.Tags.Split('_');
                for (int i = 0; i < tagsId.Length; i++)
                {
                    DropBoxItemInfo info = new DropBoxItemInfo();
                    info.id = int.Parse(tagsId[i]);
                    info.name = list.Find(x => x.Id.Equals(info.id)).Name;
                    selectList.Add(info);
                }
                tagDropBox.FillSelectedList(selectList);
            }
        });
    }

    private void InitBrandList()
    {
        // Brands are requested for the manager's SecondId; if the current BrandId is among them,
        // its name fills the input.
        int firstID = Singleton<UploadModelManager>.Instance.SecondId;
        APIHelper.GetBrands(firstID, (r, s) =>
        {
            if (s == HTTPStatus.OK)
            {
                brandInfos = r;
                var b = brandInfos.Find(x => x.Id.Equals(addGoodsDto.BrandId));
                if (b != null)
                {
                    brandInputField.text = b.Name;
                }
            }
        });
    }

    /// <summary>
    /// Toggles the brand list and refreshes its entries from the current text.
    /// </summary>
    private void BrandBtnClick(GameObject obj)
	{
        var active = brandPanel.activeInHierarchy;
        brandPanel.SetActive(!active);
        ShowBrand(brandInputField.text);
        UnityEngine.Debug.Log(222);
    }

	/// <summary>
	/// 权限更改点击
	/// </summary>
	/// <param name="obj"></param>
	private void JurisdictionBtnClick(GameObject obj)
	{
        authorityBar.gameObject.SetActive(true);
	}

	/// <summary>
	/// The delete button's parent carries the tag id as its name, as set by UpdataTag. For tags A,
	/// B, C, deleting B leaves A, C; slot 2 is hidden and slots 0 and 1 are relabelled A and C.
	/// </summary>
	private void DeleteClick(GameObject obj)
	{
		GameObject go = obj.transform.parent.gameObject;
		int mId = int.Parse(go.name);
		for (int i = 0; i < tagList.Count; i++)
		{
			if (tagList[i].Id.Equals(mId))
			{
				tagList.Remove(tagList[i]);
				break;
			}
		}
		tagObjList[tagList.Count].SetActive(false);
		UpdataTag();
	}

    /// <summary>
    /// 添加监听
    /// </summary>
    private void AddListener()
    {
		// The AddTag event delivers a tag name and id.
		EventDispatcher.AddListener<string, int>(ModelEventType.AddTag, AddTag);

		for (var i = 0; i < brandPanel.transform.childCount; i++)
        {
			UIClickListener.Get(brandPanel.transform.GetChild(i).gameObject).ClickHandler = BrandClick;
        }

		brandPanel.SetActive(false);
	}

	/// <summary>
	/// ShowBrand stores the brand id as each entry's object name, so it is parsed back here.
	/// </summary>
	private void BrandClick(GameObject obj)
    {
		int brandId = int.Parse(obj.name);
		brandInputField.text = obj.GetComponent<Text>().text;
        Singleton<UploadModelManager>.Instance.BrandName = brandInputField.text;
        addGoodsDto.BrandId = brandId;
		brandPanel.SetActive(false);
	}

    /// <summary>
    /// Fills up to ten pooled entries with brands whose name contains the text, and an empty text
    /// matches all. The panel is 50 units per visible entry and is shifted down by half its height.
    /// Three matches give height 150 and y -75; fourteen show ten, with height 500 and y -250. The
    /// pool needs at least ten children.
    /// </summary>
    private void ShowBrand(string value)
    {
		var finds = brandInfos.FindAll(x => x.Name.Contains(value));
		var num = finds.Count;
		for (var i = 0; i < 10; i++)
		{
			var obj = brandPanel.transform.GetChild(i).gameObject;
			if (i < num)
			{
				obj.SetActive(true);
			}
			else
			{
				obj.SetActive(false);
				continue;
			}
			obj.GetComponent<Text>().text = finds[i].Name;
			obj.name = finds[i].Id.ToString();
		}
		var rect = brandPanel.GetComponent<UnityEngine.RectTransform>();
		if (num > 10)
		{
			num = 10;
		}
		rect.sizeDelta = new UnityEngine.Vector2(rect.sizeDelta.x, num * 50);
		rect.anchoredPosition = new UnityEngine.Vector2(rect.anchoredPosition.x, -num * 25);
	}

	/// <summary>
	/// 更新标签
	/// </summary>
	private void UpdataTag()
	{
		// Writes tag names joined by "_" into Tags, while OnDisable writes ids there.
		string tag = string.Empty;
		for (int i = 0; i < tagList.Count; i++)
		{
			tagObjList[i].SetActive(true);
			tagObjList[i].name = tagList[i].Id.ToString();
			tagObjList[i].transform.GetChild(0).GetComponent<Text>().text = tagList[i].Name;
            if (i == 0)
            {
				tag = tagList[i].Name;
            }
            else
            {
                tag += "_" + tagList[i].Name;
			}
        }
        addGoodsDto.Tags = tag;
    }

    /// <summary>
    /// 添加标签
    /// </summary>
    /// <param name="name"></param>
    private void AddTag(string name, int ID)
	{
		// Adds at most five tags and ignores an id already present. The loop appends only after
		// the last entry has been checked without a match.
		if (tagList.Count >= 5)
		{
            HTTPEvents.ErrorHandle(-1, InfoStr.Most_Five_Tip);
			return;
		}
		TagItem info = new TagItem();
		info.Name = name;
		info.Id = ID;
		if (tagList.Count.Equals(0))
		{
			tagList.Add(info);
		}
		else
		{
			for (int i = 0; i < tagList.Count; i++)
			{
				if (tagList[i].Id.Equals(ID))
				{
					return;
				}
				else
				{
					if (i.Equals(tagList.Count - 1))
					{
						tagList.Add(info);
						break;
					}
				}
			}
		}
		UpdataTag();
	}
	private void AddTagClick(GameObject obj)
	{
		tagPopup.SetActive(true);
	}

	private void ClassifyClick(GameObject obj)
	{
        var active = classifyPopup.activeInHierarchy;
        classifyPopup.SetActive(!active);
	}

	private void CreateAuthority()
	{
		foreach (Transform child in authorityBar)
		{
			UIClickListener.Get(child.gameObject).ClickHandler += AuthorityClick;
			tgList.Add(child.name, child.GetComponent<ToggleButton>());
		}

        // AccessLevel 3 with AllowCopying 0 selects Public. Level 0 or 1 selects confidential and
        // is normalised to 1. Any other level selects PublicAndFree.
        if (addGoodsDto.AccessLevel.Equals(3))
        {
            if (addGoodsDto.AllowCopying.Equals(0))
            {
				tgList["Public"].IsOn(true);
				oldSet = "Public";
				jurisdictionTx.text = "公开（只允许使用）";
				return;
			}
        }
        if (addGoodsDto.AccessLevel.Equals(1) || addGoodsDto.AccessLevel.Equals(0))
        {
			tgList["VisibleToYourself"].IsOn(true);
			addGoodsDto.AccessLevel = 1;
			jurisdictionTx.text = "保密";
		}
        else
        {
			tgList["PublicAndFree"].IsOn(true);
			oldSet = "PublicAndFree";
			jurisdictionTx.text = "公开（允许使用者复制到自己的模型库）";
        }

	}

	/// <summary>
	/// Clicking the option already selected just re-checks it and closes the bar. Otherwise the
	/// level comes from the toggle's index, the old toggle is cleared, and copying is allowed only
	/// for PublicAndFree.
	/// </summary>
	private void AuthorityClick(GameObject obj)
	{
		if (oldSet.Equals(obj.name))
		{
			tgList[oldSet].IsOn(true);
			authorityBar.gameObject.SetActive(false);
			return;
		}
		addGoodsDto.AccessLevel = obj.GetComponent<ToggleButton>().index;
		tgList[oldSet].IsOn(false);
		authorityBar.gameObject.SetActive(false);
		jurisdictionTx.text = obj.transform.Find("Content").GetComponent<Text>().text;
		oldSet = obj.name;
		if (obj.name.Equals("PublicAndFree"))
		{
			addGoodsDto.AllowCopying = 1;
		}
        else
        {
			addGoodsDto.AllowCopying = 0;
		}
	}

	private void OnAddTagClick(GameObject go)
	{
		tagPopup.SetActive(true);
	}

	/// <summary>
	/// Moves the pool root and flag to the end, removes every existing tag toggle, then adds one
	/// option per confirmed tag.
	/// </summary>
	private void TagPanelConfirmCallback(List<string> tags)
	{
		tagOptionBar.poolRoot.SetAsLastSibling();
		tagOptionBar.flag.SetAsLastSibling();

		ToggleButton[] toggles = tagBar.GetComponentsInChildren<ToggleButton>();
		if (toggles.Length >= 1)
		{
			for (int i = 0; i < toggles.Length; i++)
			{
				tagOptionBar.DeleteOption(toggles[i].GetComponent<RectTransform>(), false);
			}
		}
		AddTag(tags);
	}

	private void ShowInfo()
	{
		// Sizes are cast to int and so truncated, for example 12.9 shows as "12"; x is length, z
		// is width and y is height.
		var bounds = Singleton<UploadModelManager>.Instance.modelSize;
		lengthInputField.text = ((int)bounds.x).ToString();
		widthInputField.text = ((int)bounds.z).ToString();
		heightInputField.text = ((int)bounds.y).ToString();
        classifyBtn.transform.GetChild(0).GetComponent<Text>().text = Singleton<UploadModelManager>.Instance.selectedTx;
        // Falls back to the model's own name while the detail has no name.
        if (string.IsNullOrEmpty(Singleton<UploadModelManager>.Instance.personalGoodsDetail.Name))
		{
			nameInputField.text = Singleton<UploadModelManager>.Instance.model.name;
		}
		else
		{
			nameInputField.text = Singleton<UploadModelManager>.Instance.personalGoodsDetail.Name;
		}
	}

	private void OnBrandResultClick(GameObject go)
	{
        string brandName = go.GetComponent<Text>().text;
        if (brandName != "无")
        {
            brandInputField.text = go.GetComponent<Text>().text;
        }
	}

	/// <summary>
	/// Clearing the text also resets BrandId to 0.
	/// </summary>
	private void OnBrandInputChanged(string key)
	{
		ShowBrand(key);
		if (string.IsNullOrEmpty(key))
        {
            addGoodsDto.BrandId = 0;
            
        }
    }

	private void OnClassifyPopupConfirm(int classifyId)
	{
		classifyOptionBar.poolRoot.SetAsLastSibling();
		classifyOptionBar.flag.SetAsLastSibling();

		//最多有两个回退按钮  第一个是分类和分类前的 
		if (classifyOptionBar.transform.childCount >= 3)
		{
			classifyOptionBar.DeleteOption(classifyOptionBar.transform.GetChild(0).GetComponent<RectTransform>(), true);
		}

        FirstLevel fisrtLevel = null;
        SecondLevel secondLevel = null;
        ThirdLevel thirdLevel = null;
		// Searches the three-level category tree for the third level with this id and stops at the
		// first match. The label then reads "First-Second-Third".
		for (int i = 0; i < ConfigHelper.Category.Categorys.Count; i++)
		{
			fisrtLevel = ConfigHelper.Category.Categorys[i];
			for (int j = 0; j < fisrtLevel.SecondLevels.Count; j++)
			{
				secondLevel = fisrtLevel.SecondLevels[j];
				for (int k = 0; k < secondLevel.ThirdLevels.Count; k++)
				{
					if (secondLevel.ThirdLevels[k].Id == classifyId)
						thirdLevel = secondLevel.ThirdLevels[k];
					if(thirdLevel != null)
					{
						break;
					}
				}
				if (thirdLevel != null)
				{
					break;
				}
			}
			if (thirdLevel != null)
			{
				break;
			}
		}

		string classifyName = string.Format("{0}-{1}-{2}", fisrtLevel.Name, secondLevel.Name, thirdLevel.Name);

		AddClassify(classifyName);
	}

	private void AddClassify(string content)
	{
		var go = classifyOptionBar.GetNewOption();
		go.GetComponent<ToggleButton>().IsOn(true);
		go.SetParent(classifyBar.transform, false);
		// Width is 50 plus 28 per character, so a five-character label is 190 wide and 71 high.
		int length = content.Length;
		go.transform.Find("Content").GetComponent<RectTransform>().sizeDelta = new UnityEngine.Vector2(50 + 28 * length, 71);
		go.sizeDelta = new UnityEngine.Vector2(50 + 28 * length, 71);
		go.transform.Find("Content").GetComponent<Text>().text = content;
		classifyOptionBar.AddOptionToBar(go);
	}

	private void AddTag(List<string> tags)
	{
		//添加新增标签
		for (int i = 0; i < tags.Count; i++)
		{
			var go = tagOptionBar.GetNewOption();
			go.GetComponent<ToggleButton>().IsOn(true);
			go.SetParent(tagBar.transform, false);
			int length = tags[i].Length;
			go.transform.Find("Content").GetComponent<RectTransform>().sizeDelta = new UnityEngine.Vector2(50 + 28 * length, 71);
			go.sizeDelta = new UnityEngine.Vector2(50 + 28 * length, 71);
			go.transform.Find("Content").GetComponent<Text>().text = tags[i];
			tagOptionBar.AddOptionToBar(go);
		}
	}

	private void OnSelectClassify(GameObject go)
	{
		classifyPopup.SetActive(true); classifyPopup.GetComponent<CanvasGroup>().DOFade(1, 0.5f).Play();
	}

	private void StyleBarClick(GameObject obj)
	{
	}

	private void ToneBarClick(GameObject obj)
	{
	}

	private void ToggleGroup(Transform group)
	{
	}


	private bool IsEmptyList<T>(List<T> list)
	{
		return list == null || list.Count == 0;
	}
}
