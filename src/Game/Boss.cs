/*
 * Runs the boss. Awake sorts the spring-jointed cells under its parent into an outer set on the
 * enemy-cell layer and a kinematic inner set, then hides the parent until born() is called. While
 * the boss is active, Update spawns minions on a timer and plays random outer attacks. Cell
 * collisions empty the outer set through removeCell. After that, beingAttack removes inner cells,
 * and once none remain, touching the player core wins.
 */
using UnityEngine;
using System.Collections;
using FrameWork;
using System.Collections.Generic;
namespace Game
{
	public class Boss : MonoBehaviour
	{
		public int enemyNum = 3;
		public float checkTime = 5;
		public float blinkTime = 0.4f;
		private float _blinkTime = -1f;
		private ConstantForce _force;

		private List<Cell> _easyCells;
		private List<Cell> _hardCells;

		private Animator _anim;
		private Renderer _render;
		void Awake()
		{
			_checkTime = checkTime;
			_force = transform.addCmpt<ConstantForce>();
			_anim = transform.parent.Get<Animator>();
			_render = transform.Get<Renderer>();

			SpringJoint[] joints = transform.parent.GetChildren<SpringJoint>();
			_smallEnemies = new List<GameObject>();
			_easyCells = new List<Cell>();
			_hardCells = new List<Cell>();
			for (int i = 0; i < joints.Length; i++)
			{
				Cell c = joints[i].gameObject.addCmpt<Cell>();
				c.Type = E_CellType.Boss;
				if (c.gameObject.layer == Constant.LAYER_E_CELL)
				{
					_easyCells.Add(c);
				}
				else
				{
					_hardCells.Add(c);
					c.Rigid.isKinematic = true;
				}
			}
			Global.Boss = this;
			_anim.enabled = false;
			// Position stays frozen through the outer phase; Update lifts the freeze when the
			// inner cells are released.
			GetComponent<Rigidbody>().constraints |= RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
			enemyPos = transform.parent.F("EnemyBornPoint").GetChildren<Transform>();
			transform.parent.gameObject.SetActive(false);
		}
		private int _animLoopCount;
		Transform[] enemyPos;
		float _checkTime;
		List<GameObject> _smallEnemies;
		bool _canEat;
		void Update()
		{
			if (Global.notStart || Global.isWin || !_anim.enabled) return;
			if (_checkTime > 0)
			{

				_checkTime -= Time.deltaTime;
				foreach (GameObject go in _smallEnemies)
				{
					// One destroyed minion is removed per frame; the break is needed because
					// removing from the list inside its foreach would invalidate the enumerator.
					if (go == null)
					{
						_smallEnemies.Remove(go);
						break;
					}
				}

				// A spawn happens only on the frame the countdown runs out and only while fewer
				// than enemyNum minions are alive; the timer resets either way.
				if (_checkTime <= 0 && _smallEnemies.Count < enemyNum)
				{
					int index = Random.Range(0, enemyPos.Length);
					if (Vector3.Distance(Global.Player.transform.position, enemyPos[index].position) < 5f)
					{
						// A point within 5 units of the player is swapped for the next one,
						// wrapping to 0: with three points, a nearby index 2 becomes 0. The new
						// point is not checked again.
						if (index < enemyPos.Length - 1)
						{
							index++;
						}
						else
						{
							index = 0;
						}
					}
					GameObject enemy = Global.createEnemy();
					enemy.transform.position = enemyPos[index].position;

					_smallEnemies.Add(enemy);
				}

				if (_checkTime <= 0)
				{
					_checkTime = checkTime;
				}
			}


			transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
			if (_easyCells.Count > 0)
			{
				AnimatorStateInfo state = _anim.GetCurrentAnimatorStateInfo(0);
				int lastLoopCount = _animLoopCount;
				// The integer part of normalizedTime counts finished loops, so a new random outer
				// attack starts each time a loop ends.
				_animLoopCount = (int)state.normalizedTime;
				if (_animLoopCount > lastLoopCount)
				{
					float rand = Random.Range(0f, 100f);
					if (rand > 50f)
					{
						_anim.Play(Constant.ANIM_B_EASY1);
					}
					else
					{
						_anim.Play(Constant.ANIM_B_EASY2);
					}
				}
			}
			else
			{
				_anim.Play(Constant.ANIM_B_HARD);
				if (_hardCells.Count <= 0)
				{
					_render.enabled = true;
					_canEat = true;
				}
				else
				{
					// Hard cells start kinematic, so this branch runs once. It releases them,
					// unfreezes the boss and starts the random drifting.
					if (_hardCells[0].Rigid.isKinematic)
					{
						foreach (Cell c in _hardCells)
						{
							c.Rigid.isKinematic = false;
						}
						GetComponent<Rigidbody>().constraints &= ~(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY |
							RigidbodyConstraints.FreezePositionZ);
						randomRun();
					}
					blinkSprite();

				}
			}
		}

		void OnCollisionEnter(Collision coll)
		{
			if (Global.notStart || !_anim.enabled || Global.isWin) return;
			if (coll.collider.gameObject.layer == Constant.LAYER_P_CORE && _canEat)
			{
				Global.isWin = true;
				Global.winGame();
			}
		}

		private void blinkSprite()
		{
			if (_blinkTime > 0)
			{
				_blinkTime -= Time.deltaTime;
				// The remainder repeats every 0.1 s, so the renderer is off for 0.05 s, then on
				// for 0.05 s; with 0.37 s left the remainder is 0.07 and the renderer shows.
				float value = _blinkTime % 0.1f;
				_render.enabled = value > 0.05f;
			}
			else
			{
				if (!_render.enabled) _render.enabled = true;
			}
		}

		public void beingAttack()
		{
			// Hits count only in the inner phase; each one destroys a random inner cell and
			// restarts the blink.
			if (_easyCells.Count <= 0 && _hardCells.Count > 0)
			{
				_blinkTime = blinkTime;
				int index = Random.Range(0, _hardCells.Count);
				Cell c = _hardCells[index];
				_hardCells.Remove(c);
				Destroy(c.gameObject);
			}
		}

		public void born()
		{
			_anim.enabled = true;
			transform.parent.gameObject.SetActive(true);
			// Places the first enemyNum minions at the first enemyNum spawn points, so at least
			// that many points must exist.
			for (int i = 0; i < enemyNum; i++)
			{
				GameObject enemy = Global.createEnemy();
				enemy.transform.position = enemyPos[i].position;
				_smallEnemies.Add(enemy);
			}
		}

		public void removeCell(Cell c)
		{
			_easyCells.Remove(c);
			Destroy(c.gameObject);
		}

		private void randomRun()
		{
			_force.enabled = true;
			StartCoroutine(beginRun());
		}


		private IEnumerator beginRun()
		{
			while (!Global.isWin)
			{
				// Every 1 to 2 seconds, until the game is won, a new force of up to 200 on each of
				// x and y is set.
				float randomTime = Random.Range(1f, 2f);
				yield return new WaitForSeconds(randomTime);
				float randX = Random.Range(-200f, 200f);
				float randY = Random.Range(-200f, 200f);
				_force.force = new Vector2(randX, randY);
			}
		}
	}
}
