/*
 * Creates a brand from a typed name, a picked image file and a list of category pairs, then
 * submits them through APIHelper.CreateBrand. The classification grid keeps a plus row as its last
 * child. Clicking the plus row builds a selection panel of first-level categories with their
 * second-level tags. Picking a tag turns the plus row into a captioned pair row, records both IDs
 * under that row, and appends a new plus row. Removing a row drops its IDs and destroys it. After
 * each add or remove, the apply button, grid and scroll content are resized from the grid's row
 * count.
 */
using System.Collections;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using DG.Tweening;

public class CreateBrandView : PersonalNextView
{
    public GameObject uploadButton;
    public GameObject applyButton;
    public InputField nameInputField;

    public GameObject classifyGrid;
    public ScrollRect scrollView;
    public GameObject content;
    public RawImage brandImage;


    /// <summary>
    /// Label texts of the most recently clicked tag and its category, joined into the row caption
    /// "First-Second".
    /// </summary>
    private string selectedSecondLevelTag;
    private string selectedFirstLevelTag;
    /// <summary>
    /// IDs looked up for the most recently clicked tag.
    /// </summary>
    private int selectedFirstLevelID;
    private int selectedSecondLevelID;
    /// <summary>
    /// Map the open panel's category items and tag buttons to their category IDs. Both are cleared
    /// each time a panel is built, so lookups only see that panel's buttons.
    /// </summary>
    private Dictionary<GameObject, int> firstLevelDic = new Dictionary<GameObject, int>();
    private Dictionary<GameObject, int> secondLevelDic = new Dictionary<GameObject, int>();

    /// <summary>
    /// Chosen pairs, keyed by the grid row that shows them. Both maps gain and lose the same key
    /// together, so one row key finds both of its IDs.
    /// </summary>
    private Dictionary<GameObject, int> selectedFirstLevelDic = new Dictionary<GameObject, int>();
    private Dictionary<GameObject, int> selectedSecondLevelDic = new Dictionary<GameObject, int>();

    /// <summary>
    /// Raw bytes of the picked image file, sent on apply; null until a file is chosen.
    /// </summary>
    private byte[] imageByte;


    protected override void WhenAwake()
    {
        base.WhenAwake();

        UIClickListener.Get(uploadButton).ClickHandler = SelectFile;
        UIClickListener.Get(applyButton).ClickHandler = OnApplyButtonClick;

        //添加品牌分类加号
        GameObject classifyAddButton = Instantiate(Resources.Load("UI/Prefabs/InfoViewClassfySingleItem")) as GameObject;
        // OnTagButtonClick takes the grid's last child as the plus row, so this row must exist
        // before any selection is made.
        classifyAddButton.transform.SetParent(classifyGrid.transform, false);
        ShowTagAddButton(classifyAddButton.transform);
    }

