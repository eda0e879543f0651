/*
 * Holds game-wide state in static properties: the player, boss, camera, UI, credits, spawn
 * position, and tables of enemies and spawn triggers. It also has helpers that load prefabs and
 * materials from Resources. The static constructor marks the game as not started and puts the
 * spawn point at the DEFAULT_Y sentinel. initPlayer then accepts the first real position and
 * records the camera offset that followCamera keeps from then on. restart rebuilds the enemy table
 * and reloads the scene, while static data such as BornPos survives the load.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game {
    public static class Global {
        public static Boss Boss { get; set; }

        /// <summary>
        /// Camera position minus the spawn position, fixed when initPlayer accepts a position.
        /// </summary>
        static Vector3 _cameraOffset;
        public static Transform Camera { get; set; }
        public static CanvasUI UI { get; set; }
        public static GameObject Credits { get; set; }

        /// <summary>
        /// Runs once for the static class; scene reloads through restart do not run it again.
        /// </summary>
        static Global() {
            notStart = true;
            init();
            resetPos();
        }
        /// <summary>
        /// 重置位置，不可显示状态
        /// </summary>
        public static void resetPos() {
            // A y of DEFAULT_Y or more means no spawn point yet; initPlayer checks for it.
            BornPos = new Vector3(0, Constant.DEFAULT_Y, 0);
        }

        /// <summary>
        /// 是否开始
        /// </summary>
        public static bool notStart = true;

        public static bool isWin = false;

        /// <summary>
        /// AllEnemies is replaced on every call, but BornTriggers is created only once, so recorded
        /// spawn triggers persist across restarts.
        /// </summary>
        static void init() {
            AllEnemies = new Dictionary<int, Enemy>();
            if (BornTriggers == null) {
                BornTriggers = new Dictionary<int, BornTrigger>();
            }
        }

        public static void restart() {
            init();
            // The enemy table is cleared before the load so cores from the old scene do not stay
            // registered; the UI mask covers the asynchronous load.
            SceneManager.LoadSceneAsync(Constant.SCENE_NAME);
            UI.showMask(true);
        }

        public static Player Player { get; set; }
        /// <summary>
        /// 敌人测试单位
        /// </summary>
        public static Dictionary<int, Enemy> AllEnemies { get; set; }

        public static Dictionary<int, BornTrigger> BornTriggers { get; set; }

        /// <summary>
        /// 玩家出生点
        /// </summary>
        public static Vector3 BornPos { get; set; }

        public static Vector3 bossBornPos;

        /// <summary>
        /// 玩家出生
        /// </summary>
        /// <param name="pos"></param>
        public static void initPlayer(Vector3 pos) {
            // Only a call made while BornPos is at the sentinel stores the position and camera
            // offset; once a position has been set, BornPos and the offset stay unchanged.
            if (BornPos.y >= Constant.DEFAULT_Y) {
                BornPos = pos;
                _cameraOffset = Camera.position - pos;
            }
        }

        public static void followCamera(Vector3 newPos) {
            // Keeps the camera at its spawn-time offset from the followed point.
            Camera.position = newPos + _cameraOffset;

        }

        public static void winGame() {
            Credits.SetActive(true);
        }

        public static void loseGame() {
            
        }

        #region 主动删除假玩家
        public static void removeBorns(BornTrigger t) {
            // Destroys the trigger only when addBorns registered it; the table entry is kept.
            if (BornTriggers.Count > 0 && BornTriggers.ContainsKey(t.gameObject.GetInstanceID())) {
                GameObject.Destroy(t.gameObject);
            }
        }
        /// <summary>
        /// 设置出生点
        /// </summary>
        /// <param name="t"></param>
        public static void addBorns(BornTrigger t) {

            GameObject go = t.gameObject;

            // The spawn point becomes the trigger's parent position. The trigger is recorded by
            // instance ID and then destroyed.
            BornPos = t.transform.parent.position;
            if (!BornTriggers.ContainsKey(go.GetInstanceID())) {
                BornTriggers.Add(go.GetInstanceID(), t);
            }

            GameObject.Destroy(go);
        }

        #endregion

        #region gameobject 特效创造
        public static GameObject createEffect(string effName, Transform parent, Vector3 pos, float lifeTime = -1f) {
            GameObject effPrefab = Resources.Load<GameObject>(Constant.EFFECT_PATH + effName);
            GameObject eff = GameObject.Instantiate<GameObject>(effPrefab);
            eff.transform.SetParent(parent);

            // With no parent, pos is a world position; otherwise it is local, so Vector3.zero
            // places the effect on the parent.
            if (parent == null) {
                eff.transform.position = pos;
            } else {
                eff.transform.localPosition = pos;
            }
            // A non-positive lifeTime, such as the default -1, leaves the effect for the caller to
            // remove.
            if (lifeTime > 0) {
                GameObject.Destroy(eff, lifeTime);
            }
            eff.name = effName;
            return eff;
        }

        public static GameObject createEnemy() {
            GameObject prefab = Resources.Load<GameObject>("Prefab/Enemy");
            return GameObject.Instantiate<GameObject>(prefab);
        }

        public static Material createMaterial(string matName) {
            // Returns a new Material built from the loaded asset, so changing it does not alter
            // the shared asset.
            return new Material(Resources.Load<Material>(Constant.MAT_PATH + matName));
        }
        #endregion
    }
}
