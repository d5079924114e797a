/*
 * Drives the file and folder picker view from a FileBrowserModel. PassValue builds the model,
 * wires the OK, Cancel and root buttons, then opens on the drive list. The model calls NewDirFlash
 * after every directory read, which rebuilds the item list and the breadcrumb path from the
 * model's arrays. Item clicks store an index in the model and highlight the item, which enables
 * OK; double clicks or OK make the model navigate or report the chosen path through its callback.
 * DestroyView strips listeners and item objects before the base teardown.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FileBrowserController : UIController
{
    protected FileBrowserModel model;

    public bool isCropTool = false;

    /// <summary>
    /// Only reaches the model once PassValue has created it, so it must be set after PassValue; a
    /// value set before that is dropped.
    /// </summary>
    public FinishedCallback Callback
    {
        set
        {
            if (model != null)
            {
                model.Callback = value;
            }
        }
    }



    public FileBrowserController()
        : base(UIType.FileBrowserView, UILayer.Top, UIDepth.LastDepth)
    {

    }

    /// <summary>
    /// Expects exactly two arguments, the browser type and the extension pattern string; with a
    /// different count or no view, nothing is set up.
    /// </summary>
    public override void PassValue(params object[] args)
    {
        if (view != null && args != null && args.Length == 2)
        {
            FileBrowserModel.FileBrowserType type = (FileBrowserModel.FileBrowserType)args[0];

            // The model starts with no result callback, and NewDirFlash is passed in so that each
            // directory read redraws this view.
            model = new FileBrowserModel((view as FileBrowserView).DriveImage, (view as FileBrowserView).DirectoryImage, (view as FileBrowserView).FileImage, NewDirFlash, null, type);

            model.SelectionPattern = (string)args[1];

            (view as FileBrowserView).DriveRoot.button.onClick.AddListener(BackToRootDir);
            (view as FileBrowserView).Cancel.button.onClick.AddListener(() => DestroyView());
            // File mode confirms the selected file and folder mode the selected folder; both
            // report through the model callback.
            if (type == FileBrowserModel.FileBrowserType.File)
            {
                (view as FileBrowserView).OK.button.onClick.AddListener(model.FileDoubleClickCallback);
            }
            else
            {
                (view as FileBrowserView).OK.button.onClick.AddListener(model.SelectDirectory);
            }
            // Added after the model handler, so the chosen path is reported before the view
            // closes; in crop tool mode the view stays open. OK then starts disabled until an item
            // is selected, and the root button is clicked to show the drive list.
            if (!isCropTool)
            {
                (view as FileBrowserView).OK.button.onClick.AddListener(() => DestroyView());
            }
            (view as FileBrowserView).OK.button.interactable = false;
            (view as FileBrowserView).DriveRoot.button.onClick.Invoke();
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        // Skipped when the view is already gone; item listeners are removed before the objects are
        // destroyed, walking children from the last index down.
        if (view)
        {
            (view as FileBrowserView).DriveRoot.button.onClick.RemoveAllListeners();
            (view as FileBrowserView).Cancel.button.onClick.RemoveAllListeners();
            (view as FileBrowserView).OK.button.onClick.RemoveAllListeners();

            int count = (view as FileBrowserView).ItemParent.childCount;
            ButtonView clip;
            for (int i = count - 1; i >= 0; i--)
            {
                clip = (view as FileBrowserView).ItemParent.GetChild(i).GetComponent<ButtonView>();
                clip.button.onClick.RemoveAllListeners();
                GameObject.Destroy(clip.gameObject);
            }
            base.DestroyView(callback);
        }
    }


    /// <summary>
    /// 创建新的路径回调
    /// </summary>
    private void NewDirFlash()
    {
        // Called by the model at the end of BuildContent, so the arrays read here are already
        // filled for the new directory.
        FillScrollRect();
        FillScrollPath();
    }


    /// <summary>
    /// 更新主面板
    /// </summary>
    private void FillScrollRect()
    {
        // Old items are removed first. Root mode then lists drives and shortcuts; other modes list
        // folders followed by files. A child's position therefore equals its index for drives and
        // folders, while files are shifted by the folder count.
        int count = (view as FileBrowserView).ItemParent.childCount;
        ButtonView clip;
        for (int i = count - 1; i >= 0; i--)
        {
            clip = (view as FileBrowserView).ItemParent.GetChild(i).GetComponent<ButtonView>();
            clip.button.onClick.RemoveAllListeners();
            GameObject.Destroy(clip.gameObject);
        }

        if (model.isRootPath)
        {
            for (int i = 0, imax = model.m_driveWithImages.Length; i < imax; i++)
            {
                clip = GetItem();
                // Shortcut entries carry a display label in showText; plain drives have an empty
                // one and show their text instead.
                if (model.m_driveWithImages[i].showText != string.Empty)
                {
                    clip.TextContent = model.m_driveWithImages[i].showText;
                }
                else
                {
                    clip.TextContent = model.m_driveWithImages[i].text;
                }
                clip.ImageSprite = model.m_driveWithImages[i].sprite;
                // The helper carries the item index into the model's click handler and into the
                // highlight; both of its handlers hang off the one button click event.
                ClickIndexHelper helper = clip.gameObject.AddComponent<ClickIndexHelper>();
                helper.index = i;
                // Handlers run in the order added, so the model records the selection before the
                // highlight enables OK.
                helper.onClick = model.DriveClick;
                helper.onClick += DirectorySelectHover;
                helper.onDoubleClick = model.DriveDoubleClick;
                clip.button.onClick.AddListener(helper.OnClick);
                clip.button.onClick.AddListener(helper.OnDoubleClick);
            }
        }
        else
        {
            for (int i = 0, imax = model.m_directoriesWithImages.Length; i < imax; i++)
            {
                clip = GetItem();
                clip.TextContent = model.m_directoriesWithImages[i].text;
                clip.ImageSprite = model.m_directoriesWithImages[i].sprite;
                ClickIndexHelper helper = clip.gameObject.AddComponent<ClickIndexHelper>();
                helper.index = i;
                helper.onClick = model.DirectoryClickCallback;
                helper.onClick += DirectorySelectHover;
                helper.onDoubleClick = model.DirectoryDoubleClickCallback;
                clip.button.onClick.AddListener(helper.OnClick);
                clip.button.onClick.AddListener(helper.OnDoubleClick);
            }

            // File indices restart at 0 to match the model's file array rather than the child
            // position; SelectHover maps them back.
            for (int i = 0, imax = model.m_filesWithImages.Length; i < imax; i++)
            {
                clip = GetItem();
                clip.TextContent = model.m_filesWithImages[i].text;
                clip.ImageSprite = model.m_filesWithImages[i].sprite;
                ClickIndexHelper helper = clip.gameObject.AddComponent<ClickIndexHelper>();
                helper.index = i;
                helper.onClick = model.FileClickCallback;
                helper.onClick += SelectHover;
                helper.onDoubleClick = model.FileDoubleClickCallback;
                if (!isCropTool)
                {
                    // Outside crop tool mode, a double click on a file also closes the browser
                    // after the model has reported it.
                    helper.onDoubleClick += () => DestroyView();
                }
                clip.button.onClick.AddListener(helper.OnClick);
                clip.button.onClick.AddListener(helper.OnDoubleClick);
            }
        }
    }

    /// <summary>
    /// 获取item
    /// </summary>
    private ButtonView GetItem()
    {
        // Each item is a clone of the Item template, parented without keeping world position and
        // appended at the end, so items appear in creation order.
        RectTransform rectTran = GameObject.Instantiate((view as FileBrowserView).Item.gameObject).transform as RectTransform;
        rectTran.SetParent((view as FileBrowserView).ItemParent, false);
        rectTran.SetAsLastSibling();
        rectTran.gameObject.SetActive(true);
        return rectTran.GetComponent<ButtonView>();
    }

    /// <summary>
    /// 更新路径面板
    /// </summary>
    private void FillScrollPath()
    {
        ScrollPathClear();

        // The last directory part goes into the fixed last Text child, and every earlier part gets
        // a clickable crumb. Crumbs are made from the deepest part down and each is inserted
        // first, so they end up in path order. Example: C:\Users\Pics splits into C:, Users and
        // Pics, so emax is 2; Users is made, then C: is placed before it, giving C:  >, Users  >,
        // Pics.
        int emax = model.m_currentDirectoryParts.Length - 1;
        TextView tv;
        ClickIndexHelper helper;
        for (int e = emax - 1; e >= 0; e--)
        {
            tv = GetPath();
            tv.TextContent = model.m_currentDirectoryParts[e] + "  >";
            helper = tv.gameObject.AddComponent<ClickIndexHelper>();
            // The crumb index is the part index, which PathClick turns into the number of levels
            // to climb.
            helper.index = e;
            helper.onClick = model.PathClick;
            tv.AddClickListener(helper.OnClick);
        }

        // The last child of PathParent is a fixed Text that holds the current folder name; the
        // strip is then scrolled fully right so that name stays visible.
        Text text = (view as FileBrowserView).PathParent.GetChild((view as FileBrowserView).PathParent.childCount - 1).GetComponent<Text>();
        text.text = model.m_currentDirectoryParts[model.m_currentDirectoryParts.Length - 1];
        (view as FileBrowserView).ScrollPath.horizontalNormalizedPosition = 1;
    }

    /// <summary>
    /// 获取存储的路径信息
    /// </summary>
    private TextView GetPath()
    {
        RectTransform rectTran = GameObject.Instantiate((view as FileBrowserView).PathText.gameObject).transform as RectTransform;
        rectTran.SetParent((view as FileBrowserView).PathParent, false);
        rectTran.SetAsFirstSibling();
        rectTran.gameObject.SetActive(true);
        return rectTran.GetComponent<TextView>();
    }

    /// <summary>
    /// 清理路径
    /// </summary>
    private void ScrollPathClear()
    {
        // The fixed last Text is reset to a placeholder, and every other child with a TextView,
        // meaning the crumbs made by GetPath, is destroyed.
        Text textC = (view as FileBrowserView).PathParent.GetChild((view as FileBrowserView).PathParent.childCount - 1).GetComponent<Text>();
        textC.text = ".../";

        int emax = (view as FileBrowserView).PathParent.childCount;
        TextView tp;
        for (int e = emax - 2; e >= 0; e--)
        {
            tp = (view as FileBrowserView).PathParent.GetChild(e).GetComponent<TextView>();
            if (tp)
            {
                GameObject.Destroy(tp.gameObject);
            }
        }
    }

    /// <summary>
    /// 返回根目录
    /// </summary>
    private void BackToRootDir()
    {
        // Switches the model into root mode with drives and shortcuts, then empties the breadcrumb
        // so no crumb points into the previous folder.
        model.BuildRootContent();
        FillScrollRect();
        ScrollPathClear();
    }

    /// <summary>
    /// Used for drive and folder clicks, whose index equals the child position; highlights that
    /// child only and enables OK.
    /// </summary>
    private void DirectorySelectHover(int index)
    {
        for (int i = 0; i < (view as FileBrowserView).ItemParent.childCount; i++)
        {
            if (i == index)
            {
                (view as FileBrowserView).ItemParent.GetChild(i).GetComponent<Image>().enabled = true;
            }
            else
            {
                (view as FileBrowserView).ItemParent.GetChild(i).GetComponent<Image>().enabled = false;
            }
        }
        (view as FileBrowserView).OK.button.interactable = true;
    }

    private void SelectHover(int index)
    {
        // File items follow the folder items, so file index i sits at child i plus the folder
        // count; e.g. with 3 folders, file 1 is child 4. The loop starts past the folders, so
        // folder highlights are not touched here.
        int m_directoriesWithImagesMax = model.m_directoriesWithImages.Length;
        for (int i = m_directoriesWithImagesMax; i < (view as FileBrowserView).ItemParent.childCount; i++)
        {
            if (i - m_directoriesWithImagesMax == index)
            {
                (view as FileBrowserView).ItemParent.GetChild(i).GetComponent<Image>().enabled = true;
            }
            else
            {
                (view as FileBrowserView).ItemParent.GetChild(i).GetComponent<Image>().enabled = false;
            }
        }
        (view as FileBrowserView).OK.button.interactable = true;
    }
}
