using System;
using UnityEngine;

namespace FrameWork
{
    /// <summary>
    /// MonoBehavior扩展方法
    /// </summary>
    public static class MonoExtension
    {
        /// <summary>
        /// The MonoBehaviour is ignored, so the callback still fires after the behaviour is
        /// destroyed.
        /// </summary>
        public static void callDelay(this MonoBehaviour behaviour, Action complete, float delay) { Timer.create(complete, delay, true, 1, null); }
        /// <summary>
        /// 获取或者添加组件
        /// </summary>
        public static T addCmpt<T>(this MonoBehaviour mono) where T : Component
        {
            // Get-or-add on the behaviour's own GameObject; never adds a second T.
            T com = mono.gameObject.GetComponent<T>();
            if (com == null)
            {
                com = mono.gameObject.AddComponent<T>();
            }
            return com;
        }
        #region GameObject
        /// <summary>
        /// 查找子对象（通过路径查找）
        /// </summary>
        /// <param name="path">对象路径</param>
        /// <returns>游戏对象</returns>
        public static GameObject F(this MonoBehaviour mono, string path) { return mono.gameObject.F(path); }
        /// <summary>
        /// 查找子对象组件（通过路径查找）
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <param name="path">对象路径</param>
        /// <returns>组件</returns>
        public static T F<T>(this MonoBehaviour mono, string path) where T : Component { return mono.gameObject.F<T>(path); }

        /// <summary>
        /// 从自身获取组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T Get<T>(this MonoBehaviour mono) where T : Component { return mono.gameObject.Get<T>(); }
        /// <summary>
        /// 从每一个子对象中获取组件，只找符合的第一个组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T GetChild<T>(this MonoBehaviour mono) where T : Component { return mono.gameObject.GetComponentInChildren<T>(); }

        /// <summary>
        /// 从每一个子对象中获取组件，返回所有符合的组件，返回结果为数组类型
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T[] GetChildren<T>(this MonoBehaviour mono) where T : Component { return mono.gameObject.GetComponentsInChildren<T>(); }
        /// <summary>
        /// 从父对象中获取组件，只找符合的第一个组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T GetParent<T>(this MonoBehaviour mono) where T : Component { return mono.gameObject.GetComponentInParent<T>(); }
        /// <summary>
        /// 从同级对象中获取组件，只获取第一个组件，若自身也有此组件，并不会获取自身的此组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T GetSibling<T>(this MonoBehaviour mono) where T : Component { return mono.transform.GetSibling<T>(); }

        /// <summary>
        /// 从同级对象中获取组件，可以返回所有此组件组成的数组，若自身也有此组件，并不会获取自身的此组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T[] GetSiblings<T>(this MonoBehaviour mono) where T : Component { return mono.transform.GetSiblings<T>(); }

        /// <summary>
        /// 从同级对象获取组件，并排除子对象中的组件，只获取父对象下第一个此组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件</returns>
        public static T GetSiblingWithoutChildren<T>(this MonoBehaviour mono) where T : Component { return mono.transform.GetSiblingWithoutChildren<T>(); }
        /// <summary>
        /// 从同级对象获取组件，并排除子对象中的组件，获取父对象下所有此组件组成的数组
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns>组件数组</returns>
        public static T[] GetSiblingsWithoutChildren<T>(this MonoBehaviour mono) where T : Component { return mono.transform.GetSiblingsWithoutChildren<T>(); }

        /// <summary>
        /// 判断自身是否含有这个组件
        /// </summary>
        /// <typeparam name="T">组件类型</typeparam>
        /// <returns></returns>
        public static bool H<T>(this MonoBehaviour mono) where T : Component { return mono.gameObject.H<T>(); }
        /// <summary>
        /// 判断是否存在子对象
        /// </summary>
        /// <param name="childName">子对象名字</param>
        /// <returns></returns>
        public static bool H(this MonoBehaviour mono, string childName) { return mono.transform.Find(childName) != null; }
        #endregion GameObject
    }
}
