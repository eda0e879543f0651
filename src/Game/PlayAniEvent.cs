/*
 * Spawns effect prefabs at this object's position and destroys them after a set time. It uses
 * either one configured effect or an effect chosen by index from two parallel lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game {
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

        public void shotByID(int id) {
            // The index must be valid in both lists, so with three effects but two times only ids
            // 0 and 1 spawn anything.
            if (id >= 0 && effectList.Count > id && leftTimeList.Count > id) {
                GameObject game = GameObject.Instantiate(effectList[id]);
                game.transform.position = transform.position;
                GameObject.Destroy(game, leftTimeList[id]);
            }
        }
    }
}
