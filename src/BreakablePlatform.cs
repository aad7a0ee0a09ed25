/*
 * Runs a platform that shifts its depth relative to the goat and, once something collides with it,
 * breaks and falls. While intact, Update moves it to z 0 when it is below the goat's feet and the
 * goat is falling, and to z 20 when it is more than 10 units above them; in between, it stays
 * where it is. A collision plays a random break sound and animation, moves the platform to z 20
 * and lets it fall under gravity until Reset restores it.
 */
using System;
using UnityEngine;

public class BreakablePlatform : MonoBehaviour, ICanDispose {
	private BoxCollider boxCollider;
	public AudioClip[] fx_break;
	private bool canBreak;
	private PackedSprite sprite;
	private bool isBroken;
	private string animToPlayNextUpdate;
	private bool isTriggerHelper;

	private float gravity = -370; 
	private float ySpeed = -10;
	
	public void Reset(){
		ySpeed = 0;
		isBroken = false;
		if(sprite == null){
			sprite = GetComponent<PackedSprite>();
		}
		// The animation is only queued here and is started by the next Update; the _sl suffix is
		// used when Constants.HaveShadow is false.
		animToPlayNextUpdate = "idle" + (Constants.HaveShadow(transform) ? "" :"_sl");
	}
	// Use this for initialization
	void Start () {
		boxCollider = GetComponent<BoxCollider>();
		if(sprite == null){
			sprite = GetComponent<PackedSprite>();
		}
		
	}

	// Update is called once per frame
	void Update () {
		if(animToPlayNextUpdate != null){
			sprite.PlayAnim(animToPlayNextUpdate);
			animToPlayNextUpdate = null;
		}
		if(!isBroken){//change layer
			Goat goat = Manager.Goat;
			float colliderY = boxCollider.transform.position.y;
			float goatBottom = goat.Y - Manager.GoatHalfHeight;
			Vector3 pos = transform.position;
			if (colliderY < goatBottom &&
				goat.ySpeed < 0) {
				if (pos.z != 0)
					transform.position = new Vector3(pos.x, pos.y, 0);
				
			} else if (colliderY > goatBottom + 10
			           &&
			           pos.z != 20)
				transform.position = new Vector3(pos.x, pos.y, 20);
		}else { //fall
			ySpeed += gravity * Time.deltaTime;
			transform.position += new Vector3(0,ySpeed *Time.deltaTime, 0);
		}

	}
	public void OnCollisionEnter(Collision collision) {
		if(!isBroken) {
			// Range with int bounds excludes the upper bound, so only the first two clips can be
			// picked.
			audio.clip = fx_break[UnityEngine.Random.Range(0,2)];
			audio.Play();
			sprite.PlayAnim("break" + (Constants.HaveShadow(transform) ? "" :"_sl"));
			isBroken = true;
			transform.position = new Vector3(transform.position.x, transform.position.y, 20);
		}
	}
	public bool CanDispose() {
		return true;
	}
}
