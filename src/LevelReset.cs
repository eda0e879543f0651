using UnityEngine;
using UnityEngine.EventSystems;

public class LevelReset : MonoBehaviour, IPointerClickHandler {
    public void OnPointerClick(PointerEventData data) {

        // Any click on this object reloads the current scene by name.
        Application.LoadLevelAsync(Application.loadedLevelName);

    }

    // Update is called once per frame
    void Update() {

    }
}
