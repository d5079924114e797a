/*
 * Attaches a door-fitting model to a door once the door object under the plan's doorbox exists.
 * Each child of the model is moved onto every same-named door part, parented under it, and given
 * the model's animation clips. A fitting already on the door is torn down and removed from the
 * plan first, and the door's fittings string gets this item's id. Names of attached children go
 * into fittingsbyused so that a later fitting can find and destroy them.
 */
using System.Collections.Generic;
using UnityEngine;
using House.Wall;
using WELDAREX.Extand;
using System.Linq;
using Lanvafen.MelvoVio.Models;

class DoorFittings : DecorateItem
{
    /// <summary>
    /// Comma-terminated names of attached children, e.g. "handle,lock,"; ReplaceFitting of a later
    /// fitting reads it and skips the empty entry after the last comma.
    /// </summary>
    public string fittingsbyused = string.Empty;//门饰件数据集合
    public DoorFittings()
            : base()
    {

    }

    public override void InitItem(string hitobname, Vector3 angle, bool write, Vector3 pos)
    {
        base.InitItem(hitobname, angle, write, pos);
        itemtype = ItemType.im_fittings;
        Common.Coroutine(AddFittings((door) =>
        {
            if (FittingFilter(hitobname)) return;
            GameobjectManager.SwitchHightLight(false, () =>
            {
                ReplaceFitting(door);
                // Children are copied to a list first because reparenting them below changes
                // itemgameobj.transform's child set while it is being walked.
                List<Transform> childlist = new List<Transform>();
                foreach (Transform item in itemgameobj.transform)
                {
                    childlist.Add(item);
                }
                for (int i = 0; i < childlist.Count; i++)
                {
                    Transform item = childlist[i];
                    List<Transform> doorchildparts = Common.FindAllChild(door.transform, item.name);
                    foreach (var _attachpart in doorchildparts)
                    {
                        // Parts whose parent already has this name are pieces a fitting attached
                        // earlier, the same ones ReplaceFitting destroys, so only bare attach
                        // points receive the child; a child matching several points ends up under
                        // the last one but is recorded each time.
                        if (_attachpart.parent.name != item.name)
                        {
                            item.transform.position = _attachpart.position;
                            AnimationPre(_attachpart);
                            item.parent = _attachpart;
                            // A child without a Renderer is registered with the door's animation
                            // manager: the child itself when it has an Animation, otherwise the
                            // part it now hangs under.
                            if (!item.GetComponent<Renderer>())
                            {
                                if (item.GetComponent<Animation>())
                                {
                                    (door.GetComponent<DoorItem>().dooranim as MULAnimationManager).AddAnimobj(item.gameObject);//动画对象
                                }
                                else
                                {
                                    (door.GetComponent<DoorItem>().dooranim as MULAnimationManager).AddAnimobj(item.parent.gameObject);//动画对象
                                }
                            }
                            item.localEulerAngles = Vector3.zero;
                            fittingsbyused += item.name + ",";
                        }
                    }
                    // A child with no matching part on this door is hidden, not removed.
                    if (doorchildparts.Count == 0)
                    {
                        item.gameObject.SetActive(false);
                    }
                }
                // Only the first ';' segment is kept, and this id is appended when it holds
                // exactly two entries: "a,b;c" becomes "a,b,<itemid>;", while "a,b,x" stays
                // unchanged.
                var data = door.GetComponent<BaseItemComponent>().decitem.fittingslist;
                data = data.Split(';')[0];//替换返回之前的数据
                if (data.Split(',').Length == 2)//防止重复替换
                    door.GetComponent<BaseItemComponent>().decitem.fittingslist = data + "," + itemid + ";";
                return null;
            });
        }));
    }