    /// <summary>
    /// 点击添加按钮
    /// </summary>
    /// <param name="go"></param>
    public void OnAddButtonClick(GameObject go)
    {
        selectedSecondLevelTag = string.Empty;

        //从resoucce加载物品选择面板
        GameObject brandSelectView = Instantiate(Resources.Load("UI/Prefabs/BrandSelectView", typeof(GameObject))) as GameObject;

        //添加关闭按钮事件
        UIClickListener.Get(brandSelectView.transform.Find("Close").gameObject).ClickHandler = OnCloseBrandView;
        brandSelectView.transform.SetParent(gameObject.transform, false);

        // Clearing here drops entries for buttons of any earlier panel before the new buttons are
        // registered.
        firstLevelDic.Clear();
        secondLevelDic.Clear();


        for (int i = 0; i < ConfigHelper.Category.Categorys.Count; i++)
        {

            // Horizontal cursor for one category's tags, restarted for each category. For each tag
            // the cursor advances by a 26 gap plus half the tag width to the tag's centre, then by
            // the other half.
            float coefficient = 199.5f;
            //添加物品大类
            GameObject brandSingleItem = Instantiate(Resources.Load("UI/Prefabs/BrandSelectSingleItem")) as GameObject;
            brandSingleItem.transform.SetParent(brandSelectView.transform.Find("BrandSelectView/Grid"), false);
            brandSingleItem.transform.Find("FirstLevelButton/Text").GetComponent<Text>().text = ConfigHelper.Category.Categorys[i].Name;
            firstLevelDic.Add(brandSingleItem, ConfigHelper.Category.Categorys[i].Id);

            for (int j = 0; j < ConfigHelper.Category.Categorys[i].SecondLevels.Count; j++)
            {
                //添加标签按钮
                GameObject brandTag = Instantiate(Resources.Load("UI/Prefabs/SecondLevelButton")) as GameObject;
                brandTag.GetComponentInChildren<Text>().text = ConfigHelper.Category.Categorys[i].SecondLevels[j].Name;
                secondLevelDic.Add(brandTag, ConfigHelper.Category.Categorys[i].SecondLevels[j].Id);
                brandTag.transform.SetParent(brandSingleItem.transform, false);

                //根据文字长度计算位置和大小
                int nameLength = ConfigHelper.Category.Categorys[i].SecondLevels[j].Name.Length;
                // Width is 58 plus 31 per character, and the half uses integer division. Two
                // characters give width 120, half 60 and centre 199.5+26+60=285.5, leaving the
                // cursor at 345.5. One character gives width 89 but half 44.
                float halfWidth = (58 + nameLength * 31) / 2;
                coefficient += 26f + halfWidth;
                brandTag.GetComponent<RectTransform>().anchoredPosition = new Vector2(coefficient, 0f);
                coefficient += halfWidth;
                brandTag.GetComponent<RectTransform>().sizeDelta = new Vector2(58 + nameLength * 31, 58f);

                //添加事件
                brandTag.GetComponent<ToggleButton>().ClickAction = OnTagButtonClick;
            }
        }

        //放置ToggleGroup
        ToggleButton[] allToggleButton = brandSelectView.GetComponentsInChildren<ToggleButton>();
        // Every ToggleButton in the panel, across all categories, is passed to one MyToggleGroup.
        new MyToggleGroup(allToggleButton);
    }
    /// <summary>
    /// 点击标签按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnTagButtonClick(GameObject go)
    {
        // go is a tag button, and its parent is the category item. That item's FirstLevelButton
        // label gives the first-level name, and its dictionary entry gives the first-level ID. The
        // dictionary lookups throw KeyNotFoundException for a button not registered by the current
        // panel.
        selectedSecondLevelTag = go.GetComponentInChildren<Text>().text;
        selectedFirstLevelTag = go.transform.parent.Find("FirstLevelButton/Text").GetComponent<Text>().text;

        selectedFirstLevelID = firstLevelDic[go.transform.parent.gameObject];
        selectedSecondLevelID = secondLevelDic[go];

        //选中的二级ID和保存的重复的话就不添加了
        if (selectedSecondLevelDic.ContainsValue(selectedSecondLevelID))
        {
            // A second-level ID already in the grid closes the panel at once without adding, so
            // one tag never appears in two rows.
            Destroy(go.GetComponentInParent<BrandSelectView>().gameObject);
            return;
        }


        Transform goTransform = go.GetComponentInParent<BrandSelectView>().transform;
        //选择好后停止射线接收，渐变，加灰
        goTransform.GetComponent<CanvasGroup>().blocksRaycasts = false;
        // With raycasts off, no second tag can be clicked during the 0.3 second fade, before
        // OnComplete destroys the panel.
        goTransform.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>
        {
            //渐变结束后销毁物品选择界面
            Destroy(go.GetComponentInParent<BrandSelectView>().gameObject);
        }).Play();


        //加号改变
        GameObject classifyAddButtonSelected = classifyGrid.transform.GetChild((classifyGrid.transform.childCount - 1)).gameObject;

        //缓存大、小标签
        selectedFirstLevelDic.Add(classifyAddButtonSelected, selectedFirstLevelID);
        // The current plus row becomes the new pair row and is the key in both maps. A fresh plus
        // row is then appended, so the grid again ends with one.
        selectedSecondLevelDic.Add(classifyAddButtonSelected, selectedSecondLevelID);

        //改变加号Button
        ShowTagRemoveButton(classifyAddButtonSelected.transform);
        classifyAddButtonSelected.GetComponentInChildren<Text>().text = selectedFirstLevelTag + "-" + selectedSecondLevelTag;

        //添加一个新的加号
        GameObject classifyAddButton = Instantiate(Resources.Load("UI/Prefabs/InfoViewClassfySingleItem")) as GameObject;
        classifyAddButton.transform.SetParent(classifyGrid.transform, false);
        ShowTagAddButton(classifyAddButton.transform);


