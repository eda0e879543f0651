/*
 * Opens a gate by rhythm. While the player core is inside the trigger, a coroutine watches Space
 * releases. A release made during a window opened by playEvent adds one to a count and flashes the
 * trap toward a target colour; a release outside a window resets the count. When the count reaches
 * frequencyNum, each trapSwitch animator plays its open animation and the trap keeps the target
 * colour. After timeInterval seconds, Update plays the close animation and restores the original
 * colour. Leaving the trigger stops the coroutines and clears the count.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
namespace Game
{
    
    public class Trap : UnitAI {

        [SerializeField]
        float frequencyNum = 3;

        [SerializeField]
        float timeErrorRange;
        [SerializeField]
        float timeInterval;

        [SerializeField]
        List<Animator> trapSwitch;

        [SerializeField]
        Material targetMaterial;
        

        [SerializeField]
        Color tartetColor = new Color(1, 1, 1, 1);

        /// <summary>
        /// True only during a window opened by playEvent; one counted release closes it.
        /// </summary>
        bool isPlaying;

        int curFrequencyNum;

        /// <summary>
        /// Count at the start of the current window; IenumPlay compares against it to tell whether
        /// a release was counted.
        /// </summary>
        int lastFrequencyNum;

        float curTimeInterval;

        bool switchState;

        /// <summary>
        /// Original material colour, restored when the trap closes.
        /// </summary>
        Color color;

        Animator animator;

        void Start() {
            this.curTimeInterval = this.timeInterval;

            // Reading .material gives this renderer its own material instance, so colour changes
            // affect only this trap.
            this.color = transform.GetComponent<MeshRenderer>().material.color;

            this.animator = transform.GetComponent<Animator>();
        }

        void Update() {

            // The close timer runs only while the trap is open and the interval is positive; a
            // zero interval leaves it open.
            if(this.curTimeInterval > 0 && this.switchState && this.timeInterval > 0) {
                this.curTimeInterval -= Time.deltaTime;

                // When the timer expires, the count resets and the timer reloads for the next
                // opening.
                if(this.curTimeInterval <= 0) {
                    this.switchState = false;
                    this.curFrequencyNum = 0;
                    this.curTimeInterval = this.timeInterval;

                    foreach (Animator animator in this.trapSwitch) {
                        this.animator.enabled = true;

                        animator.Play("gate1_close");

                        transform.GetComponent<MeshRenderer>().material.color = this.color  ;

                    }
                }
            }
        }

        public override void catchPlayer(GameObject player) {

            // Stops earlier watchers and windows so only one catchPlay runs at a time.
            StopAllCoroutines();
            isPlaying = false;
            StartCoroutine(catchPlay());
        }

        public override void lossPlayer(GameObject player) {

            this.curFrequencyNum = 0;

            
            StopAllCoroutines();
            isPlaying = false;
        }

        public override void findPlayer(GameObject player) {
            
        }

        /// <summary>
        /// iTween completion callback; it undoes the flash colour unless the trap is open.
        /// </summary>
        void AnimationEnd(string f) {

            
            if (!switchState) {
                transform.GetComponent<MeshRenderer>().material.color = this.color;
            }


        }

        void playEvent() {
            isPlaying = true;
            // Snapshots the count; if no release raises it within twice timeErrorRange seconds,
            // IenumPlay resets it.
            lastFrequencyNum = curFrequencyNum;
            StartCoroutine(IenumPlay());
        }

        IEnumerator catchPlay() {

            while (true) {

                yield return null;
                // Checked once per frame; GetKeyUp is true only on the frame the key rises.
                if (Input.GetKeyUp(KeyCode.Space)) {
                    if (isPlaying) {
                        curFrequencyNum++;

                        Hashtable arg = new Hashtable();
                        arg.Add("color", tartetColor);
                        // The flash lasts 0.15 s and then calls AnimationEnd on this object.
                        arg.Add("time", 0.15f);
                        arg.Add("includechildren", true);
                        arg.Add("easeType", iTween.EaseType.easeInOutExpo);
                        arg.Add("namedcolorvalue", iTween.NamedValueColor._Color);
                        arg.Add("oncomplete", "AnimationEnd");
                        arg.Add("oncompleteparams", "end");
                        arg.Add("oncompletetarget", gameObject);
                        iTween.ColorTo(gameObject, arg);

                        isPlaying = false;
                    } else {
                        
                        // A release outside a window breaks the rhythm and restarts the count.
                        curFrequencyNum = 0;
                    }
                    Debug.Log("curFrequencyNum = " + curFrequencyNum);
                }
                

                if (curFrequencyNum >= frequencyNum) {

                    // Skips when there is nothing to open or the gate is already open; the loop
                    // keeps running.
                    if (trapSwitch.Count <= 0 || switchState) {
                        continue;
                    }
                    switchState = true;
                    foreach (Animator animator in this.trapSwitch) {

                        
                        animator.enabled = true;

                        

                        animator.Play("gate1_open");

                        this.animator.enabled = false;

                        transform.GetComponent<MeshRenderer>().material.color = this.tartetColor;

                    }
                    
                }
            }
            
        }

        IEnumerator IenumPlay() {

            // For example, timeErrorRange 0.25 gives a 0.5 s window. If the count is still equal
            // to lastFrequencyNum afterward, no release was counted.
            yield return new WaitForSeconds(timeErrorRange * 2);

            isPlaying = false;
            if (lastFrequencyNum >= curFrequencyNum) {
                curFrequencyNum = 0;
            }
        }
    }
}
