/*
 * Moving platform variant of MovableEntity that adds sound. Move restarts a looping travel clip
 * whenever the audio source is idle. Each horizontal reversal plays a one-shot click through
 * ChangeDirection before the base flip is applied. Otherwise movement follows the same bounce
 * rules as the base Move.
 */
using UnityEngine;

public class Movable_Platform : MovableEntity
{
    public AudioClip fx_back;
    public AudioClip fx_foward;
    public AudioClip fx_click;

    protected override void ChangeDirection()
    {
        // The click replaces the looping clip. Once the click finishes, the isPlaying check in
        // Move starts the travel loop again.
        Audio.clip = fx_click;
        Audio.loop = false;
        Audio.Play();
        base.ChangeDirection();
    }

    protected override void Move()
    {
        float deltaTime = Time.deltaTime;
        if (deltaTime > Constants.LimitDeltaTime)
        {
            return;
        }
        if (sideType == SideType.Left || sideType == SideType.Right)
        {
            // Audio is assigned in the base Start, so it must have run before Move is called.
            if (!Audio.isPlaying)
            {
                Audio.clip = fx_foward;
                Audio.loop = true;
                Audio.Play();
            }
            if (transform.position.x < -width / 2 && speed < 0)
            {
                speed *= -1;
                ChangeDirection();
            }
            if (transform.position.x > width / 2 && speed > 0)
            {
                speed *= -1;
                ChangeDirection();
            }
            transform.position = new Vector3(transform.position.x + (speed * Time.deltaTime), transform.position.y, transform.position.z);
        }
        else if (sideType == SideType.Up || sideType == SideType.Down)
        {
            if (!Audio.isPlaying)
            {
                Audio.clip = fx_foward;
                Audio.loop = true;
                Audio.Play();
            }
            // Vertical reversals are silent, because ChangeDirection is not called here.
            if (transform.position.y < maxDown && speed < 0)
            {
                speed *= -1;
            }
            if (transform.position.y > maxUp && speed > 0)
            {
                speed *= -1;
            }
            transform.position = new Vector3(transform.position.x, transform.position.y + (speed * Time.deltaTime), transform.position.z);
        }
    }
}
