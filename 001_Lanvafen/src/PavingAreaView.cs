/*
 * Drives the editing panel for one paved area. Open receives the area model and a preview
 * material, builds one row per brick texture found on the area's renderer material, and marks the
 * matching paving-pattern toggle. Start then wires the sliders, the seam palette and three tab
 * toggles; each tab shows one of the style, align or seam panels and resizes the shared
 * background. Edits are forwarded as named commands through ViewHelper.Execute. Brick replacement
 * runs through a separate goods view: a row's switch button opens it, and its ReplaceOneBrick
 * event updates that row and sends ChangeBrick.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;

public class PavingAreaView : MonoBehaviour, IControlView
{
    PavingArea pavingArea;
    PaletteSubView palette;
    Transform styleArea;
    Transform alignArea;
    Transform seamArea;
    MeshRenderer quad;
    RectTransform content;
    public GameObject Item;
    public GameObject valueView;
    public Transform pavingType;
    public float height;
    /// <summary>
    /// Row whose switch button was last clicked; ChangeTexture2D only acts once this is set.
    /// </summary>
    GameObject curSelectToggle;

    Button rotation;
    Button delete;
    Toggle styleback;
    Toggle alignback;
    Toggle seamback;

    RectTransform bg;
    Vector2 oldrectSize;
    Vector2 oldStyleAreRect;
    /// <summary>
    /// Extra height added to the style panel while a brick row is expanded, 0 when none is; the
    /// background height formulas add it in.
    /// </summary>
    float styleHeight;
    Tween htween;
    List<Toggle> toggleList;
    Material material;
    List<Toggle> pavingToggleList;
    /// <summary>
    /// Duration in seconds of every row and panel resize tween.
    /// </summary>
    float moveflo = 0.3f;
    /// <summary>
    /// Paving ways whose length and width sliders are edited independently; for all other ways the
    /// two sliders mirror each other and send square sizes.
    /// </summary>
    List<string> noLinkage = new List<string> { "StackBond", "StretcherBond", "IncreaseBond", "StackBondFloor", "StretcherBondFloor", "IncreaseBondFloor" };
    string bricktype;
    /// <summary>
    /// Expects args[0] to be the PavingArea and args[1] the preview Material. pavingArea and
    /// startQuadV2 must be assigned before ChangeQuadRect, which reads both. FillMaterial must run
    /// before ShowPavingMethod and Start, since it fills toggleList and the material those use.
    /// </summary>
    public void Open(params object[] args)
    {
        toggleList = new List<Toggle>();
        pavingToggleList = new List<Toggle>();

        oldrectSize = (Item.transform as RectTransform).sizeDelta;
        styleHeight = 0;
        quad = transform.Find("StyleArea/RawImageBg/Quad").GetComponent<MeshRenderer>();
        pavingArea = (PavingArea)args[0];
        quad.material = args[1] as Material;
        startQuadV2 = quad.transform.localScale;
        ChangeQuadRect(quad);
        styleArea = transform.Find("StyleArea");
        oldStyleAreRect = (styleArea as RectTransform).sizeDelta;
        alignArea = transform.Find("AlignArea");
        pavingType = alignArea.Find("PavingType");
        seamArea = transform.Find("SeamArea");
        content = transform.Find("StyleArea/ScrollView/Viewport/Content").GetComponent<RectTransform>();
        palette = transform.Find("SeamArea/Palette").GetComponent<PaletteSubView>();
        rotation = transform.Find("SecondToggle/Rotation").GetComponent<Button>();
        delete = transform.Find("SecondToggle/Delete").GetComponent<Button>();
        valueView = transform.Find("StyleArea/ValueView").gameObject;
        height = (valueView.transform as RectTransform).sizeDelta.y;

        rotation.onClick.AddListener(RotationClick);
        delete.onClick.AddListener(DeleteClick);
        bg = transform.Find("bg").GetComponent<RectTransform>();

        pavingToggleList = new List<Toggle>(pavingType.GetComponentsInChildren<Toggle>());

        foreach (var item in pavingToggleList)
        {
            UIClickListener.Get(item.gameObject).ClickHandler = HerringBoneChanged;
        }

        FillMaterial();
        ShowPavingMethod();

        // Removed again in OnDestroy so a destroyed panel no longer receives brick replacements.
        EventDispatcher.AddListener<int, RawImage, GoodsItem>(MyEventType.ReplaceOneBrick, ChangeTexture2D);
    }
    /// <summary>
    /// Original RawImage size of a brick row, captured in FillMaterial and restored when a row's
    /// texture is replaced.
    /// </summary>
    Vector2 startItemV2;
    Vector3 startQuadV2;
    /// <summary>
    /// For wave paving ways the preview quad keeps its width and takes its height from the
    /// texture's aspect ratio; for example, width 2 with a 512x256 texture gives height 1. Other
    /// ways get the scale saved in Open back.
    /// </summary>
    void ChangeQuadRect(MeshRenderer quad)
    {
        Texture tex = quad.sharedMaterial.GetTexture("_MainTex");

        if (!PavingGenerator.IfWave(pavingArea.PavingWay))
        {
            quad.transform.localScale = startQuadV2;
            return;
        }

        if (PavingGenerator.IfWave(pavingArea.PavingWay))
        {
            quad.transform.localScale = new Vector3(startQuadV2.x, startQuadV2.x / tex.width * tex.height, 1f);
        }
    }

    /// <summary>
    /// Before a new paving pattern is sent, any expanded brick row is switched off and its click
    /// handler is run, so ToggleItemClick collapses the value view and sends SelectBrick 0. The
    /// pattern toggle's object name is the value sent.
    /// </summary>
    private void HerringBoneChanged(GameObject obj)
    {
        foreach (var item in toggleList)
        {
            if (item.isOn)
            {
                item.isOn = false;
                UIClickListener.Get(item.gameObject).OnClick();
            }
        }

        Debug.Log("发送数据:" + obj.name);
        ViewHelper.Execute("PavingWay", obj.name);
    }

    /// <summary>
    /// Finds the area's paving way in singleBrick; on a match i becomes its 1-based position.
    /// </summary>
    void ShowPavingMethod()
    {
        bool isdet = false;
        int i = 0;
        for (i = 0; i < PavingWayType.singleBrick.Count; i++)
        {
            if (pavingArea.PavingWay == PavingWayType.singleBrick[i])
            {
                i = i + 1;
                isdet = true;
                break;
            }
        }
        if (isdet)
        {
            pavingType.gameObject.SetActive(true);
            (alignArea as RectTransform).sizeDelta = new Vector2((alignArea as RectTransform).sizeDelta.x, 350);

            // Maps two consecutive singleBrick entries onto one toggle: positions 1 and 2 give
            // toggle 0, and positions 3 and 4 give toggle 1. This assumes pavingToggleList has one
            // toggle per pair.
            i = (i / 2) + i % 2 - 1;
            pavingToggleList[i].isOn = true;
        }
        else
        {
            pavingType.gameObject.SetActive(false);
            (alignArea as RectTransform).sizeDelta = new Vector2((alignArea as RectTransform).sizeDelta.x, 240);
        }

    }

    /// <summary>
    /// Handler for ReplaceOneBrick, raised while the goods view opened by SwitchButtonClick is in
    /// use. It shows the new texture on the remembered row, resets the image to its original size
    /// and forwards the brick index and goods item.
    /// </summary>
    private void ChangeTexture2D(int s, RawImage raw, GoodsItem g)
    {
        if (curSelectToggle != null)
        {
            curSelectToggle.transform.Find("RawImage").GetComponent<RawImage>().texture = raw.texture;
            var rect = curSelectToggle.transform.Find("RawImage") as RectTransform;
            rect.sizeDelta = startItemV2;
            ViewHelper.Execute("ChangeBrick", s, g);
        }
    }

    private void DeleteClick()
    {
        ViewHelper.Execute("Delete");
    }

    private void RotationClick()
    {
        ViewHelper.Execute("Rotate");

    }

    /// <summary>
    /// Reads pavingArea and palette, so it relies on Open having already run. Each slider starts at
    /// the model's current value, and its range is fixed here: offsets 0 to 2, angle 0 to 360,
    /// raise 0 to 0.5 and seam 0 to 1.
    /// </summary>
    void Start()
    {
        new SliderGroup(transform.Find("AlignArea/Xaxle"), pavingArea.Panner.X, 0, 2, value =>
        {
            ViewHelper.Execute("XPanner", value);
        });

        new SliderGroup(transform.Find("AlignArea/Yaxle"), pavingArea.Panner.Y, 0, 2, value =>
        {
            ViewHelper.Execute("YPanner", value);
        });

        new SliderGroup(transform.Find("AlignArea/Angle"), pavingArea.Angle, 0, 360, value =>
        {
            ViewHelper.Execute("Angle", value);
        });
        new SliderGroup(transform.Find("AlignArea/Raise"), pavingArea.Height, 0, 0.5f, value =>
        {
            ViewHelper.Execute("Raise", value);
        });

        new SliderGroup(transform.Find("SeamArea/Seam"), pavingArea.SeamSize, 0, 1f, value =>
        {
            ViewHelper.Execute("SeamSize", value);
        });

        palette.color = (HSBColor)new Color(pavingArea.SeamColor.R, pavingArea.SeamColor.G, pavingArea.SeamColor.B);
        palette.OnValueChange += color =>
        {
            ViewHelper.Execute("SeamColor", color);
        };

        styleback = transform.Find("SecondToggle/Styleback").GetComponent<Toggle>();
        alignback = transform.Find("SecondToggle/Alignback").GetComponent<Toggle>();
        seamback = transform.Find("SecondToggle/Seamback").GetComponent<Toggle>();
        styleback.onValueChanged.AddListener(StylebackChanged);
        alignback.onValueChanged.AddListener(AlignBackChanged);
        seamback.onValueChanged.AddListener(SeambackChanged);
        // Opens on the style tab so the background height matches the style panel at first
        // display.
        StylebackChanged(true);
    }

    /// <summary>
    /// Each tab handler shows its own panel and hides the other two when turned on; when turned off
    /// it hides its panel and shrinks the background to the 88 tall strip that holds only the tab
    /// bar.
    /// </summary>
    private void SeambackChanged(bool arg0)
    {
        if (arg0)
        {
            bg.sizeDelta = new Vector2(bg.sizeDelta.x, 380);
            seamArea.gameObject.SetActive(arg0);
            styleArea.gameObject.SetActive(!arg0);
            alignArea.gameObject.SetActive(!arg0);
        }
        else
        {
            seamArea.gameObject.SetActive(arg0);
            bg.sizeDelta = new Vector2(bg.sizeDelta.x, 88);
        }
    }

    private void AlignBackChanged(bool arg0)
    {
        if (arg0)
        {
            // The background grows by the pattern toggle row's height only while that row is
            // shown, which ShowPavingMethod decides.
            float pheight = 0;
            if (pavingType.gameObject.activeSelf)
            {
                pheight = (pavingType as RectTransform).sizeDelta.y;
            }
            bg.sizeDelta = new Vector2(bg.sizeDelta.x, pheight + 385);
            alignArea.gameObject.SetActive(arg0);
            styleArea.gameObject.SetActive(!arg0);
            seamArea.gameObject.SetActive(!arg0);


        }
        else
        {
            alignArea.gameObject.SetActive(arg0);
            bg.sizeDelta = new Vector2(bg.sizeDelta.x, 88);
        }
    }

    private void StylebackChanged(bool arg0)
    {
        if (arg0)
        {
            // Style panel height is the background minus 90, so an expanded row (styleHeight)
            // enlarges both.
            bg.sizeDelta = new Vector2(bg.sizeDelta.x, 355 + content.sizeDelta.y + styleHeight);
            styleArea.GetComponent<RectTransform>().sizeDelta = new Vector2(bg.sizeDelta.x, bg.sizeDelta.y - 90);
            styleArea.gameObject.SetActive(arg0);
            alignArea.gameObject.SetActive(!arg0);
            seamArea.gameObject.SetActive(!arg0);
        }
        else
        {
            styleArea.gameObject.SetActive(arg0);
            bg.sizeDelta = new Vector2(bg.sizeDelta.x, 88);
        }
    }

    public void Close()
    {
        Destroy(gameObject);
    }
    void Update()
    {
        // The key is ignored while an input field has focus, so typing Delete in a text box does
        // not delete the area.
        if (Input.GetKeyUp(KeyCode.Delete) && !UIUtility.IsFocusOnInputField)
        {
            ViewHelper.Execute("Delete");
        }
    }

    public void Refresh()
    {

    }
    /// <summary>
    /// Builds one brick row for each texture property in the diffuse list, in order, and stops at
    /// the first property the area material lacks or when the area has no bricks. Bricks must have
    /// an entry for every matched property, since Bricks[i] supplies the row's labels.
    /// </summary>
    public void FillMaterial()
    {

        if (PavingWayType.floorWay.Contains(pavingArea.PavingWay))
        {
            // This short code becomes part of each switch button's name and is handed to the goods
            // view.
            bricktype = "DB";
        }
        else
        {
            bricktype = "CZ";
        }
        // Uses the renderer on the area object under AreasParent with the area's Id; metallic and
        // gloss values are read from this material later.
        material = Singleton<DataController>.Instance.AreasParent.Find(pavingArea.Id).gameObject.GetComponent<Renderer>().material;
        Texture tex;
        int num = 0;
        for (int i = 0; i < PavingWayType.diffuse.Count; i++)
        {
            if (material.HasProperty(PavingWayType.diffuse[i]) && pavingArea.Bricks.Count != 0)
            {
                num++;
                tex = material.GetTexture(PavingWayType.diffuse[i]);
                var item = Instantiate(Item, content.transform);
                item.SetActive(true);
                RectTransform rt = item.GetComponent<RectTransform>();
                // Rows are stacked downward by one row height per index from the template
                // position.
                item.GetComponent<RectTransform>().anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y - rt.sizeDelta.y * i);
                var rimf = item.transform.Find("RawImage").GetComponent<RawImage>();
                startItemV2 = (rimf.transform as RectTransform).sizeDelta;
                rimf.texture = tex;
                var transform = rimf.transform as RectTransform;
                transform.sizeDelta = new Vector2(startItemV2.x, startItemV2.x / tex.width * tex.height);
                var switchButton = item.transform.Find("SwitchButton").gameObject;
                // The name carries the row index and brick type, for example "1|DB", and is passed
                // as-is to the goods view.
                switchButton.name = i + "|" + bricktype;
                // ToggleItemClick parses this name back into the brick index.
                item.name = i.ToString();
                // Rows of wave paving ways get no select handler, so they cannot be expanded to
                // edit size, metallic or gloss.
                if (!PavingGenerator.IfWave(pavingArea.PavingWay))
                {
                    UIClickListener.Get(item).ClickHandler = ToggleItemClick;
                }
                toggleList.Add(item.GetComponent<Toggle>());
                UIClickListener.Get(switchButton).ClickHandler = SwitchButtonClick;


                UIClickListener.Get(switchButton).MouseEnterHandler = SwitchButtonMouseEnter;
                UIClickListener.Get(switchButton).MouseExitHandler = SwitchButtonMouseExit;




                Text NameText = item.transform.Find("NameText").GetComponent<Text>();
                NameText.text = pavingArea.Bricks[i].Name;
                Text SizeName = item.transform.Find("SizeName").GetComponent<Text>();
                SizeName.text = "尺寸:" + pavingArea.Bricks[i].Size.X * 10 + "*" + pavingArea.Bricks[i].Size.Y * 10 + "mm";

            }
            else
            {
                break;
            }
        }
        // Content height becomes the template height times the row count plus half a row; a
        // template height of 100 with 3 rows gives 350, the background becomes 705 and the style
        // panel 615.
        content.sizeDelta = new Vector2(content.sizeDelta.x, content.sizeDelta.y * num + (content.sizeDelta.y) / 2);
        bg.sizeDelta = new Vector2(bg.sizeDelta.x, 355 + content.sizeDelta.y);
        oldStyleAreRect = new Vector2(bg.sizeDelta.x, bg.sizeDelta.y - 90);
    }

    /// <summary>
    /// Sends SelectBrick with 0 when the clicked row is turned off and index+1 when it is turned
    /// on, so 0 stands for no selection. It then rebinds the value view's sliders to this row and
    /// lays out every row again with tweens.
    /// </summary>
    private void ToggleItemClick(GameObject obj)
    {
        if (!obj.GetComponent<Toggle>().isOn)
        {
            ViewHelper.Execute("SelectBrick", 0);
        }
        else
        {
            ViewHelper.Execute("SelectBrick", int.Parse(obj.name) + 1);
        }
        ChangeSizeSlider(int.Parse(obj.name));
        new SliderGroup(valueView.transform.Find("Metallicity"), material.GetFloat(PavingWayType.metallic[int.Parse(obj.name)]), 0, 1, value =>
        {
            ViewHelper.Execute("Metallic", int.Parse(obj.name), value);
        });

        new SliderGroup(valueView.transform.Find("SmoothValue "), material.GetFloat(PavingWayType.gloss[int.Parse(obj.name)]), 0, 1, value =>
        {
            ViewHelper.Execute("Gloss", int.Parse(obj.name), value);
        });
        RectTransform rt = obj.transform as RectTransform;
        // Layout starts from the first row's position and moves down by each row's height. With
        // rows of 80, a value view of 120 and the second of three rows selected, the rows go to
        // y0, y0-80 and y0-280.
        lastPo = (toggleList[0].transform as RectTransform).anchoredPosition.y;
        bool needMove = true;
        for (int i = 0; i < toggleList.Count; i++)
        {
            RectTransform itemRt = toggleList[i].transform as RectTransform;
            itemRt.DOAnchorPos(new Vector2(itemRt.anchoredPosition.x, lastPo), moveflo, false).Play();
            if (toggleList[i].GetComponent<Toggle>().isOn)
            {
                valueView.gameObject.SetActive(true);
                // The shared value view moves under the selected row and sits just below its
                // header.
                valueView.transform.SetParent(obj.transform);
                (valueView.transform as RectTransform).anchoredPosition = new Vector2(rt.anchoredPosition.x, -oldrectSize.y);
                itemRt.DOSizeDelta(new Vector2(oldrectSize.x, oldrectSize.y + height), moveflo, false).Play();
                needMove = false;
                (styleArea as RectTransform).DOSizeDelta(new Vector2((styleArea as RectTransform).sizeDelta.x, oldStyleAreRect.y + height), moveflo, false).Play();
                styleHeight = height;
                lastPo -= oldrectSize.y + height;
            }
            else
            {
                itemRt.DOSizeDelta(new Vector2(rt.sizeDelta.x, oldrectSize.y), moveflo, false).Play();
                lastPo -= oldrectSize.y;
            }
            // After the last row, if no row was on, the value view is hidden and the style panel
            // returns to its unexpanded height.
            if (i == toggleList.Count - 1 && needMove)
            {
                styleHeight = 0;
                valueView.gameObject.SetActive(false);
                (styleArea as RectTransform).DOSizeDelta(new Vector2((styleArea as RectTransform).sizeDelta.x, oldStyleAreRect.y), moveflo, false).Play();
            }

            bg.sizeDelta = new Vector2(bg.sizeDelta.x, 355 + content.sizeDelta.y + styleHeight);
        }
    }

    /// <summary>
    /// For the last row of an angle-brick paving way, the sliders edit the angle brick instead,
    /// ranging from 5% to 50% of the cell size, and always send a square size. Otherwise only
    /// non-wave ways get size sliders.
    /// </summary>
    private void ChangeSizeSlider(int index)
    {
        Debug.Log(material.HasProperty("_AngleBrickSize"));
        Debug.Log(material.name);
        if (index == toggleList.Count - 1 && PavingWayType.angleBrick.Contains(pavingArea.PavingWay))
        {
            new SliderGroup(valueView.transform.Find("Length"), pavingArea.AngleBrickSize.X, pavingArea.CellSize.X * 0.05f, pavingArea.CellSize.X * 0.5f, 0.01f, value =>
            {
                valueView.transform.Find("Width/Slider").GetComponent<Slider>().value = valueView.transform.Find("Length/Slider").GetComponent<Slider>().value;
                Debug.Log("value" + value);
                ViewHelper.Execute("AngleBrickSize", new Vector2(value, value));
            });
            new SliderGroup(valueView.transform.Find("Width"), pavingArea.AngleBrickSize.Y, pavingArea.CellSize.X * 0.05f, pavingArea.CellSize.Y * 0.5f, 0.01f, value =>
            {

                valueView.transform.Find("Length/Slider").GetComponent<Slider>().value = valueView.transform.Find("Width/Slider").GetComponent<Slider>().value;
                ViewHelper.Execute("AngleBrickSize", new Vector2(value, value));

            });
            return;
        }
        bool linkage = true;
        if (noLinkage.Contains(pavingArea.PavingWay))
        {
            linkage = false;
        }
        if (!PavingGenerator.IfWave(pavingArea.PavingWay))
        {
            // Minimum is half the cell length capped at 20, for example 60 gives 20 and 30 gives
            // 15; the maximum is the selected brick's own size.
            float tem = pavingArea.CellSize.X / 2 > 20 ? 20 : pavingArea.CellSize.X / 2;

            new SliderGroup(valueView.transform.Find("Length"), pavingArea.CellSize.X, tem, pavingArea.Bricks[index].Size.X, 0.01f, value =>
            {
                if (linkage)
                {
                    valueView.transform.Find("Width/Slider").GetComponent<Slider>().value = valueView.transform.Find("Length/Slider").GetComponent<Slider>().value;
                    Debug.Log("value" + value);
                    ViewHelper.Execute("BrickSize", new Vector2(value, value));
                }
                else
                {


                    // Without linkage only this axis changes, and the other keeps the area's
                    // current cell size.
                    ViewHelper.Execute("BrickSize", new Vector2(value, pavingArea.CellSize.Y));
                }
            });

            tem = pavingArea.CellSize.Y / 2 > 20 ? 20 : pavingArea.CellSize.Y / 2;
            new SliderGroup(valueView.transform.Find("Width"), pavingArea.CellSize.Y, tem, pavingArea.Bricks[index].Size.Y, 0.01f, value =>
            {
                if (linkage)
                {
                    valueView.transform.Find("Length/Slider").GetComponent<Slider>().value = valueView.transform.Find("Width/Slider").GetComponent<Slider>().value;
                    ViewHelper.Execute("BrickSize", new Vector2(value, value));
                }
                else
                {
                    ViewHelper.Execute("BrickSize", new Vector2(pavingArea.CellSize.X, value));
                }

            });
        }
    }



    /// <summary>
    /// Hover highlight: the switch button keeps one dark color and only its alpha changes, 0 on
    /// exit and 1 on enter.
    /// </summary>
    private void SwitchButtonMouseExit(GameObject obj)
    {
        obj.GetComponent<Image>().color = new Color(47 / 255f, 49 / 255f, 58 / 255f, 0);
    }

    private void SwitchButtonMouseEnter(GameObject obj)
    {
        obj.GetComponent<Image>().color = new Color(47 / 255f, 49 / 255f, 58 / 255f, 1f);
    }

    /// <summary>
    /// Also releases the goods model's textures and closes the goods view if it is open, since that
    /// view reports back through this panel.
    /// </summary>
    void OnDestroy()
    {
        EventDispatcher.RemoveListener<int, RawImage, GoodsItem>(MyEventType.ReplaceOneBrick, ChangeTexture2D);
        Singleton<JoinGoodsModel>.Instance.ReleaseTexture();
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.JoinGoodsView))
        {
            Singleton<UIManager>.Instance.DestroyUI(UIType.JoinGoodsView, null);
        }
    }
    /// <summary>
    /// Running y position used while ToggleItemClick lays out the rows.
    /// </summary>
    float lastPo;
    /// <summary>
    /// Remembers the row that owns this button so the next ReplaceOneBrick event updates it, then
    /// opens the goods view with the button's "index|type" name and the paving way.
    /// </summary>
    private void SwitchButtonClick(GameObject obj)
    {
        curSelectToggle = obj.transform.parent.gameObject;
        Singleton<UIManager>.Instance.ShowUI(UIType.JoinGoodsView, null, obj.name, pavingArea.PavingWay);
    }
}
