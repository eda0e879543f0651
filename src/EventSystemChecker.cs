using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class EventSystemChecker : MonoBehaviour {
    public GameObject eventSystem;

    IEnumerator Start() {
        // The event system instance is destroyed/replaced on awake and not ready until after the first frame.
        yield return new WaitForEndOfFrame();

        // The prefab is spawned only when no EventSystem exists after the first frame, so it never
        // doubles an existing one.
        if (!FindObjectOfType<EventSystem>()) {
            Instantiate(eventSystem);
        }

    }
}
