/*
 * Keeps the sprite's animation in step with the game's pause, pausing it each frame while
 * Time.timeScale is 0 and unpausing it otherwise.
 */
using UnityEngine;

public class SpriteAnimPause : MonoBehaviour
{
    private PackedSprite sprite;

    private void Start()
    {
        this.sprite = GetComponent<PackedSprite>();
    }

    private void Update()
    {
        if (Time.timeScale == 0f)
        {
            this.sprite.PauseAnim();
        }
        else
        {
            this.sprite.UnpauseAnim();
        }
    }
}