    /// <summary>
    /// 过滤饰件
    /// </summary>
    private bool FittingFilter(string hitobname)
    {
        if (hitobname.Contains("doorbox"))
        {
            var door = GameObject.Find(hitobname);
            var doorfittings =
                door.transform.GetChild(0).GetComponent<BaseItemComponent>().decitem.Decodata.fittingslist;
            if (string.IsNullOrEmpty(doorfittings))//未拖动门的时候不能放置门饰件
            {
                GameObject.DestroyObject(itemobj);
                return true;
            }
        }
        return false;

    }

    /// <summary>
    /// 动画处理
    /// </summary>
    /// <param name="attchpart">绑定父对象</param>
    private void AnimationPre(Transform attchpart)
    {
        // The old Animation is destroyed immediately rather than at frame end, so the component
        // added next is the only one on the part.
        if (attchpart.GetComponent<Animation>())
        {
            GameObject.DestroyImmediate(attchpart.GetComponent<Animation>());
        }
        var _anim = attchpart.gameObject.AddComponent<Animation>();
        _anim.clip = itemgameobj.GetComponent<Animation>().clip;
        // Clips are looked up by the names "01", "02", ... up to the clip count, and names that
        // are not found are skipped.
        for (int j = 0; j < itemgameobj.GetComponent<Animation>().GetClipCount(); j++)
        {
            AnimationClip clip = itemgameobj.GetComponent<Animation>().GetClip("0" + (j + 1));
            if (clip)
                _anim.AddClip(clip, clip.name);
        }
    }

    /// <summary>
    /// 替换饰件
    /// </summary>
    /// <param name="door"></param>
    private void ReplaceFitting(GameObject door)
    {
        var value = door.GetComponent<BaseItemComponent>().decitem;
        var oldfitting = value.GetOldFitting();
        // Nothing is torn down when the door has no previous fitting or the previous one is this
        // item.
        if (string.IsNullOrEmpty(oldfitting)) return;
        if (oldfitting != this.itemid)
        {
            var olddeitem = this.decorateplan.FindAItem(oldfitting);
            if (olddeitem == null) return;
            foreach (var fitname in (olddeitem as DoorFittings).fittingsbyused.Split(','))
            {
                if (string.IsNullOrEmpty(fitname)) continue;
                var findfittingparts = Common.FindAllChild(door.transform, fitname);
                for (int k = 0; k < findfittingparts.Count; k++)
                {
                    // Only pieces whose parent shares their name are destroyed, matching how
                    // InitItem parents each child under a same-named part.
                    if (findfittingparts[k].parent.name == fitname)
                    {
                        (door.GetComponent<DoorItem>().dooranim as MULAnimationManager).DelAnimobj(findfittingparts[k].gameObject);//动画对象
                        GameObject.Destroy(findfittingparts[k].gameObject);
                    }
                }
            }
            decorateplan.DeleteAItem((o) => { decorateplan.DeleteAItem(olddeitem); });
            value.fittingslist = value.fittingslist.Replace(oldfitting, this.itemid);
        }


    }
    /// <summary>
    /// 禁止门饰件旋转
    /// </summary>
    public override void DecorateRotate()
    {
    }

    //加载饰件
    System.Collections.IEnumerator AddFittings(System.Action<GameObject> act)
    {
        GameObject door = null;
        // Polls once per frame until the door exists, then lets three more frames pass before
        // handing it to the callback.
        while (door == null)
        {
            yield return null;
            door = this.FindPlanObj(itemframe, "doorbox").FindChild("door");
        }
        yield return null;
        yield return null;
        yield return null;
        act(door);
    }

    public override void RenewDecorate()
    {
    }

    public override bool PreBuild(GameObject attchob, int layer)
    {
        // Returns false only when the base check passes and the target is a doorbox; every other
        // case returns true.
        if (base.PreBuild(attchob, layer) && attchob.name.Contains("doorbox"))
        {
            return false;
        }
        return true;
    }

    public override void InitItemData(GoodsItem goods, GameObject attchob, int layer, bool replace)
    {
        base.InitItemData(goods, attchob, layer, replace);
        itemroomname = attchob.GetComponentInParent<BaseItemComponent>().roomid;
    }
}
