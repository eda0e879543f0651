// Stand-in for the PauseMenu script of Unity's sample menus: MenuOff closes the menu, so time runs again.
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    public void MenuOff() { Time.timeScale = 1f; }
}
