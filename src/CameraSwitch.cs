/*
 * Cycles through an array of camera objects: NextCamera activates only the next one and copies its
 * name into a UI text label.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraSwitch : MonoBehaviour {

    public GameObject[] objects; //To hold all the camera objects that are switched between
    public Text text;

    int m_CurrentActiveObject;

    void OnEnable()
    {
        text.text = objects[m_CurrentActiveObject].name;
    }


    public void NextCamera()
    {
        // The index wraps around, so with three objects and index 2 the next index becomes 0.
        int NextActiveObject = m_CurrentActiveObject + 1 >= objects.Length ? 0 : m_CurrentActiveObject + 1;
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(i == NextActiveObject);
        }
        m_CurrentActiveObject = NextActiveObject;
        text.text = objects[m_CurrentActiveObject].name;
    }
}
