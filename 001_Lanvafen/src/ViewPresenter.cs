/*
 * Base for UI views. It caches the RectTransform and drives a show, animate and hide state machine
 * over optional DOTween tweens. Editor helpers fill public widget fields from children with
 * matching names. Unity's Awake, Start, OnValidate and OnDestroy are private here and call the
 * virtual When* hooks, which subclasses override. While a tween plays, state is Animation.
 * CanvasGroup raycast blocking is switched so a hidden view ignores input. Callbacks run when the
 * tween completes, or at once when no active tween is set.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class ViewPresenter : MonoBehaviour, IUIBehaviour
{
	/// <summary>
	/// The m_transform.
	/// </summary>
	protected RectTransform m_transform;

    /// <summary>
    /// The view group.
    /// </summary>
    private CanvasGroup viewGroup;

	public UIState state = UIState.None;

    /// <summary>
    /// Subclasses assign these tweens. A null or killed tween makes the matching method finish
    /// immediately.
    /// </summary>
    protected Tween ShowTween;

    protected Tween PlayTween;

    protected Tween HideTween;

    public RectTransform MyTransform
    {
        get
        {
            return m_transform;
        }
    }

    /// <summary>
    /// Gets or adds a CanvasGroup on first use, so reads never return null. Awake, by contrast,
    /// only fetches an existing one.
    /// </summary>
    public CanvasGroup ViewGroup
    {
        get
        {
            if (viewGroup == null)
            {
                viewGroup = gameObject.GetComponent<CanvasGroup>();
            }

            if (viewGroup == null)
            {
                viewGroup = gameObject.AddComponent<CanvasGroup>();
            }
            return viewGroup;
        }
    }

    /// <summary>
    /// Sets state to Load and runs LanguageHelper.ChangeLauguage on this transform before
    /// WhenAwake, so subclass setup runs afterwards.
    /// </summary>
    private void Awake()
    {
        this.m_transform = this.transform as RectTransform;

        viewGroup = GetComponent<CanvasGroup>();

        state = UIState.Load;

        LanguageHelper.ChangeLauguage(this.transform, null);

        WhenAwake();
    }

    private void Start()
    {
        WhenStart();
    }

    /// <summary>
    /// Runs in the editor when values change. It refreshes m_transform and fills widget fields that
    /// are still null from matching children.
    /// </summary>
    private void OnValidate()
    {
        m_transform = this.transform as RectTransform;

        WhenValidate();

        AutoPopulateDeclaredUIs();
    }

    private void OnDestroy()
    {
        WhenDestroy();
    }

	protected virtual void WhenAwake()
	{
	}

    protected virtual void WhenStart()
    {
       
    }

	protected virtual void WhenValidate ()
	{
	}

	protected virtual void WhenDestroy ()
	{
	}

    public enum UIState
    {
        None,
        Load,
        Show,
        Animation,
        Hide,
    }

    /// <summary>
    ///  Show Initial UI.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public virtual void Show(Action callback = null)
    {
        // Activates the object before playing so the tween can run. Raycast blocking is turned
        // back on only when the tween completes, so clicks during the entrance after a Hide are
        // not received. With no active ShowTween, everything including the callback runs
        // synchronously.
        state = UIState.Animation;

        if (!m_transform.gameObject.activeSelf)
        {
            m_transform.gameObject.SetActive(true);
        }

        // DOTween's OnComplete replaces any earlier completion handler, so if Show is called again
        // while the tween plays, only the latest callback runs.
        if (ShowTween != null && ShowTween.IsActive())
        {
            ShowTween.Play().OnComplete(delegate
            {
                state = UIState.Show;

                ViewGroup.blocksRaycasts = true;

                if (callback != null)
                {
                    callback();
                }
            });
        }
        else
        {
            state = UIState.Show;

            ViewGroup.blocksRaycasts = true;

            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// With no tween, state is left untouched, so calling this while hidden does not mark the view
    /// as shown. With a tween, state ends as Show whatever it was before.
    /// </summary>
    public virtual void Animation(Action callback = null)
    {
        if (PlayTween != null && PlayTween.IsActive())
        {
            state = UIState.Animation;

            PlayTween.Play().OnComplete(delegate
            {
                state = UIState.Show;

                if (callback != null)
                {
                    callback();
                }
            });
        }
        else
        {
            if (callback != null)
            {
                callback();
            }
        }
    }

    public virtual void Hide(Action callback = null)
    {
        // Only a view in Show state hides. From Load, Animation or Hide it just runs the callback.
        // So a Hide during a Show tween is ignored, and the view ends up shown.
        if (state != UIState.Show)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }

        // Raycasts are cut before the tween so clicks cannot land on a closing view.
        ViewGroup.blocksRaycasts = false;

        state = UIState.Animation;

        if (HideTween != null && HideTween.IsActive())
        {
            HideTween.Play().OnComplete(delegate
            {
                state = UIState.Hide;

                m_transform.gameObject.SetActive(false);

                if (callback != null)
                {
                    callback();
                }
            });
        }
        else
        {
            state = UIState.Hide;

            ViewGroup.blocksRaycasts = false;

            m_transform.gameObject.SetActive(false);

            if (callback != null)
            {
                callback();
            }
        }
    }

    /// <summary>
    /// Switches visibility immediately, with no tween and no callback, and forces state to Show or
    /// Hide.
    /// </summary>
    public virtual void Active(bool active)
    {
        ViewGroup.blocksRaycasts = active;

        m_transform.gameObject.SetActive(active);

        state = active ? UIState.Show : UIState.Hide;
    }

    [ContextMenu("auto populate widgets")]
	public void AutoPopulateDeclaredUIContextMenu ()
	{
		AutoPopulateDeclaredUIs();
	}

    [ContextMenu("Snap")]
    public void Snap()
    {
        // Editor command that sizes the view to the texture of the first child named Background,
        // else Image, else RawImage, ignoring case. That child needs the matching component with a
        // sprite or texture assigned. Example: a 256x128 texture sets sizeDelta to (256, 128).
        this.m_transform = this.transform as RectTransform;

        Transform background = GetChildRecursive(m_transform, "Background");

        if (background)
        {
            Image bgImage = background.gameObject.GetComponent<Image>();

            this.m_transform.sizeDelta = new Vector2(bgImage.sprite.texture.width, bgImage.sprite.texture.height);
        }
        else
        {
            Transform image = GetChildRecursive(m_transform, "Image");
            if (image)
            {
                Image im = image.gameObject.GetComponent<Image>();

                this.m_transform.sizeDelta = new Vector2(im.sprite.texture.width, im.sprite.texture.height);
            }
            else
            {
                Transform rImage = GetChildRecursive(m_transform, "RawImage");
                if (rImage)
                {
                    RawImage rim = rImage.gameObject.GetComponent<RawImage>();

                    this.m_transform.sizeDelta = new Vector2(rim.texture.width, rim.texture.height);
                }
            }
        }
    }

    private void AutoPopulateDeclaredUIs()
    {
        // For each public UIBehaviour or ViewPresenter field, finds a child with the field's name
        // ignoring case and assigns its component of the field's type. This happens only while the
        // field is null, so manual assignments are kept. If the child lacks that component, the
        // field stays null.
        foreach (FieldInfo item in GetDeclaredUIs())
        {
            Transform childTransform = GetChildRecursive(transform, item.Name);

            if (childTransform == null)
            {
                continue;
            }
            if (item.GetValue(this) == null)
            {
                item.SetValue(this, childTransform.GetComponent(item.FieldType));
            }
        }
    }

    private IEnumerable<FieldInfo> GetDeclaredUIs()
    {
        // FlattenHierarchy affects only static members. With Instance it returns public instance
        // fields, including inherited ones.
        return from m in
            GetType().GetFields(
            (BindingFlags)(
            BindingFlags.Public |
            BindingFlags.FlattenHierarchy |
            BindingFlags.Instance))
               where typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(m.FieldType) || typeof(ViewPresenter).IsAssignableFrom(m.FieldType)
               select m;
    }

    private static Transform GetChildRecursive(Transform trans, string name)
    {
        // Compares upper-cased names and returns the first match in GetComponentsInChildren order.
        // That order starts with trans itself and includes inactive children. For example, a field
        // named text matches a child called Text.
        name = name.ToUpper();

        Component[] comps = trans.GetComponentsInChildren(typeof(Transform), true);
        foreach (Transform ts in comps)
        {
            string name_ = ts.name.ToUpper();

            if (name_ == name)
            {
                return ts;
            }
        }
        return null;
    }
}
