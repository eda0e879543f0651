using System;
using UnityEngine;

namespace FrameWork
{
    /// <summary>
    /// 计时器：在自己的对象上倒计时，场景切换时不销毁
    /// </summary>
    public class Timer : MonoBehaviour
    {
        Action _complete;
        Action<float> _update;
        float _delay;
        bool _ignoreTimeScale;
        int _repeat;
        float _elapsed;

        /// <summary>
        /// Counts delay down (unscaled time when ignoreTimeScale), calls update with the elapsed
        /// fraction each frame, calls complete when the delay is over, repeat times, then destroys
        /// itself.
        /// </summary>
        public static Timer create(Action complete, float delay, bool ignoreTimeScale, int repeat, Action<float> update)
        {
            GameObject go = new GameObject("Timer");
            DontDestroyOnLoad(go);
            Timer timer = go.AddComponent<Timer>();
            timer._complete = complete;
            timer._delay = delay;
            timer._ignoreTimeScale = ignoreTimeScale;
            timer._repeat = repeat;
            timer._update = update;
            return timer;
        }

        void Update()
        {
            _elapsed += _ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (_update != null)
            {
                _update(_delay > 0 ? Math.Min(_elapsed / _delay, 1f) : 1f);
            }
            if (_elapsed >= _delay)
            {
                _elapsed = 0;
                if (_complete != null)
                {
                    _complete();
                }
                if (--_repeat <= 0)
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
