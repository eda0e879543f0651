/*
 * Instantiates the menu UI prefab on Awake, only when no copy is stored yet.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuSceneLoader : MonoBehaviour {
    public GameObject menuUI;

    GameObject m_Go;

    // Use this for initialization
    void Awake() {
        if (m_Go == null) {
            m_Go = Instantiate(menuUI);
        }
    }
}
