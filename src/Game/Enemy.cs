/*
 * Drives a wandering enemy core. It registers itself in the global enemy table, turns its parent's
 * spring-jointed children into enemy cells and steers through a ConstantForce. While inside its
 * polygon area it takes a new random direction every two seconds, and once outside it is pushed
 * back toward its spawn point. While the player core stays in its trigger it is pulled toward the
 * player. On death it hands its cells to the grandparent as free cells and destroys its parent
 * object.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;
using System;

namespace Game {
	public class Enemy : UnitAI {
        /// <summary>
        /// Filled from this object's ConstantForce in Awake when not already set; every steering
        /// step writes its force.
        /// </summary>
        ConstantForce constantForce;
		[SerializeField]
		PolygonCollider2D enemyArea;

        public float sprintTime = 1;
        [SerializeField]
        float randForce = 30;
        public float pursuitPorce = 30;
        [SerializeField]
        float waringRange = 30;
        float attackRange = 30;
        bool isAutoMove = true;

        /// <summary>
        /// Polygon points copied from enemyArea; left null when no area is assigned.
        /// </summary>
        Vector2[] moveArea;

        /// <summary>
        /// 出生点
        /// </summary>
        Vector3 bornPosition;

        List<Cell> _childCells;

        private void Awake() {
			// 将此测试单位加入场景敌军中
			Global.AllEnemies.Add(this.gameObject.GetInstanceID (), this);

            // The spawn point is captured before any force acts, and Update pulls the core back to
            // it whenever it leaves its area.
            bornPosition = transform.position;


            if(enemyArea != null) {

                moveArea = enemyArea.points;
            } 

            if(constantForce == null) {
                constantForce = GetComponent<ConstantForce>();
            }

            // onStart schedules randomPoint after a two-second delay, so no wandering force is set
            // until then.
            onStart();

            // 将死的方块，存起来
            _childCells = new List<Cell>();
            // Every SpringJoint child of the parent gets a Cell, tagged Enemy and kept in the list
            // that onDie later releases.
            foreach (SpringJoint joint in transform.parent.GetChildren<SpringJoint>()) {
                Cell cell = joint.gameObject.addCmpt<Cell>();
                cell.Type = E_CellType.Enemy;
                _childCells.Add(cell);
            }
        }

        void Update() {
            // Nothing steers until the global start flag is cleared.
            if (Global.notStart) return;


            

            // Leaving the area cancels wandering so the homing force is not overwritten. The force
            // is the raw offset and not normalized, so a core 3 units from spawn is pushed with
            // magnitude 3.
            if (!Utils.pointInPolygon(transform.position, moveArea)) {
                if(IsInvoking("randomPoint")) {
                    CancelInvoke("randomPoint");
                }
                Vector2 targetDir = bornPosition - transform.position;
                constantForce.force = targetDir;
            } else {
                // Coming back into the area restarts wandering at once, with zero delay, then
                // every two seconds.
                if (!IsInvoking("randomPoint")) {
                    InvokeRepeating("randomPoint", 0, 2);
                }
            }
        }

        /// <summary>
        /// Sample points inside the area, keyed by a running index; only initSerializePoint fills
        /// it.
        /// </summary>
        Dictionary<int, Vector2> serializeAreaPoint = new Dictionary<int, Vector2>();
        float cellWidth = 0.2f;
        /// <summary>
        /// Finds the polygon's bounding box, walks a grid with cellWidth spacing across it, and
        /// keeps each grid point that lies inside the polygon.
        /// </summary>
        void initSerializePoint() {
            if (enemyArea != null) {
                moveArea = enemyArea.points;

                // The collider is switched off; the area is kept only as point data.
                enemyArea.enabled = false;
                Vector2 min = new Vector2(float.PositiveInfinity, float.PositiveInfinity);
                Vector2 max = new Vector2(float.NegativeInfinity, float.NegativeInfinity);

                if (moveArea.Length > 0) {
                    foreach(Vector2 v in moveArea) {
                        if(v.x < min.x) {
                            min.x = v.x;
                        }
                        if (v.y < min.y) {
                            min.y = v.y;
                        }
                        if (v.x > max.x) {
                            max.x = v.x;
                        }
                        if (v.y > max.y) {
                            max.y = v.y;
                        }
                    }
                }

                // For example, a box 1.0 wide with 0.2 spacing gives 5 columns at min.x, +0.2,
                // +0.4, +0.6 and +0.8.
                int maxCountX = Mathf.CeilToInt((max.x - min.x) / cellWidth);
                int maxCountY = Mathf.CeilToInt((max.y - min.y) / cellWidth);

                int nowCount = 0;
                for(int i=0;i<maxCountX;i++) {
                    for(int j=0;j<maxCountY;j++) {
                        Vector2 p = min + new Vector2(i * cellWidth, j * cellWidth);
                        if(Utils.pointInPolygon(p, moveArea)) {
                            serializeAreaPoint[(nowCount++)] = p;
                        }
                    }
                }
            }
        }

        void randomPoint() {

            // 随机方向
            Vector2 dir = new Vector2(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100));
            // The integer Range overload gives each component in -100..99. Normalizing keeps only
            // the direction and randForce sets the size; if both components are 0, the force
            // becomes zero.
            constantForce.force = dir.normalized * randForce;
        }

		#region override method
		public override void onStart() {
            InvokeRepeating("randomPoint", 2, 2);
        }

		/// <summary>
		/// Stops wandering, but the last force set stays in effect.
		/// </summary>
		public override void onStop() {
            CancelInvoke("randomPoint");
        }

		public override void onDie() {
            foreach(Cell c in _childCells) {
                // Cells are moved to the grandparent before the parent is destroyed, so they
                // survive as free cells.
                c.transform.SetParent(transform.parent.parent);
                c.Type = E_CellType.Free;
            }
            Destroy(transform.parent.gameObject);
        }

        /// <summary>
        /// Ignores duplicates. A new cell gets spring 3 and is attached to this core's parent and
        /// Rigidbody with the flag false, where Player passes true.
        /// </summary>
        public void addCell(Cell c) {
            if(!_childCells.Contains(c)) {
                _childCells.Add(c);
                c.Joint.spring = 3;
                c.setCell(transform.parent, this.Get<Rigidbody>(), false);
                c.Type = E_CellType.Enemy;
            }
        }

        public void removeCell(Cell c) {
            _childCells.Remove(c);
            // Removes the cell from the list and also destroys its object.
            Destroy(c.gameObject);
        }

        public override void lossPlayer(GameObject player) {
            CancelInvoke("randomPoint");
            // Any pending schedule is dropped and wandering restarts at once after the player
            // leaves.
            InvokeRepeating("randomPoint", 0, 2);
        }

        public override void findPlayer(GameObject player) {
            // Chases only while inside its own area. Wandering keeps running, so a randomPoint
            // tick can replace the pursuit force until the next trigger-stay call sets it again.
            if (Utils.pointInPolygon(transform.position, moveArea)) {
                if (!IsInvoking("randomPoint")) {
                    InvokeRepeating("randomPoint", 0, 2);
                }
                Vector2 targetDir = player.transform.position - transform.position;
                if (constantForce) {
                    constantForce.force = targetDir.normalized * pursuitPorce;
                }
            }
        }
        #endregion

    }
}
