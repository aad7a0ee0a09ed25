/*
 * Platform behaviour tied to the goat's position. Each Update sets the platform's z to 0 when it
 * is below the goat's feet while the goat is falling. It sets z to 20 when the platform is more
 * than 10 units above the feet. A random sound plays on contact with the player. CanDispose holds
 * off recycling while a non-looping sound is still playing. Reset queues the idle animation for
 * the next Update.
 */
using UnityEngine;

public class Platform : MonoBehaviour, ICanDispose
{
    private BoxCollider boxCollider;
    private bool isSolid;
    private float halfGoatHeight;

    public AudioClip[] fx_sound;
    private PackedSprite sprite;
    private AudioSource myAudio;
    private string animToPlayNextUpdate;

    public void Reset()
    {
        if (sprite == null)
        {
            sprite = GetComponent<PackedSprite>();
        }
        // The animation is queued rather than played here, and Update plays it and then clears it.
        animToPlayNextUpdate = "idle" + (Constants.HaveShadow(transform) ? string.Empty : "_sl");
    }

    private void Start()
    {
        boxCollider = GetComponent<BoxCollider>();
        halfGoatHeight = Manager.GoatHalfHeight;
        myAudio = audio;
    }

    private void Update()
    {
        if (animToPlayNextUpdate != null)
        {
            sprite.PlayAnim(animToPlayNextUpdate);
            animToPlayNextUpdate = null;
        }
        Goat goat = Manager.Goat;
        float platformY = boxCollider.transform.position.y;
        // The goat's feet: its Y minus half its height.
        float goatY = goat.Y - halfGoatHeight;
        Vector3 pos = transform.position;

        // Between these cases z is left unchanged: a platform up to 10 units above the feet, or
        // below the feet while the goat rises.
        if (platformY < goatY && goat.ySpeed < 0)
        {
            if (pos.z != 0)
            {
                transform.position = new Vector3(pos.x, pos.y, 0);
            }
        }
        else if (platformY > goatY + 10 && pos.z != 20)
        {
            this.transform.position = new Vector3(pos.x, pos.y, 20);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player" && fx_sound.Length > 0)
        {
            // The integer Random.Range excludes its upper bound, so any clip index from 0 to
            // Length - 1 can be chosen.
            audio.clip = fx_sound[Random.Range(0, fx_sound.Length)];
            audio.Play();
        }
    }

    public bool CanDispose()
    {
        // myAudio is set in Start, so before Start has run this returns true.
        if (myAudio != null)
        {
            // A looping sound does not block disposal. Only a one-shot sound still playing does.
            if (myAudio.isPlaying && !myAudio.loop)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }
    }
}
