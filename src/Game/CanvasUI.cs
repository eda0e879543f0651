/*
 * Single persistent UI: the first instance survives scene loads, and any later copy destroys
 * itself. It shows an intro mask that shrinks away before play, and Escape toggles a pause panel
 * through the time scale. After each reload it puts the player at the spawn point and clears
 * Global.notStart.
 */
using UnityEngine;
using System.Collections;
using FrameWork;
using System.Collections.Generic;

namespace Game
{
	public class CanvasUI : MonoBehaviour
	{
		public float tweenTime = 2f;
		private GameObject _mask;
		private GameObject _startMask;
		private GameObject _setting;
		static bool _isInit = false;
		void Awake()
		{
			if (_isInit)
			{
				Destroy(gameObject);
				return;
			}
			_isInit = true;
			_startMask = this.F("StartMask");
			_mask = this.F("RestartMask");
			_setting = this.F("Esc");
			hiddenUI();
			if (tweenTime > 0)
			{
				_startMask.SetActive(true);
				tweenUI();
			}
			else
			{
				_startMask.SetActive(false);
			}
			Global.UI = this;
			DontDestroyOnLoad(gameObject);
		}

		void Update()
		{
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				showSetting();
			}
		}

		IEnumerator OnLevelWasLoaded()
		{
			// Runs on the surviving instance after each load; the half-second wait comes before
			// the UI reset and the player move.
			yield return new WaitForSeconds(0.5f);
			hiddenUI();
			Global.Player.transform.parent.position = Global.BornPos;

			beginGame();
		}

		private void hiddenUI()
		{
			showMask(false);
			showSetting(true);
		}

		public void restart()
		{
			Global.resetPos();
			Time.timeScale = 1f;
			reloadGame();
		}

		public void quitGame()
		{
			Application.Quit();
		}

		public void reload()
		{
			Invoke("reloadGame", 2f);
			// notStart is set at once so collisions and the boss halt during the two seconds
			// before the reload.
			Global.notStart = true;
		}

		/// <summary>
		/// 显示遮罩
		/// </summary>
		/// <param name="isShow"></param>
		public void showMask(bool isShow)
		{
			_mask.SetActive(isShow);
		}

		/// <summary>
		/// 显示设置面板
		/// </summary>
		/// <param name="forceHidden">直接隐藏</param>
		private void showSetting(bool forceHidden = false)
		{
			if (forceHidden)
			{
				Time.timeScale = 1f;
				_setting.SetActive(false);
				return;
			}
			if (_setting.activeSelf)
			{
				Time.timeScale = 1f;
				_setting.SetActive(false);
			}
			else
			{
				Time.timeScale = 0f;
				_setting.SetActive(true);
			}
		}
		private void reloadGame()
		{
			Global.restart();
		}

		/// <summary>
		/// 界面出现动画
		/// </summary>
		private void tweenUI()
		{
			// After tweenTime seconds the start mask shrinks to zero over 0.3 s; iTween then calls
			// beginGame on this object by name.
			Hashtable ht = iTween.Hash("scale", Vector3.zero, "time", 0.3f, "delay", tweenTime, "oncompletetarget", gameObject, "oncomplete", "beginGame");

			iTween.ScaleTo(_startMask, ht);
		}

		private void beginGame()
		{
			Global.notStart = false;
		}
	}
}
