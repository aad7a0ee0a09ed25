/*
 * Flies a thrown helmet on a falling arc: constant downward acceleration, a random sideways drift
 * and a steady spin.
 */
using UnityEngine;
using System;

public class Helm : MonoBehaviour
{
    private float y;
    private float ySpeed;
	private float x;
	private float xSpeed;
	private float rotation;
	/// <summary>
	/// Static, so every helmet draws from one generator.
	/// </summary>
	static System.Random rnd = new System.Random();

	private float yAcc = -370;
	
	public void SetSpeed(float speed){
		// Slightly damped: 200 becomes 199.
		ySpeed = speed * 0.995f;
	}
	
	// Use this for initialization
	void Start ()
    {
		x = transform.position.x;
		y = transform.position.y;
		// Sideways drift is uniform in [-20, 20).
		xSpeed = (float)(-20 + rnd.NextDouble() * 40);
		rotation = 300;
	}
	
	// Update is called once per frame
	void Update ()
    {
		var dt = Time.deltaTime;
		if(dt > Constants.LimitDeltaTime)
			return;


		ySpeed += yAcc * dt;
        y += ySpeed * dt;
		x += xSpeed * dt;

        transform.position = new Vector3(x, y, transform.position.z);
		// Spins 300 degrees per second around its own center on the z axis.
		transform.RotateAround(transform.position, new Vector3(0f, 0f, 1f), rotation * dt);
	}
}
