/*
 * Breakable cloud that moves between two depths according to where it sits relative to the
 * character, and plays a break animation and a random sound when exploded. Reset restores the
 * idle, visible state so the object can be shown again, and CanDispose holds back disposal until a
 * non-looping sound finishes.
 */
using System;
using UnityEngine;

public class Cloud : MonoBehaviour, ICanDispose
{
	private BoxCollider boxCollider;
	private bool isSolid, isExploded;
	private PackedSprite sprite;
	private AudioSource Audio { get; set;}

	public AudioClip[] fx_sound;

	public void Reset() {
		isExploded = false;
		if(sprite == null)
			sprite = GetComponent<PackedSprite>();

		// Animation names take the _sl suffix at or above Constants.LimitOfShadow.
		sprite.PlayAnim("idle" + (Constants.HaveShadow(transform) ? string.Empty : "_sl" ));
		sprite.Hide(false);

		if(Audio == null) Audio = audio;
	}

	private void Start()
	{
		if(Audio == null) Audio = audio;
		boxCollider = GetComponent<BoxCollider>();
		if(sprite == null)
			sprite = GetComponent<PackedSprite>();
	}

	private void Update()
	{
		if(!isExploded) {
			var goat = Manager.Goat;

			var colliderY = boxCollider.transform.position.y;
			var pos = transform.position;

			// A cloud below the character's feet while it falls is moved to z 0; once it is more
			// than 10 units above the feet it goes to z 20.
			if(colliderY < goat.Y - Manager.GoatHalfHeight && goat.ySpeed < 0) {
				if(pos.z != 0)
					transform.position = new Vector3(pos.x, pos.y, 0);
			}
			else if(colliderY > goat.Y - Manager.GoatHalfHeight + 10 && pos.z != 20) {
				transform.position = new Vector3(pos.x, pos.y, 20);
			}
		}
	}

	public void Explode()
	{
		if(!isExploded) {
			if(fx_sound.Length > 0) {
				Audio.clip = fx_sound[UnityEngine.Random.Range(0,fx_sound.Length)];
				Audio.Play();
			}

			sprite.PlayAnim("explode" + (Constants.HaveShadow(transform) ? string.Empty : "_sl" ));

			isExploded = true;
			// Puts the exploded cloud at z 20, the same depth used for clouds above the character.
			transform.position = new Vector3(transform.position.x, transform.position.y, 20);
		}
	}

	public bool CanDispose()
	{
		// Without an AudioSource the cloud can always be disposed.
		if(Audio != null) {
			if(Audio.isPlaying && !Audio.loop)
				return false;
			else
				return true;
		}
		return true;
	}
}
