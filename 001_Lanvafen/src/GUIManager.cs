/*
 * Keeps one instance of each UI prefab, keyed by its Resources path. Load reuses a live cached
 * instance, or it instantiates the prefab under the UI manager's back layer, applies the current
 * language and caches it; in both cases the args go to its IGUIControl, if it has one. Hide and
 * Show only change active state, while Close destroys the instance and drops the key so the next
 * Load builds a new one.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIManager
{
    private static readonly Dictionary<string, GameObject> uiObjects = new Dictionary<string, GameObject>();

    public static Dictionary<string, GameObject> UIViews
    {
        get { return uiObjects; }
    }

    public static IGUIControl Load(string path, params object[] args)
    {
        IGUIControl ctrl = null;
        // A destroyed object tests false, so the else branch makes a new instance for the key.
        if (uiObjects.ContainsKey(path) && uiObjects[path])
        {
            if (!uiObjects[path].activeSelf)
            {
                uiObjects[path].SetActive(true);
            }
            ctrl = uiObjects[path].GetComponent<IGUIControl>();
            if (ctrl != null)
            {
                ctrl.PassValue(args);
            }
            return ctrl;
        }
        else
        {
            // Instantiate throws if no prefab exists at the path. The clone's name is reset to the
            // prefab's, which drops Unity's "(Clone)" suffix.
            var originObject = Resources.Load<GameObject>(path);
            GameObject item = UnityEngine.GameObject.Instantiate(originObject) as GameObject;
            item.name = originObject.name;
            item.transform.SetParent(Singleton<UIManager>.Instance.uiBack, false);
            LanguageHelper.ChangeLauguage(item.transform);
            ctrl = item.GetComponent<IGUIControl>();
            if (ctrl != null)
            {
                ctrl.PassValue(args);
            }
            uiObjects [path] = item;
            return ctrl;
        }
    }
    public static IGUIControl Get(string path)
    {
        if (uiObjects.ContainsKey(path))
        {
            return uiObjects [path].GetComponent<IGUIControl>();
        }
        else {
            return null;
        }
    }
    public static void Hide(string path)
    {
        if (uiObjects.ContainsKey(path))
        {
            uiObjects [path].SetActive(false);
        }
    }

    public static void Show(string path)
    {
        if (uiObjects.ContainsKey(path))
        {
            uiObjects [path].SetActive(true);
        }
    }

    public static void Close(string path)
    {
        if (uiObjects.ContainsKey(path))
        {
            Object.Destroy(uiObjects [path]);
            uiObjects.Remove(path);
        }
    }
}
