using System.Collections.Generic;
using UnityEngine;

namespace Game {
    /// <summary>
    /// Spawns effects at this object's position from animation events.
    /// </summary>
    public class PlayAniEvent : MonoBehaviour {
        [SerializeField]
        GameObject effect;
        [SerializeField]
        float leftTime;

        [SerializeField]
        List<GameObject> effectList;
        [SerializeField]
        List<float> leftTimeList;

        public void shot() {
            if (effect) {
                GameObject game = GameObject.Instantiate(effect);
                game.transform.position = transform.position;
                GameObject.Destroy(game, leftTime);
            }
        }

        public void shotByID(int parm) {
            // An out-of-range index does nothing. Effect and lifetime are paired by index, so both
            // lists need an entry.
            if (parm >= 0 && effectList.Count > parm && leftTimeList.Count > parm) {
                GameObject game = GameObject.Instantiate(effectList[parm]);
                game.transform.position = transform.position;
                GameObject.Destroy(game, leftTimeList[parm]);
            }
        }
    }
}
