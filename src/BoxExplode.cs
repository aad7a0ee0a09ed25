/*
 * Throws a box's child pieces apart and lets them fall under gravity, then hands the box back to
 * the LevelLoader once the pieces have dropped below the view. Start measures the visible world
 * height from the camera's screen corners. Explode places each piece at the box, reactivates it
 * and gives it random speeds and spin. Update integrates that motion every frame and does the
 * cleanup.
 */
using System;
using UnityEngine;

public class BoxExplode : MonoBehaviour {
	private Transform[] pieces;
	private float[] ySpeed;
	private float[] xSpeed;
	private float[] rotations;
	private int counter;
	public AudioClip fx_onHit;
	private int size;
	private System.Random rnd = new System.Random();
	private float gravity = -370; 
	private LevelLoader levelLoader;
	private GameObject mainCamera;
	private float height;
	private float radius;
	private int maxYSpeedIndex;
	private float gravityFactor = 1f;
	private AudioSource myAudio;
	/// <summary>
	/// Fetches the AudioSource on first use and caches it.
	/// </summary>
	private AudioSource Audio {
		get {
			if(myAudio == null)
				myAudio = audio;
			return myAudio;
		}
	}

	// Use this for initialization
	void Start () {
		mainCamera = GameObject.Find("Main Camera");
		Vector3 bottomLeft = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0,0, 0));
		Vector3 topRight = Camera.mainCamera.ScreenToWorldPoint( 
		                                                            new Vector3(Screen.width, Screen.height, 0));
		Vector3 targetSize = topRight - bottomLeft;
		height = targetSize.y;
		// radius is half the view height, the distance from the camera's centre to the bottom edge
		// of the view.
		radius = height /2;
		
		
		
	
	}
	
	public void Explode(float xSpeed, float ySpeed){
		Explode(xSpeed, ySpeed,1f);
	}
	public void Explode ( float xSpeed, float ySpeed, float gravityFactor) {
		this.gravityFactor = gravityFactor;
		size = transform.GetChildCount();
		if(levelLoader == null) {
			levelLoader = GameObject.Find("LevelLoader").GetComponent<LevelLoader>();
		}
		
		if(pieces == null) {
			pieces = new Transform[size];
			this.ySpeed = new float[size];
			this.xSpeed = new float[size];
			rotations = new float[size];
		}
		for(int i = 0; i < size; i++) {
			if(pieces[i] == null) {
				// Children are looked up by the names Piece_01, Piece_02 and so on; later
				// explosions reuse the found pieces and reactivate them.
				pieces[i] = transform.FindChild("Piece_0"+(i+1));
			}else {
				pieces[i].gameObject.SetActive(true);
			}
		}
		counter = 0;
		if(fx_onHit != null) {
			Audio.clip = fx_onHit;
			Audio.Play();
		}
		
		float maxYSpeed = Single.MinValue;
		for(int i = 0; i < size; i++) {
			pieces[i].transform.position = transform.position;
			// For each piece, vertical speed is the given value plus 0 to 100, horizontal speed is
			// ten times the given value plus -50 to 50, and spin is -500 to 500 degrees per
			// second. Example: Explode(2, 300) gives x speeds of 20 ± 50 and y speeds of 300 to
			// 400.
			float ySpeedTemp = ySpeed + ((float)rnd.NextDouble() * 100);
			// All pieces start together under the same gravity, so the piece with the highest
			// launch speed stays highest and is the last to fall out of view.
			if(ySpeedTemp > maxYSpeed) {
				maxYSpeedIndex = i;
				maxYSpeed = ySpeedTemp;
			}
			this.ySpeed[i] = ySpeedTemp;
			this.xSpeed[i] = xSpeed * 10 + ((float)rnd.NextDouble() - 0.5f) * 100;
			rotations[i] = (float)(rnd.NextDouble() * 1000 - 500);
		}
	}
	
	// Update is called once per frame
	void Update () {
		counter++;
		float deltaTime = Time.deltaTime;
		for(int i = 0; i < size; i++) {
			Transform piece = pieces[i];
			Vector3 pos = piece.transform.position;
			ySpeed[i] += (gravity * deltaTime) * gravityFactor;
			piece.RotateAround(pos, new Vector3(0,0,1), rotations[i] * deltaTime);
			piece.transform.position += new Vector3(xSpeed[i] * deltaTime, ySpeed[i] * deltaTime, 0);
		}
		// Cleanup waits for that piece to pass 10 units below the bottom of the view and for the
		// hit sound to finish.
		if(pieces[maxYSpeedIndex].position.y < mainCamera.transform.position.y - radius - 10 && !Audio.isPlaying){
			for(int i = 0; i < size; i++) {
				pieces[i].transform.position += new Vector3(0,0,-100);
			}
			levelLoader.Dispose(gameObject);
			gameObject.SetActive(false);
			foreach(Transform piece in pieces) {
				piece.gameObject.SetActive(false);
			}
		}
		
		
	}
}
