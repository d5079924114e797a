/*
 * Extension methods for Unity objects and rects. The GameObject helpers find, create, reparent or
 * destroy children and components, walk up the hierarchy by name or layer, and attach a
 * bounding-box drawer. The Rect helpers offset, scale and parse rectangles, and a debug helper
 * joins values into one log line. The helpers share no state. The GameObject ones act on
 * go.transform and the scene, while the Rect ones change the value copy they receive and return
 * it. ExResources holds only one static instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace WELDAREX.Extand
{
    public static class ExDebug
    {
        /// <summary>
        /// Appends every element followed by the separator ,,, including after the last one, so {1,
        /// "a"} logs as 1,,,a,,, in a single Debug.Log call. The debug receiver itself is not read.
        /// </summary>
        public static void Log(this Debug debug,object[] ob)
        {
            string tem = string.Empty;
            foreach (var item in ob)
            {
                tem += item + ",,,";
            }
            Debug.Log(tem);
        }
    }

    /// <summary>
    /// GameObject扩展
    /// </summary>
    public static class ExGameObject
    {
        /// <summary>
        /// 获取位置
        /// </summary>
        /// <param name="go"></param>
        /// <returns></returns>
        public static Vector3 Pos(this GameObject go)
        {
            return go.transform.position;
        }

        /// <summary>
        /// 添加父物体
        /// </summary>
        /// <param name="go"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static GameObject Parent(this GameObject go,string name)
        {
            // Reparents through a scene-wide GameObject.Find lookup, so the named object has to be
            // found, and a path such as Main/Cube is accepted. Returns go itself so calls can
            // chain, as Map_Side.DrawSide does.
            go.transform.parent = GameObject.Find(name).transform;
            return go;
        }
        /// <summary>
        /// 添加子物体
        /// </summary>
        /// <param name="go"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static GameObject NewChild(this GameObject go, string name)
        {
            // The object initializer sets the parent right after creation, so the child starts
            // under go. The new child is returned, not go.
            var child = new GameObject(name) { transform = { parent = go.transform } };
            return child;
        }

        public static GameObject Child(this GameObject go, string name)
        {
            // Get-or-create: transform.Find searches go's direct children. When nothing matches, a
            // child with that name is made under go, so the result is never null.
            Transform t = go.transform.Find(name);
            if (!t)
            {
                t = new GameObject(name).transform;
                t.parent = go.transform;
            }
            return t.gameObject;
        }

        public static GameObject FindChild(this GameObject go, string name)
        {
            // Returns null instead of failing when no direct child has that name. On a hit, Find
            // runs twice.
            if(go.transform.Find(name))
                return go.transform.Find(name).gameObject;
            return null;
        }

        public static List<Transform> FindAllChildren(this GameObject go, string name)
        {
            return Common.FindAllChild(go.transform, name);
        }

        public static GameObject FindInChildren(this GameObject go, string name)
        {
            // Unity's bool conversion of the Transform returned by Common.FindChild decides
            // between its GameObject and null.
            Transform t = Common.FindChild(go.transform, name);
            return (t)?t.gameObject:null;
        }
        /// <summary>
        /// 更改子物体的父物体
        /// </summary>
        /// <param name="go"></param>
        /// <param name="parent"></param>
        public static void ChangeChildrenParent(this GameObject go,Transform parent)
        {
            // Children are copied out first because each reparenting removes one from
            // go.transform, which shifts the indices and count that GetChild relies on. Moving
            // them inside the index loop would skip every second child.
            Transform[] ts = new Transform[go.transform.childCount];
            for (int i = 0; i < go.transform.childCount; i++)
            {
                ts[i] = go.transform.GetChild(i);
            }
            foreach (var tm in ts)
            {
                // The children move to the parent argument.
                tm.parent = parent;
            }
        }

        public static GameObject GetParentWithName(this GameObject go ,string name)
        {
            // Walks upward recursively. A matching parent is returned, and the walk ends with null
            // once the parent is the root, so the root's name is still tested first. Example: in
            // A/B/C, called on C with name A, B fails, then from B the parent A matches, and A is
            // returned.
            if (go.transform.parent.name == name)
            {
                go = go.transform.parent.gameObject;
            }
            else
            {
                if (go.transform.parent == go.transform.root)
                { return null; }
                else
                {
                    go = GetParentWithName(go.transform.parent.gameObject, name);
                }
            }

            return (go == null) ? null : go;
        }
        /// <summary>
        /// The loop starts at go itself and stops before the root, overwriting go at each match, so
        /// the match nearest the root wins and go comes back unchanged with no match. Example:
        /// R/A/B/C with A and C on layer 8, called on C, returns A.
        /// </summary>
        public static GameObject GetParentWithLayer(this GameObject go, int layer)
        {
            for (Transform g = go.transform; g != go.transform.root; g = g.transform.parent)
            {
                if (g.gameObject.layer == layer)
                {
                    go = g.gameObject;
                }
            }
            return go;
        }

        public static void DestroyChildren(this GameObject go)
        {
            // Object.Destroy is deferred to the end of the frame, so the children stay in place
            // while go.transform is being enumerated.
            foreach (Transform t in go.transform)
            {
                UnityEngine.Object.Destroy(t.gameObject);
            }
        }

        /// <summary>
        /// 销毁组建
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="go"></param>
        public static void ExDestroyComponent<T>(this GameObject go) where T : UnityEngine.Object
        {
            if (go.GetComponent<T>())
                UnityEngine.Object.Destroy(go.GetComponent<T>());
        }

        /// <summary>
        /// 移除后重新添加组建
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="go"></param>
        /// <returns></returns>
        public static T ExRenewComponent<T>(this GameObject go) where T : Component
        {
            // The old component is removed at once, so a type that allows only one per object
            // can be added again.
            if (go.GetComponent<T>())
                UnityEngine.Object.DestroyImmediate(go.GetComponent<T>());
            return go.AddComponent<T>();
        }

        /// <summary>
        /// 获取组建并确认它存在，不存在则返回null
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="go"></param>
        /// <returns></returns>
        public static T ExGetComponent<T>(this GameObject go) where T : UnityEngine.Object
        {
            // default(T) is null here because T is a reference type, so a missing component comes
            // back as null.
            if (go.GetComponent<T>())
                return go.GetComponent<T>();
            return default(T);
        }
        /// <summary>
        /// 无则创建，有则返回
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="go"></param>
        /// <returns></returns>
        public static T EXCreateComponent<T>(this GameObject go) where T : Component
        {
            // Get-or-add: at most one component is added per call, and an existing one is returned
            // unchanged. DrawBox relies on this to reuse a DrawBoundBox already on the object
            // before calling InitBound.
            if (!go.GetComponent<T>())
                return go.AddComponent<T>();
            return go.GetComponent<T>();
        }

        /// <summary>
        /// 画出包围盒
        /// </summary>
        public static DrawBoundBox DrawBox(this GameObject go, Vector3 center, Vector3 size)
        {
            DrawBoundBox box = go.EXCreateComponent<DrawBoundBox>();
            box.InitBound(center, size);
            return box;
        }
    }
    public static class ExRect
    {
        /// <summary>
        /// 增加x， y位置
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static Rect AddRect(this Rect r1, Rect r2)
        {
            // Only the position is offset, and the size comes from r1. Example: (1,2,10,10) with
            // (3,4,5,5) gives (4,6,10,10).
            return new Rect(r1.x + r2.x, r1.y + r2.y, r1.width, r1.height);
        }
        /// <summary>
        /// 增加x，y的位置，和width，height
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static Rect AddRect1(this Rect r1, Rect r2)
        {
            // Example: (1,2,10,10) with (3,4,5,5) gives (4,6,15,15).
            return new Rect(r1.x + r2.x, r1.y + r2.y, r1.width + r2.width, r1.height + r2.height);
        }
        /// <summary>
        /// 保持长宽不变，设置rect的x，y的位置
        /// </summary>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <returns></returns>
        public static Rect SetRectPos(this Rect r1, Rect r2)
        {
            // Rect is a struct, so r1 is a copy and the caller sees the change only through the
            // returned value. The same holds for the Rect methods below.
            r1.x = r2.x;
            r1.y = r2.y;
            return r1;
        }
        /// <summary>
        /// 转化字符串
        /// </summary>
        /// <param name="rc"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Rect Str2Rect(this Rect rc, string s)
        {
            // Expects four comma-separated integers x,y,w,h, so "10,20,30,40" gives a rect at
            // (10,20) sized 30 by 40. Fewer than four parts or a non-integer part such as 1.5
            // falls into the catch and yields an all-zero Rect. Parts after the fourth are
            // ignored, and the receiver's values never survive.
            if (s == null || s == string.Empty) return new Rect();
            try
            {
                string[] rect = s.Split(",".ToCharArray());
                rc.x = int.Parse(rect[0]);
                rc.y = int.Parse(rect[1]);
                rc.width = int.Parse(rect[2]);
                rc.height = int.Parse(rect[3]);
            }
            catch
            {
                rc = new Rect();
            }
            return rc;
        }
        /// <summary>
        /// 乘法。w，h
        /// </summary>
        /// <param name="rc"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public static Rect RectMul(this Rect rc, float time)
        {
            // Scales the size only: (2,3,10,20) times 0.5 gives (2,3,5,10).
            rc.width *= time;
            rc.height *= time;
            return rc;
        }
        /// <summary>
        /// 乘法。x,y,w,h
        /// </summary>
        /// <param name="rc"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public static Rect RectMul1(this Rect rc, float time)
        {
            // Scales the position too: (2,3,10,20) times 0.5 gives (1,1.5,5,10).
            rc.x *= time;
            rc.y *= time;
            rc.width *= time;
            rc.height *= time;
            return rc;
        }
    }

    class ExResources
    {
        private ExResources()
        {
  
        }
        /// <summary>
        /// The private constructor plus this static readonly field make Instance the only object of
        /// the class. It has no other members.
        /// </summary>
        public static readonly ExResources Instance = new ExResources();
    }
}
