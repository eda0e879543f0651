using System;
using UnityEngine;

namespace FrameWork
{
    /// <summary>
    /// GameObject扩展方法
    /// </summary>
    public static class GoExtension
    {
        /// <summary>
        /// The GameObject is ignored; the action runs once after the delay through Timer, so it is
        /// not tied to this object's lifetime.
        /// </summary>
        public static void callDelay(this GameObject go, Action complete, float delay) { Timer.create(complete, delay, true, 1, null); }

        /// <summary>
        /// 获取或者添加组件
        /// </summary>
        public static T addCmpt<T>(this GameObject go) where T : Component
        {
            // Returns the existing component when there is one, so calling this repeatedly never
            // adds duplicates.
            T com = go.GetComponent<T>();
            if (com == null)
            {
                com = go.AddComponent<T>();
            }
            return com;
        }

        #region GameObject
        /// <summary>
        /// 查找子对象（通过路径查找）
        /// </summary>
        /// <param name="path">对象路径</param>
        /// <returns>游戏对象</returns>
        public static GameObject F(this GameObject go, string path) { return TransExtension.F(go.transform, path); }
        /// <summary>
        /// 查找子对象组件（通过路径查找）
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <param name="path">对象路径</param>
        /// <returns>组件</returns>
        public static T F<T>(this GameObject go, string path) where T : Component { return TransExtension.F<T>(go.transform, path); }
        /// <summary>
        /// 从自身获取组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T Get<T>(this GameObject go) where T : Component { return go.GetComponent<T>(); }
        /// <summary>
        /// 从每一个子对象中获取组件，只找符合的第一个组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T GetChild<T>(this GameObject go) where T : Component { return go.GetComponentInChildren<T>(); }

        /// <summary>
        /// 从每一个子对象中获取组件，返回所有符合的组件，返回结果为数组类型
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T[] GetChildren<T>(this GameObject go) where T : Component { return go.GetComponentsInChildren<T>(); }
        /// <summary>
        /// 从父对象中获取组件，只找符合的第一个组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T GetParent<T>(this GameObject go) where T : Component { return go.gameObject.GetComponentInParent<T>(); }
        /// <summary>
        /// 从同级对象中获取组件，只获取第一个组件，若自身也有此组件，并不会获取自身的此组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T GetSibling<T>(this GameObject go) where T : Component { return go.transform.GetSibling<T>(); }

        /// <summary>
        /// 从同级对象中获取组件，可以返回所有此组件组成的数组，若自身也有此组件，并不会获取自身的此组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T[] GetSiblings<T>(this GameObject go) where T : Component { return go.transform.GetSiblings<T>(); }

        /// <summary>
        /// 判断自身是否含有这个组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns></returns>
        public static bool H<T>(this GameObject go) where T : Component { return go.GetComponent<T>() != null; }
        /// <summary>
        /// 获取子对象是否存在
        /// </summary>
        /// <param name="childName">子对象名字</param>
        /// <returns></returns>
        public static bool H(this GameObject go, string childName) { return go.transform.Find(childName) != null; }
        #endregion GameObject
    }
}
