/*
 * Fires a bullet prefab from a muzzle point, scales it by a random factor, pushes it once along
 * the barrel direction and destroys it after a fixed lifetime.
 */
using System;
using UnityEngine;

namespace Game {
    public class Cannon : UnitAI {
        [SerializeField]
        GameObject bullet;
        [SerializeField]
        Transform bornPos;

        [SerializeField]
        float leftTime = 2;
        [SerializeField]
        float force = 1;
        [SerializeField]
        float minScale = 0.8f;
        [SerializeField]
        float maxScale = 1.2f;
        Vector3 direct = Vector3.zero;

        void Awake() {
            // The barrel direction is read once from the muzzle's offset to the cannon, so later
            // movement of either transform does not change the firing direction.
            this.direct = bornPos.transform.position - transform.position;
        }

        public void shot() {
            if (bullet) {
                GameObject game = GameObject.Instantiate(bullet);
                game.transform.position = bornPos.position;
                // This multiplies the prefab's own scale by a random factor, 0.8 to 1.2 with the
                // defaults.
                game.transform.localScale *= UnityEngine.Random.Range(minScale, maxScale);
                Rigidbody rb = game.GetComponent<Rigidbody>();
                if (rb) {
                    // The force is applied once in the default force mode, and normalizing makes
                    // its size equal to force whatever the muzzle distance.
                    rb.AddForce(direct.normalized * force);
                }
                GameObject.Destroy(game, leftTime);
            }
        } 
    }
}
