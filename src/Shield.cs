/*
 * Drives the shield visual's lifetime. StartCountDown plays a looping sound and arms the timer,
 * and Update blinks the shield by moving it between z 0 and z -1000, slowly from half the duration
 * and quickly from 80% of it. At the end it plays the off sound, parks the shield at z -1000 and
 * tells the goat to disable the shield.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
    public AudioClip fx_on;
    public AudioClip fx_off;
    public float rateToBlinkSlowly = 0.3f;
    public float rateToBlinkFast = 0.1f;
    private float startTime;
    private float targetTime;
    private bool startCountdown = false;
    private float seconds;
    private bool show;
    private float nextBlink;
    private float limitToBlinkSlowly;
    private float limitToBlinkFast;

    private void Start()
    {
    }

    /// <summary>
    /// Only this sets startTime, so it has to run for each activation; StartCountDown then replaces
    /// the blink limits computed here with its own.
    /// </summary>
    public void Reset()
    {
        this.startTime = Time.time;
        this.limitToBlinkSlowly = Manager.Goat.shieldTime*0.30f;
        this.limitToBlinkFast = Manager.Goat.shieldTime*0.80f;
        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, 0f);
    }

    private void Update()
    {
        if (this.startCountdown)
        {
            this.seconds = Time.time - this.startTime;
            // Worked example with the default rates: for a 10 s shield, blinking toggles every 0.3
            // s from 5 s to 8 s, then every 0.1 s until the end.
            if (this.seconds > this.limitToBlinkSlowly && this.seconds < this.limitToBlinkFast)
            {
                if (Time.time > this.nextBlink)
                {
                    this.show = !this.show;
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.show ? 0 : -1000);
                    this.nextBlink = Time.time + this.rateToBlinkSlowly;
                }
            }
            else if (this.seconds > this.limitToBlinkFast)
            {
                if (Time.time > this.nextBlink)
                {
                    this.show = !this.show;
                    this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.show ? 0 : -1000);
                    this.nextBlink = Time.time + this.rateToBlinkFast;
                }
            }

            // Once elapsed time reaches targetTime the shield is left at z -1000 whatever the
            // blink phase was.
            if (this.seconds >= this.targetTime)
            {
                this.audio.clip = this.fx_off;
                this.audio.loop = false;
                this.audio.Play();
                this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, -1000f);
                this.startCountdown = false;
                Manager.Goat.DisableShield();
            }
        }
    }

    public void StartCountDown(float time)
    {
        this.audio.clip = this.fx_on;
        this.audio.loop = true;
        this.audio.Play();
        this.targetTime = time;
        this.startCountdown = true;
        this.limitToBlinkSlowly = this.targetTime/2.0f;
        this.limitToBlinkFast = this.targetTime*0.8f;
    }
}
