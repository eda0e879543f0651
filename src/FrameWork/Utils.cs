using UnityEngine;

namespace FrameWork
{
    /// <summary>
    /// 工具方法
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// True when the point lies inside the polygon: a ray to +x crosses its edges an odd
        /// number of times.
        /// </summary>
        public static bool pointInPolygon(Vector2 point, Vector2[] polygon)
        {
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                Vector2 a = polygon[i], b = polygon[j];
                if ((a.y > point.y) != (b.y > point.y) && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}
