/*
 * Trigger zone that takes itself out of Global at Start and adds itself again when a player core
 * enters; the bossBorn zone also records the boss spawn point and wakes the boss.
 */
using UnityEngine;
using FrameWork;
namespace Game
{
	[RequireComponent(typeof(Collider))]
	public class BornTrigger : MonoBehaviour
	{
		public bool bossBorn;
		private Collider _collider;
		void Start()
		{
			_collider = GetComponent<Collider>();
			_collider.isTrigger = true;
			Global.removeBorns(this);
			if (bossBorn)
			{
				Global.bossBornPos = transform.parent.position;
			}
		}

		void OnTriggerEnter(Collider col)
		{
			if (col.gameObject.layer == Constant.LAYER_P_CORE)
			{
				Global.addBorns(this);
				if (bossBorn)
				{
					Global.Boss.born();
				}
			}
		}

	}
}
