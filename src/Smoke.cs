/*
 * Moves a smoke puff by itself: Start picks a random horizontal speed in -50..50 and a spin in
 * -500..500 degrees per second, and each frame integrates position, rotates the puff about its own
 * centre and grows its scale.
 */
using System;
using UnityEngine;

public class Smoke : MonoBehaviour
{
    private static System.Random rnd = new System.Random();
    private float y;
    private float ySpeed;
    private float yAcc;
    private float x;
    private float xSpeed;
    private float rotation;

    /// <summary>
    /// Vertical speed is set to 90% of the given value.
    /// </summary>
    public void SetSpeed(float speed)
    { this.ySpeed = speed*0.9f; }

    private void Start()
    {
        x = this.transform.position.x;
        y = this.transform.position.y;
        xSpeed = (float) (-50 + rnd.NextDouble()*100);
        rotation = (float) (rnd.NextDouble()*1000 - 500);
    }

    private void Update()
    {
        float delta = Time.deltaTime;
        this.ySpeed += this.yAcc*delta;
        this.y += this.ySpeed*delta;
        this.x += this.xSpeed*delta;

        this.transform.position = new Vector3(this.x, this.y, this.transform.position.z);
        this.transform.RotateAround(this.transform.position, new Vector3(0, 0, 1), this.rotation*delta);

        // Growth is per frame, not per second: at 60 frames a second the scale rises about 5.9
        // times in one second.
        float growthRate = 1.03f;
        this.transform.localScale = new Vector3(this.transform.localScale.x*growthRate, this.transform.localScale.y*growthRate, 1);
    }
}
