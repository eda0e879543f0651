/*
 * Controls the player core. It registers itself globally, turns its parent's spring-jointed
 * children into player cells, and moves by setting velocity from input. Holding Space charges a
 * wave, up to addForceTime seconds, and shows a ready effect when full. On release the wave radius
 * grows in equal steps over releaseFrame frames, then snaps back. Danger or bullet tags and enemy
 * cells kill the player, while touching a registered enemy core kills that enemy.
 */
using UnityEngine;
using FrameWork;
using System.Collections.Generic;
using System;

namespace Game {
	/// <summary>
	/// 主角
	/// </summary>
	public class Player : MonoBehaviour {

		Rigidbody _rigid;

		/// <summary>
		/// 移动速度
		/// </summary>
		public float moveSpeed = 4;
		/// <summary>
		/// 冲刺速度
		/// </summary>
		public float shiftSpeed = 6;
		/// <summary>
		/// 最大爆破半径
		/// </summary>
		public float maxRadius = 2;
		/// <summary>
		/// 最小爆破半径
		/// </summary>
		public float minRadius = 0.3f;

		SphereCollider _collider;
		/// <summary>
		/// 增加爆破半径的时间
		/// </summary>
		public float addForceTime = 1;

		/// <summary>
		/// The wave collider's radius at load, restored after each release.
		/// </summary>
		float _minRadius;

		/// <summary>
		///  按压时间，用于计算爆炸半径
		/// </summary>
		float _pressActionTime;


		/// <summary>
		/// 最大声纳方块数
		/// </summary>
		public float maxCell = 40;

		/// <summary>
		/// Per-frame radius step, computed when Space is released.
		/// </summary>
		float _deltaRadius;
		/// <summary>
		/// Set on release so the next Update spawns the wave effect once.
		/// </summary>
		bool	_release;

		/// <summary>
		/// 每帧增加的半径
		/// </summary>
		public int releaseFrame = 5;
		/// <summary>
		/// Growth frames still left; zero means no wave is running.
		/// </summary>
		int _frame;

		List<Cell> _childCells;

        GameObject _readyEffect;

        public float atkBossCD = 2;

		void Awake() {
			Global.Player = this;
            // Reset here because Global's statics outlive scene reloads.
            Global.isWin =false;

			// 玩家控制
            Global.Credits = GameObject.Find("/Credits");
            // Credits are found by root path and hidden until winGame shows them.
            Global.Credits.SetActive(false);
			_rigid = this.Get<Rigidbody> ();
			_collider = this.F<SphereCollider> ("wave");
			_minRadius = _collider.radius;
			_pressActionTime = 0;
			_frame = 0;
			_release = false;
            _childCells = new List<Cell>();
            foreach (SpringJoint joint in transform.parent.GetChildren<SpringJoint>()) {
                Cell cell = joint.gameObject.addCmpt<Cell>();
                // The Type setter registers the cell with addCell.
                cell.Type = E_CellType.Player;
            }

            // Keeps the release step's division valid and ensures at least one growth frame.
            if (releaseFrame <= 0) {
                releaseFrame = 1;
            }

            //控制影子
            Global.Camera = UnityEngine.Camera.main.transform;

        }

        private void Start() {
            Global.initPlayer(transform.position);
        }

        void OnCollisionEnter(Collision coll) {
            if (Global.notStart || Global.isWin) {
                return;
            }
            if (coll.contacts == null || coll.contacts.Length == 0) {
                return;
            }

            // Contacts on this side's wave collider are ignored, so the expanding wave never kills
            // the player.
            if (coll.contacts[0].thisCollider.gameObject.layer == Constant.LAYER_P_WAVE) {
                return;
            }

            if(coll.collider.gameObject.tag == Constant.TAG_DANGER || 
                coll.collider.gameObject.tag == Constant.TAG_BULLET) {
                // 撞到墙or子弹,死亡
                onDie();
            } else if(coll.collider.gameObject.layer == Constant.LAYER_E_CELL) {
                // 碰撞到方块，玩家死亡
                onDie();
            } else if(coll.collider.gameObject.layer == Constant.LAYER_E_CORE && Global.AllEnemies.ContainsKey(coll.collider.gameObject.GetInstanceID())) {
                // The lookup key matches Enemy.Awake's registration when the collider sits on the
                // Enemy's own object, and the check above ensures the key exists.
                Enemy e = Global.AllEnemies[coll.collider.gameObject.GetInstanceID()];

                Global.createEffect(Constant.EFF_P_EAT, transform, Vector3.zero, 2f);
                e.onDie();
            }
        }

