/*
 * Shows the splash for just over one second, records OpenedMenuFromScene as 1 and loads the menu
 * scene.
 */
using UnityEngine;

public class Splash : MonoBehaviour
{
    private float time;

    private void Start()
    {
    }

    private void Update()
    {
        this.time += Time.deltaTime;
        if (this.time > 1f)
        {
            PlayerPrefs.SetInt(PlayerPrefsKeys.OpenedMenuFromScene.ToString(), 1);
            Application.LoadLevel("menu");
        }
    }
}
