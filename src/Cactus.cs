/*
 * Kills the goat once when a Player-tagged collider enters this trigger while goat.CanDie holds,
 * and plays this object's audio; Reset re-arms it.
 */
using UnityEngine;

public class Cactus : MonoBehaviour, ICanDispose
{
	private bool canAddSmallySpeed;
	
	public Cactus()
	{

	}
	
	public void Reset()
	{
		Start();
		canAddSmallySpeed = true;
	}
	
	public void Start () {
	}
	
	void Update () {

	}
	
	public void OnTriggerEnter (Collider collider)
	{
		GameObject go = collider.gameObject;
		Goat goat = Manager.Goat;
		if (go.tag == "Player" && goat.CanDie)
		{
			if (canAddSmallySpeed)
			{
				goat.Die();
				this.audio.Play();
				goat.AddSmalltYSpeed();
			}
			// Cleared after each qualifying contact, so later hits do nothing until Reset.
			canAddSmallySpeed = false;			
		}
	}
	
	public bool CanDispose()
	{
		return true;
	}
}