        void Update() {
            if (Global.notStart) return;

			// On the first growth frame, the big wave effect spawns if the ready effect exists,
			// otherwise the small one.
			if (_frame > 0) {
				if (_release) {
					_release = false;

                    if (_readyEffect != null) {
                        GameObject.Destroy(_readyEffect);
                        Global.createEffect(Constant.EFF_P_BIG_WAVE, transform, Vector3.zero, 2f);
                    } else {
                        Global.createEffect(Constant.EFF_P_SMALL_WAVE, transform, Vector3.zero, 2f);
                    }

                    
				}
				// Frames count down; when they reach zero the radius and press time are reset.
				_frame--;
				if (_frame <= 0) {
					_pressActionTime = 0;
					_collider.radius = _minRadius;
				} else {
					_collider.radius += _deltaRadius;
				}
			}
            


            // Input is read after the growth step, so a release in this frame takes effect in the
            // next Update.
            controlPlayer();
            Global.followCamera(transform.position);
		}

		void controlPlayer() {
			float h = Input.GetAxis ("Horizontal");
			float v = Input.GetAxis ("Vertical");
			Vector2 dir = new Vector2 (h, v);

            float speed = moveSpeed;
			if (Input.GetKey (KeyCode.LeftShift)) {
				speed = shiftSpeed;
			}


            // Velocity is overwritten every frame, so impulses on the core do not last; Shift
            // raises the speed from 4 to 6 by default.
            _rigid.velocity = new Vector2 (speed * dir.x, speed * dir.y);
			if (Input.GetKey (KeyCode.Space)) {
				_pressActionTime += Time.deltaTime;
                // While Space is held, the wave collider uses minRadius, not the load-time radius.
                _collider.radius = minRadius;

                // Press time is clamped at addForceTime, and the ready effect is created once; the
                // next release destroys it.
                if(_pressActionTime > addForceTime) {
                    _pressActionTime = addForceTime;

                    if(_readyEffect == null) {
                        _readyEffect = Global.createEffect(Constant.EFF_P_BIG_READY, transform, Vector3.zero);
                    }
                }
			}
			if (Input.GetKeyUp (KeyCode.Space)) {
				// Pressing for half of addForceTime adds half of the gap between maxRadius and the
				// base radius.
				_deltaRadius = _minRadius + _pressActionTime / addForceTime * (maxRadius - _minRadius);
				_frame = releaseFrame;
				// With a base radius of 0.5, maxRadius 2, a full charge and 5 frames: the total is
				// 2, the step is 0.4, and the radius goes 0.9, 1.3, 1.7, 2.1, 2.5, then back to
				// 0.5.
				_deltaRadius = _deltaRadius / releaseFrame;
				_collider.radius = _minRadius + _deltaRadius;
				_release = true;
			}

			// DEBUG
			if(Input.GetKeyDown(KeyCode.F3)) {
				// Restarts with the spawn point set to the boss spawn position.
				Global.BornPos = Global.bossBornPos;
				Global.restart();
            }
		}

		

		#region methods
		/// <summary>
		/// 玩家添加一块声纳方块
		/// </summary>
		/// <param name="c"></param>
		public void addCell(Cell c) {

			// maxCell caps the cell count and duplicates are ignored; setCell runs only when the
			// Rigidbody and parent exist.
			if (_childCells.Count < maxCell && !_childCells.Contains(c)) {
				_childCells.Add(c);
				c.Joint.spring = 3;

				if (_rigid != null && transform.parent != null) {
					c.setCell(transform.parent, _rigid, true);
				}
			}
		}

		public void onDie() {
            Global.loseGame();
            // The effect has no parent and is placed at the world position, so it outlives the
            // destroyed player.
            Global.createEffect(Constant.EFF_P_DIE, null, transform.position, 2f);
            GameObject.Destroy (gameObject);
            Global.UI.reload();
        }

		/// <summary>
		/// 玩家失去一块声纳方块
		/// </summary>
		/// <param name="c"></param>
		public void removeCell(Cell c) {
			// Removes the cell from the list and also destroys its object.
			_childCells.Remove (c);
			GameObject.Destroy (c.gameObject);
		}
        #endregion
    }
}
