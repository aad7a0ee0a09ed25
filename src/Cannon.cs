/*
 * Runs a cannon launch as a frame-counted sequence. Explode parks the character off-screen and
 * arms the countdown, and Update plays the blast after 100 frames. On a later frame it fires the
 * character from the fire point, spends one stored cannon and raises the level loader's ignore
 * height. It then destroys the cannon once its sound ends.
 */
using UnityEngine;

public class Cannon : MonoBehaviour
{
	public GameObject helm;

	private PackedSprite sprite;
	private GameObject goatGameObject;
	private Goat goat;
	private Transform firePoint;
	private GameObject wickFire;
	
	private bool doExplode;
	private LevelLoader levelLoader;
	/// <summary>
	/// Counted in frames, not seconds, so the delay depends on frame rate.
	/// </summary>
	private int waitCount = 100;

	private GameObject GoatGameObject {
		get {
			if(goatGameObject == null)
				goatGameObject = GameObject.Find("Goat");
			return goatGameObject;
		}
	}

	private Goat Goat {
		get {
			if(goat == null)
				goat = GoatGameObject.GetComponent<Goat>();
			return goat;
		}
	}

	private void Start()
	{
		sprite = GetComponent<PackedSprite>();
		firePoint = transform.FindChild("FirePoint");
		wickFire = transform.FindChild("WickFire").gameObject;
		levelLoader = GameObject.Find("LevelLoader").GetComponent<LevelLoader>();
	}

	private void Update()
	{
		if(!doExplode)
			return;
		waitCount--;

		if(waitCount > 0)
			return;

		if(waitCount == 0) {
			sprite.PlayAnim("boom");
			DestroyObject(wickFire);
		}
		else if(waitCount == -1
		&& sprite.GetCurAnim().GetCurPosition() > 1) {
			// Reached only after the boom animation has moved past its second frame; until then
			// the branch below lifts the counter back to 0, so the next decrement tests -1 again.
			audio.Play();

			PlayerPrefs.SetInt(PlayerPrefsKeys.Cannons.ToString(), PlayerPrefs.GetInt(PlayerPrefsKeys.Cannons.ToString(), 0) - 1);
				PlayerPrefs.Save();

			float velocity = 2000f;
			// Ignore height is v²/2/370 scaled by 0.9: with velocity 2000 that is 5405.4 × 0.9 ≈
			// 4864.9 units above the cannon.
			levelLoader.SetIgnoreHeight(transform.position.y + (velocity * velocity/2/370f) * 0.9f, 0.01, true);

			GoatGameObject.transform.position = firePoint.position;

			Goat.CannonExplode(velocity);
			// At -2 the following frames fall to the last branch, which destroys the cannon after
			// its sound finishes.
			waitCount = -2;
		}
		else if(waitCount == -1){
			waitCount++;
		}
		else if(!audio.isPlaying) {
			DestroyObject(gameObject);
		}
	}

	public void Explode()
	{
		doExplode = true;
		Goat.WaitCannonExplosion();
		// Parks the character far away until the launch moves it to the fire point.
		GoatGameObject.transform.position = new Vector3(0, 0, -100);
	}
}
