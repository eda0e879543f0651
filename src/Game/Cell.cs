/*
 * Behaviour for spring-jointed cells owned by the player, an enemy, the boss, the scene or nobody.
 * The Type setter applies every ownership change. It moves the cell to the matching layer,
 * registers player cells, finds the enemy owner or recolours free cells. OnCollisionEnter
 * converts, trades or destroys cells by comparing this cell's type with the layer of what it hit.
 */
using UnityEngine;
using FrameWork;

namespace Game
{
	public class Cell : MonoBehaviour
	{
		public E_CellType type;
		private SpringJoint _joint;
		private Enemy _owner;
		private float _origSpring;
		private Rigidbody _rigid;

		private float _springTime = -1f;
		private float _attackCDTime = -1f;

		void Update()
		{
			if (_springTime > 0f)
			{
				// After a player wave sets the spring to zero, this countdown restores it to 3
				// once Owner.sprintTime has passed.
				_springTime -= Time.deltaTime;
				if (_springTime <= 0)
				{
					Joint.spring = 3.0f;
				}
			}
			if (_attackCDTime > 0)
			{
				_attackCDTime -= Time.deltaTime;
			}
		}

		void OnCollisionEnter(Collision coll)
		{
			if (Global.notStart) return;
			if (coll.collider.gameObject.tag == Constant.TAG_DANGER)
			{
				// Danger walls destroy only scene and free cells; other types ignore the contact,
				// because the return skips the type switch.
				if (Type == E_CellType.Scene || Type == E_CellType.Free)
				{
					if (Type == E_CellType.Scene) Global.createEffect(Constant.EFF_P_DESTROY, null, transform.position, 2f);
					Destroy(gameObject);
				}
				return;
			}

			switch (Type)
			{
				case E_CellType.Scene:
					if (coll.collider.gameObject.layer == Constant.LAYER_P_CORE || 
					    coll.collider.gameObject.layer == Constant.LAYER_P_CELL || 
					    coll.collider.gameObject.layer == Constant.LAYER_P_CATCH)
					{
						Type = E_CellType.Player;
					}
					break;
				case E_CellType.Free:
					if (coll.collider.gameObject.layer == Constant.LAYER_P_CORE ||
					    coll.collider.gameObject.layer == Constant.LAYER_P_CELL ||
					    coll.collider.gameObject.layer == Constant.LAYER_P_CATCH)
					{
						Type = E_CellType.Player;
					}
					else if (coll.collider.gameObject.layer == Constant.LAYER_E_CORE ||
					    coll.collider.gameObject.layer == Constant.LAYER_E_CELL)
					{
						// Free cells join an enemy only if it is registered in AllEnemies; an
						// enemy cell stands for its owner.
						GameObject hit = coll.collider.gameObject;
						Cell hitCell = hit.Get<Cell>();
						if (hit.layer == Constant.LAYER_E_CELL && hitCell.Owner != null) hit = hitCell.Owner.gameObject;
						if (Global.AllEnemies.ContainsKey(hit.GetInstanceID()))
						{
							Enemy e = Global.AllEnemies[hit.GetInstanceID()];
							e.addCell(this);
						}
					}
					break;
				case E_CellType.Player:
					if (coll.collider.gameObject.layer == Constant.LAYER_E_CELL)
					{
						// Both cells are lost. This one leaves the player, and the enemy cell goes
						// back to its owner, or to the boss when it has no owner, since Awake
						// gives boss cells none.
						Global.Player.removeCell(this);
						Cell c = coll.collider.gameObject.Get<Cell>();
						if (c.Owner != null)
						{
							c.Owner.removeCell(c);
						}
						else
						{
							Global.Boss.removeCell(c);
						}
						Global.createEffect(Constant.EFF_P_DESTROY, null, transform.position, 2f);
						
					}
					// _attackCDTime starts at -1, so a first boss hit passes the cooldown check.
					if (coll.collider.gameObject.layer == Constant.LAYER_B_CORE && _attackCDTime < 0)//boss
					{
						Global.Boss.beingAttack();
						Destroy(gameObject);
						_attackCDTime = Global.Player.atkBossCD;
					}
					break;
				case E_CellType.Enemy:
					if (coll.collider.gameObject.layer == Constant.LAYER_P_CELL)
					{
						Owner.removeCell(this);
						Cell c = coll.collider.gameObject.Get<Cell>();
						Global.Player.removeCell(c);
						Global.createEffect(Constant.EFF_P_DESTROY, null, c.transform.position, 2f);
					}
					else if (coll.collider.gameObject.layer == Constant.LAYER_P_WAVE)
					{
						// A player wave slackens this cell's spring to zero for the owner's
						// sprintTime.
						_springTime = Owner.sprintTime;
						Joint.spring = 0f;
					}
					break;
			}
		}

		/// <summary>
		/// 设置细胞
		/// </summary>
		/// <param name="p">父级</param>
		/// <param name="r">链接刚体</param>
		public void setCell(Transform p, Rigidbody r, bool isPlayer)
		{
			transform.SetParent(p);
			Joint.connectedBody = r;
			if (isPlayer)
			{
				gameObject.layer = Constant.LAYER_P_CELL;
				setMaterial(Constant.MAT_P_CELL);
			}
		}

		/// <summary>
		/// 设置细胞材料
		/// </summary>
		/// <param name="matName"></param>
		private void setMaterial(string matName)
		{
			MeshRenderer mr = this.Get<MeshRenderer>();
			// Each material slot gets its own material from Global.createMaterial; a renderer with
			// no slots is left as it is.
			int matCount = mr.materials.Length;
			if (matCount > 0)
			{
				Material[] materials = new Material[matCount];
				for (int i = 0; i < matCount; i++)
				{
					materials[i] = Global.createMaterial(matName);
				}
				mr.materials = materials;
			}
		}

		#region property
		public E_CellType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
				// The owner is cleared on every change and set again only for Enemy, so Owner is
				// null for all other types.
				_owner = null;

				if (type == E_CellType.Player)
				{
					gameObject.layer = Constant.LAYER_P_CELL;
					// Each assignment of Player registers the cell with the player again.
					Global.Player.addCell(this);
				}
				else if (type == E_CellType.Enemy)
				{
					gameObject.layer = Constant.LAYER_E_CELL;
					// The owner is the first Enemy found on the parent or its descendants.
					_owner = transform.parent.GetChild<Enemy>();
				}
				else if (type == E_CellType.Free)
				{
					gameObject.layer = Constant.LAYER_F_CELL;
					setMaterial(Constant.MAT_F_CELL);
				}
			}
		}
		public SpringJoint Joint
		{
			get
			{
				// Joint and Rigid fetch their component on first use and keep it.
				if (_joint == null)
				{
					_joint = this.Get<SpringJoint>();
				}
				return _joint;
			}
		}

		public Rigidbody Rigid
		{
			get
			{
				if (_rigid == null)
				{
					_rigid = this.Get<Rigidbody>();
				}
				return _rigid;
			}
		}

		public Enemy Owner
		{
			get
			{
				return _owner;
			}
		}

		#endregion
	}
}
