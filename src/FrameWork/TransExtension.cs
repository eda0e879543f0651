/*
 * Extension methods on Transform. They find objects and components by path, by place in the
 * hierarchy or by a recursive name search. They also overwrite one axis of a position or rotation,
 * set a layer over a whole subtree, and reparent while keeping or resetting the local pose. The
 * GameObject and MonoBehaviour extension classes pass their path lookups and sibling searches on
 * to these methods through the object's transform. Nothing here keeps state of its own.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace FrameWork
{
    /// <summary>
    /// Transform扩展方法
    /// </summary>
    public static class TransExtension
    {
        /// <summary>
        /// 获取或者添加组件
        /// </summary>
        public static T addCmpt<T>(this Transform trans) where T : Component
        {
            // Only this GameObject is checked, so a T on a child does not count; at most one
            // component is added per call.
            T com = trans.GetComponent<T>();
            if (com == null)
            {
                com = trans.gameObject.AddComponent<T>();
            }
            return com;
        }

        #region 变换
        #region 查
        /// <summary>
        /// 查找子对象（通过路径查找）
        /// </summary>
        /// <param name="path">对象路径</param>
        /// <returns>游戏对象</returns>
        public static GameObject F(this Transform trans, string path)
        {
            // Transform.Find takes a path relative to this transform with slashes between names,
            // such as "Panel/Button", and gives null when nothing matches; the null is returned,
            // not thrown.
            Transform child = trans.Find(path);
            if (child != null) return child.gameObject;
            return null;
        }
        /// <summary>
        /// 查找子对象组件（通过路径查找）
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <param name="path">对象路径</param>
        /// <returns>组件</returns>
        public static T F<T>(this Transform trans, string path) where T : Component
        {
            Transform child = trans.Find(path);
            // Null either when the path finds no child or when that child has no T.
            if (child != null) return child.gameObject.GetComponent<T>();
            return null;
        }
        /// <summary>
        /// 从自身获取组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T Get<T>(this Transform trans) where T : Component { return trans.gameObject.Get<T>(); }
        /// <summary>
        /// 从每一个子对象中获取组件，只找符合的第一个组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T GetChild<T>(this Transform trans) where T : Component { return trans.gameObject.GetComponentInChildren<T>(); }

        /// <summary>
        /// 从每一个子对象中获取组件，返回所有符合的组件，返回结果为数组类型
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T[] GetChildren<T>(this Transform trans) where T : Component { return trans.gameObject.GetComponentsInChildren<T>(); }
        /// <summary>
        /// 从父对象中获取组件，只找符合的第一个组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T GetParent<T>(this Transform trans) where T : Component { return trans.gameObject.GetComponentInParent<T>(); }
        /// <summary>
        /// 从同级对象中获取组件，只获取第一个组件，若自身也有此组件，并不会获取自身的此组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T GetSibling<T>(this Transform trans) where T : Component { return trans.GetSiblings<T>().FirstOrDefault(); }

        /// <summary>
        /// 从同级对象中获取组件，可以返回所有此组件组成的数组，若自身也有此组件，并不会获取自身的此组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T[] GetSiblings<T>(this Transform trans) where T : Component { return Array.FindAll(trans.parent.GetComponentsInChildren<T>(), c => c.transform != trans && c.transform != trans.parent); }

        /// <summary>
        /// 从同级对象获取组件，并排除子对象中的组件，获取父对象下第一个此组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T GetSiblingWithoutChildren<T>(this Transform trans) where T : Component
        {
            // Walks only the parent's direct children, unlike GetSiblings, which scans the
            // parent's whole subtree. The first child other than trans that has a T wins, in
            // hierarchy order. trans must have a parent.
            foreach (Transform child in trans.parent)
            {
                if (child != trans && child.GetComponent<T>() != null)
                    return child.GetComponent<T>();
            }
            return null;
        }
        /// <summary>
        /// 从同级对象获取组件，并排除子对象中的组件，获取父对象下所有此组件组成的数组
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件数组</returns>
        public static T[] GetSiblingsWithoutChildren<T>(this Transform trans) where T : Component
        {
            // Same direct-child walk as GetSiblingWithoutChildren, but every match is collected;
            // an empty array comes back when no sibling has a T.
            List<T> Ts = new List<T>();
            foreach (Transform child in trans.parent)
            {
                if (child != trans && child.GetComponent<T>() != null)
                    Ts.Add(child.GetComponent<T>());
            }
            return Ts.ToArray();
        }

        /// <summary>
        /// 判断是否含有这个组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns></returns>
        public static bool H<T>(this Transform t) where T : Component { return t.Get<T>() != null; }
        /// <summary>
        /// 判断子对象是否存在
        /// </summary>
        /// <param name="childName">子对象名字</param>
        /// <returns></returns>
        public static bool H(this Transform t, string childName) { return t.Find(childName) != null; }
        #endregion 查

        #region 改
        #region 局部
        /// <summary>
        /// index picks the axis through Vector3's indexer: 0 is x, 1 is y, 2 is z, and any other
        /// value throws. The vector is copied out, edited and written back because localPosition
        /// hands out a copy; CLP(1, 5f) on (2, 3, 4) gives (2, 5, 4).
        /// </summary>
        public static void CLP(this Transform t, int index, float value) { Vector3 pos = t.localPosition; pos[index] = value; t.localPosition = pos; }
        /// <summary>
        /// Same axis rule as CLP, applied to local Euler angles in degrees; the other two angles
        /// keep the values Unity reports for them.
        /// </summary>
        public static void CLR(this Transform t, int index, float value) { Vector3 angles = t.localEulerAngles; angles[index] = value; t.localEulerAngles = angles; }
        #endregion

        #region 世界
        /// <summary>
        /// World-space forms of CLP and CLR: the axis is replaced in world coordinates, so the
        /// local values that result depend on every parent's transform.
        /// </summary>
        public static void CGP(this Transform t, int index, float value) { Vector3 pos = t.position; pos[index] = value; t.position = pos; }
        public static void CGR(this Transform t, int index, float value) { Vector3 angles = t.eulerAngles; angles[index] = value; t.eulerAngles = angles; }
        #endregion

        /// <summary>
        /// 设置层级
        /// </summary>
        /// <param name="layer">层的int值</param>
        public static void setLayer(this Transform ts, int layer)
        {
            // Sets this object's layer, then recurses depth-first into each child, so the whole
            // subtree ends on the same layer.
            ts.gameObject.layer = layer;
            foreach (Transform child in ts) child.setLayer(layer);
        }
        #endregion 改

        #region 增

        /// <summary>
        /// 设置父级
        /// </summary>
        /// <param name="useOrig">是否使用以前变化</param>
        public static void setParent(this GameObject o, Transform parent, bool useOrig = true)
        {
            // The local pose is saved before reparenting because SetParent keeps the world pose by
            // default and rewrites the local values to match it.
            Transform form = o.transform;
            Vector3 scale = form.localScale;
            Vector3 rotation = form.localEulerAngles;
            Vector3 pos = form.localPosition;

            form.SetParent(parent);//赋予父亲

            // With useOrig, the old local offset, rotation and scale are applied again under the
            // new parent. Otherwise the object snaps to the parent's origin with no rotation and
            // unit scale.
            if (useOrig)
            {
                //使用原始的变换
                form.localPosition = pos;
                form.localEulerAngles = rotation;
                form.localScale = scale;
            }
            else
            {
                //使用默认的变换参数
                form.localPosition = Vector3.zero;
                form.localEulerAngles = Vector3.zero;
                form.localScale = Vector3.one;
            }
        }
        #endregion 增

        #region 查二
        /// <summary>
        /// 递归查找子节点
        /// </summary>
        /// <param name="t">父节点根对象</param>
        /// <param name="childName">子节点对象名</param>
        public static Transform FCBN(this Transform t, string childName)
        {
            Transform found = null;
            // Depth-first search. It checks each child's name before descending into it and
            // finishes that child's whole subtree before moving to the next child. The starting
            // transform's own name is never checked. With children A, which holds a descendant X,
            // and a direct child X after A, the X under A is returned.
            foreach (Transform f in t)
            {
                if (f.name.Equals(childName))
                {
                    return f;//查找本节点
                }

                found = FCBN(f, childName);

                if (found != null)
                {
                    return found;//如果结果不为空，说明已经查找到，直接返回
                }
            }
            return null;
        }
        #endregion
        #endregion 变换
    }
}
