/*
 * Public handlers that turn the child pause menu off before loading a named scene, or open a URL.
 */
using UnityEngine;

public class SceneAndURLLoader : MonoBehaviour {
    PauseMenu m_PauseMenu;


    void Awake() {
        m_PauseMenu = GetComponentInChildren<PauseMenu>();
    }


    public void SceneLoad(string sceneName) {
        m_PauseMenu.MenuOff();
        Application.LoadLevel(sceneName);
    }


    public void LoadURL(string url) {
        Application.OpenURL(url);
    }
}
