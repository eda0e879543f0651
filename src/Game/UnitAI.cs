/*
 * Base class for enemies, traps and cannons: a type tag and empty virtual hooks. Its trigger
 * handlers call catchPlayer, findPlayer or lossPlayer when a collider on the player-core layer
 * enters, stays in or leaves this object's trigger.
 */
using UnityEngine;

namespace Game {
    public class UnitAI : MonoBehaviour {
        public enum UnitType {
            ENEMY,
            BOSS,
            TRAP,
            CANNON,
        }

        public UnitType type;

        #region 状态函数
        public virtual void onStart() {

        }

        public virtual void onStop() {

        }

        public virtual void onDie() {

        }

        public virtual void findPlayer(GameObject player) {

        }

        public virtual void lossPlayer(GameObject player) {

        }

        public virtual void catchPlayer(GameObject player) {

        }

        // Unity's trigger messages, for the player core only.
        void OnTriggerEnter(Collider col) {
            if (col.gameObject.layer == Constant.LAYER_P_CORE) {
                catchPlayer(col.gameObject);
            }
        }

        /// <summary>
        /// Called on every physics step while the player core overlaps, so findPlayer overrides act
        /// continuously.
        /// </summary>
        void OnTriggerStay(Collider col) {
            if (col.gameObject.layer == Constant.LAYER_P_CORE) {
                findPlayer(col.gameObject);
            }
        }

        void OnTriggerExit(Collider col) {
            if (col.gameObject.layer == Constant.LAYER_P_CORE) {
                lossPlayer(col.gameObject);
            }
        }

        public bool isBoss() {
            return type == UnitType.BOSS;
        }

        #endregion
    }
}
