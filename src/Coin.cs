/*
 * Collectible coin that, when touched by a Player-tagged object, plays a pickup animation and
 * sound, falls under its own gravity and updates the coin count and HUD. When the pickup animation
 * completes, the coin waits for its sound to end, clears its motion, deactivates itself and hands
 * itself to the level loader. A static counter shared by all coins steps through the sound clips
 * during quick successive pickups.
 */
using UnityEngine;

public class Coin : MonoBehaviour, ICanDispose
{
	public AudioClip[] fx_coins;
	private BoxCollider boxCollider;

	/// <summary>
	/// Static time of the last pickup by any coin; a gap longer than timeLimit seconds restarts the
	/// sound sequence.
	/// </summary>
	private static float startTimeLimit = 0;
	private float timeLimit = 5;
	private static int CoinSound { get; set; }

	private PackedSprite sprite;
	private bool disposeNextUpdate;
	
	private AudioSource Audio { get; set;}

	public void Reset() {
		if(boxCollider == null)
			boxCollider = GetComponent<BoxCollider>();
		if(Audio == null) Audio = audio;

		// Reset clears only picked; the motion fields are cleared when the coin disposes itself in
		// Update.
		picked = false;
	}
	
	private void Start()
	{
		if(Audio == null) Audio = audio;
		if(boxCollider == null)
			boxCollider = GetComponent<BoxCollider>();
		sprite = GetComponent<PackedSprite>();
		sprite.SetAnimCompleteDelegate(AnimComplete);
	}

	private bool haveGravity;
	private float y;
	private float ySpeed;
	/// <summary>
	/// Negative, so a picked coin speeds up downward from rest.
	/// </summary>
	private float yAcc = -200;
	private bool picked;

	private void Update()
	{
		if(haveGravity) {
			var deltaTime = Time.deltaTime;

			ySpeed += yAcc * deltaTime;
			y += ySpeed * deltaTime;

			transform.position = new Vector3(transform.position.x, y, transform.position.z);
		}

		// Runs only after AnimComplete, and waits for the sound so deactivation does not cut it
		// off.
		if(!Audio.isPlaying && disposeNextUpdate) {
			disposeNextUpdate = false;
			haveGravity = false;
			ySpeed = 0;
			y = 0;
			sprite.PlayAnim("idle");

			gameObject.SetActive(false);
			if(Manager.LevelLoader != null)
				Manager.LevelLoader.Dispose(gameObject);
		}
	}

	public void OnTriggerEnter(Collider collider)
	{
		var obj = collider.gameObject;

		if(!picked && obj.tag == "Player") {
			picked = true;
			sprite.PlayAnim("bling");

			// Example: pickups at 1 s and 3 s continue the sequence, while a pickup at 9 s first
			// resets CoinSound to 0.
			if(Time.time - Coin.startTimeLimit > timeLimit)
				Coin.CoinSound = 0;
			
			Coin.startTimeLimit = Time.time;
			y = transform.position.y;

			ySpeed = 0;
			haveGravity = true;

			// The modulo cycles the clips: with 3 clips, the fourth quick pickup plays clip 0
			// again.
			Audio.clip = fx_coins[CoinSound++ % fx_coins.Length];
			Audio.Play();

			if(Manager.PauseButton != null) {
				Manager.PauseButton.HUDCoin.SetActive(true);
				Manager.PauseButton.CoinsLabel.SetActive(true);

				if(Manager.Score != null) {
					Manager.Score.NewCoin();

					var text = Manager.Score.TotalCoins().ToString();
					// The label text is only assigned when it has changed.
					if(Manager.PauseButton.CoinsLabelSpriteText.Text != text)
						Manager.PauseButton.CoinsLabelSpriteText.Text = text;
				}
			}
			if(Manager.HUDCoin != null) {
				Manager.HUDCoin.ResetCounter();
				Manager.HUDCoin.FixPosition();
			}
		}
	}

	void AnimComplete (SpriteBase sprite)
	{
		// Disposal is deferred to Update, which also checks that the sound has ended.
		disposeNextUpdate = true;
	}

	public bool CanDispose()
	{
		return !Audio.isPlaying;
	}
}