        //调整界面
        AdjustViewOnAddClassify();
    }



    /// <summary>
    /// 点击品牌选择面板的关闭按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnCloseBrandView(GameObject go)
    {
        Destroy(go.GetComponentInParent<BrandSelectView>().gameObject);
    }

    /// <summary>
    /// 点击应用按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnApplyButtonClick(GameObject go)
    {
        // Joins the IDs with underscores and no trailing separator. First-level IDs 3 and 5 with
        // second-level IDs 12 and 40 give "3_5" and "12_40". With no pairs chosen, both strings
        // stay empty.
        string bigClassifyContent = string.Empty;
        string smallClassifyContent = string.Empty;

        List<int> bigClassifyIDList = new List<int>(selectedFirstLevelDic.Values);
        List<int> smallClassifyIDList = new List<int>(selectedSecondLevelDic.Values);
        for (int i = 0; i < bigClassifyIDList.Count; i++)
        {
            if (i == bigClassifyIDList.Count - 1)
            {
                bigClassifyContent += bigClassifyIDList[i].ToString();
                smallClassifyContent += smallClassifyIDList[i].ToString();
            }
            else
            {
                bigClassifyContent += bigClassifyIDList[i].ToString() + "_";
                smallClassifyContent += smallClassifyIDList[i].ToString() + "_";
            }
        }
        // Only an OK status leaves the view through BackUI; any other status keeps it open with
        // its inputs. imageByte is null if no file was picked.
        APIHelper.CreateBrand(nameInputField.text, imageByte, bigClassifyContent, smallClassifyContent, (result, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                UIManager.Instance.BackUI();
            }
        });
    }

    /// <summary>
    /// 点击移除按钮
    /// </summary>
    /// <param name="go"></param>
    public void OnRemoveButtonClick(GameObject go)
    {
        //移除缓存的大小分类
        selectedFirstLevelDic.Remove(go.transform.parent.gameObject);
        // go is a row's Remove button, so its parent is the row used as the map key.
        selectedSecondLevelDic.Remove(go.transform.parent.gameObject);

        // DestroyImmediate removes the row before the layout adjustment below reads childCount.
        // Destroy would leave the row counted until the end of the frame.
        DestroyImmediate(go.transform.parent.gameObject);

        //调整界面
        AdjustViewOnRemoveClassify();
    }

    /// <summary>
    /// 显示分类标签的移除按钮
    /// </summary>
    /// <param name="trs"></param>   标签
    public void ShowTagRemoveButton(Transform trs)
    {
        // Pair-row state: the caption and Remove are shown and Add is hidden. Remove clicks go to
        // OnRemoveButtonClick.
        trs.Find("Text").gameObject.SetActive(true);
        trs.Find("Remove").gameObject.SetActive(true);
        trs.Find("Add").gameObject.SetActive(false);

        UIClickListener.Get(trs.Find("Remove").gameObject).ClickHandler = OnRemoveButtonClick;
    }

    /// <summary>
    /// 显示标签添加按钮
    /// </summary>
    /// <param name="trs"></param>
    public void ShowTagAddButton(Transform trs)
    {
        // Plus-row state, the reverse of ShowTagRemoveButton: only Add shows, and its click opens
        // a new selection panel.
        trs.Find("Text").gameObject.SetActive(false);
        trs.Find("Remove").gameObject.SetActive(false);
        trs.Find("Add").gameObject.SetActive(true);

        UIClickListener.Get(trs.Find("Add").gameObject).ClickHandler = OnAddButtonClick;
    }

    /// <summary>
    /// 添加了一个标签后调整UI
    /// </summary>
    private void AdjustViewOnAddClassify()
    {
        // childCount includes the plus row, so n pairs mean n+1 rows. At 4 or 5 rows the apply
        // button moves down 100 per add, and from 6 rows it is fixed at y -603. Scrolling turns on
        // from 7 rows. Each add beyond that grows the content 100 and shifts it up 100.
        float posY = applyButton.GetComponent<RectTransform>().anchoredPosition.y;

        //整体下移
        if (classifyGrid.transform.childCount >= 6)
        {
            applyButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, -603f, 0f);
        }
        else if (classifyGrid.transform.childCount >= 4)
        {
            posY -= 100f;
            applyButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, posY, 0f);
        }

        //开启、关闭滚动
        scrollView.enabled = classifyGrid.transform.childCount >= 7 ? true : false;


        //调整内容大小至合适位置
        if ((classifyGrid.transform.childCount <= 6))
        {
            //滚动矩形框位置重置
            content.GetComponent<RectTransform>().anchoredPosition = new Vector3(-16f, 0f, 0f);
        }



        //调整所有的标签容器的大小，便于scrollview的应用
        float height = 100 * classifyGrid.transform.childCount;
        // The grid is 100 high per row; for example, 5 rows give a 693 by 500 grid.
        float width = 693f;
        classifyGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);

        //调整整个滚动矩形框容器的大小
        if (classifyGrid.transform.childCount >= 7)
        {
            //调整大小
            float height2 = content.GetComponent<RectTransform>().rect.height + 100f;
            content.GetComponent<RectTransform>().sizeDelta = new Vector2(1868f, height2);

            //调整位置
            float posY2 = content.GetComponent<RectTransform>().anchoredPosition.y + 100f;
            content.GetComponent<RectTransform>().anchoredPosition = new Vector3(-16f, posY2, 0f);
        }
    }

    /// <summary>
    /// 移除了一个标签后调整UI
    /// </summary>
    private void AdjustViewOnRemoveClassify()
    {
        // This runs after the row is destroyed, so childCount is the count after removal.
        float posY = applyButton.GetComponent<RectTransform>().anchoredPosition.y;


        //整体上移
        if (classifyGrid.transform.childCount >= 6)
        {
            applyButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, -603f, 0f);
        }
        // Otherwise counts 3 to 5 move the apply button up 100, undoing the step taken when a row
        // was added.
        else if (classifyGrid.transform.childCount >= 3 && classifyGrid.transform.childCount <= 6)
        {
            posY += 100f;
            applyButton.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, posY, 0f);
        }

        //开启、关闭滚动
        scrollView.enabled = classifyGrid.transform.childCount >= 7 ? true : false;

        //调整所有的标签容器的大小，便于scrollview的应用
        float height = 100 * classifyGrid.transform.childCount;
        float width = 693f;
        classifyGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);


        //调整整个滚动矩形框容器的大小
        if (classifyGrid.transform.childCount >= 6)
        {
            // While 6 or more rows remain, the content shrinks 100 per removal. This undoes the
            // growth that adds made at 7 or more rows.
            float height2 = content.GetComponent<RectTransform>().rect.height - 100f;
            content.GetComponent<RectTransform>().sizeDelta = new Vector2(1868f, height2);
        }
    }


    /// <summary>
    /// 选择文件 上传图片
    /// </summary>
    /// <param name="go"></param>
    public void SelectFile(GameObject go)
    {
        // The filter string gives a description and its patterns separated by NUL characters. A
        // null or empty result loads nothing.
        string path = FileBrowser.OpenFileDialog("图像文件(*.png,*.jpg,*.tga)\0*.png;*.jpg;*.jpeg;*.tga", "打开");
        if (!string.IsNullOrEmpty(path))
        {
            TakePhotoFinished(path);
        }
    }

    /// <summary>
    /// 拍照结束 显示图片
    /// </summary>
    /// <param name="path">拷贝过来的临时缓存路径</param>
    void TakePhotoFinished(string path)
    {
        if (string.IsNullOrEmpty(path)) return;

        // The copy is named from the current tick count in the temporary cache folder and keeps
        // the picked extension. An existing file at that path is overwritten.
        string temporaryCachePath = string.Format("{0}{1}{2}", MJPath.TemporaryCacheFilePath, System.DateTime.Now.Ticks, Path.GetExtension(path));
        File.Copy(path, temporaryCachePath, true);

        // Upload bytes come from the picked file itself, while the preview loads from the copy.
        using (FileStream fs = new FileStream(path, FileMode.Open))
        {
            imageByte = new byte[fs.Length];
            fs.Read(imageByte, 0, imageByte.Length);
        }

        // The load runs as a coroutine on the MiniMonoBehaviour singleton rather than on this
        // view.
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(LoadTexture(temporaryCachePath));
    }

    /// <summary>
    /// Polls the WWW request once per frame until it is done. On error it stops without touching
    /// the image. Otherwise it shows the texture and deletes the temporary copy.
    /// </summary>
    private IEnumerator LoadTexture(string path)
    {
        WWW www = new WWW("file:///" + path);
        while (!www.isDone)
        {
            yield return null;
        }

        if (www.error != null) yield break;

        brandImage.gameObject.SetActive(true);
        brandImage.texture = www.texture;
        File.Delete(path);
    }
}
