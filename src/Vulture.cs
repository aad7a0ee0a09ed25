/*
 * An enemy that kills the goat on contact unless, at that moment, the goat can kill it. Each
 * Update, while alive, sets canDie from the goat's state: true when the goat WillKillEnemies or is
 * falling with this collider's centre below its feet plus 10. In that case z is set to 0. The flag
 * becomes false when the centre is above the goat's feet, and z moves to 20 if the goat is
 * shielded. OnCollisionEnter uses that flag to kill the goat or to kill the vulture. On death a
 * random clip plays, the body is launched and falls under gravity at z 20, and feathers spawn.
 * CanDispose then holds off disposal while the non-looping death sound plays.
 */
using UnityEngine;

public class Vulture : MonoBehaviour, ICanDispose {
	public GameObject TargetPrefab;
	public AudioClip[] fx_die;
	BoxCollider boxCollider;
	float ySpeed = 50;
	float gravity = -370;
	float y;
	bool canDie;
	PackedSprite sprite;
	bool isDead;
	bool playAnimNextUpdate;

	private AudioSource Audio {
		get;
		set;
	}

	public bool CanDie{
		get{
			return canDie;
		}
	}
	
	/// <summary>
	/// Restores the living state and queues the horizontal animation for the next Update.
	/// </summary>
	public void Reset(){
		y = 0;
		ySpeed = 0;
		playAnimNextUpdate = true;
		isDead = false;
	}

	// Use this for initialization
	void Start(){
		Audio = audio;
		boxCollider = GetComponent<BoxCollider>();
		sprite = GetComponent<PackedSprite>();
	}
	
	// Update is called once per frame
	void Update () {

		if(playAnimNextUpdate){
			sprite.PlayAnim("horizontal");
			playAnimNextUpdate = false;
		}

		Vector3 position = transform.position;

		if(!isDead){
			Goat goat = Manager.Goat;
			// goatY is the bottom of the goat: its Y minus half its height.
			float goatY = goat.Y - Manager.GoatHalfHeight;
			float yCenter = boxCollider.transform.position.y;

			// Example: goat Y 100 and half-height 20 give goatY 80; a falling goat makes a vulture
			// centred at 85 killable, since 85 < 90.
			if(goat.WillKillEnemies || (goat.ySpeed < 0 && yCenter < goatY + 10)){
				canDie = true;
				if(position.z != 0){
					transform.position = new Vector3 (position.x, position.y, 0);	
				}
			}else if(yCenter > goatY){
				canDie = false;
				if(goat.IsShield && position.z != 20){
					transform.position = new Vector3 (position.x, position.y, 20);
				}
			}
		}else{
			if(position.z != 20){
				transform.position = new Vector3 (position.x, position.y, 20);
			}
			// After death ySpeed starts at 50 and drops 370 per second, so the body rises for
			// about 0.135 s and then falls.
			ySpeed += gravity * Time.deltaTime;
			y += ySpeed * Time.deltaTime;
			transform.position = new Vector3 (position.x, y, 20);
		}
	}

	void OnCollisionEnter(Collision collision){
		if(!isDead){
			bool isPlayer = (collision.gameObject.tag == "Player");
			if(!canDie && isPlayer){
				if(!Manager.Goat.IsShield){
					Manager.Goat.Die();
				}
			}else if(isPlayer){
				if(!isDead){
					// The int overload of Random.Range excludes its upper bound, so any index of
					// fx_die can be chosen.
					Audio.clip = fx_die[Random.Range(0,fx_die.Length)];
					Audio.loop = false;
					Audio.Play();
					isDead = true;
				}
				sprite.PlayAnim("die");
				ySpeed = 50;
				y = transform.position.y;
				transform.position = new Vector3 (transform.position.x, y, 20);

				if(Manager.LevelLoader != null){
					GameObject feathers = Manager.LevelLoader.Create("VultureFeathers");
					feathers.SetActive(true);
					feathers.transform.position = transform.position;

					for(int i = 0; i < feathers.transform.GetChildCount(); i++){
						GameObject child = feathers.transform.GetChild(i).gameObject;
						child.SetActive(true);
					}
				
					BoxExplode boxExplode = feathers.GetComponent<BoxExplode>();
					boxExplode.Explode(0, -20, 0.2f);
				}
			}
		}
	}

	/// <summary>
	/// Returns false only while a non-looping clip is playing, which lets the death sound finish;
	/// it returns true when Audio is null.
	/// </summary>
	public bool CanDispose(){
		if(Audio != null){
			if(Audio.isPlaying && !Audio.loop){
				return false;
			}else{
				return true;
			}
		}
		return true;
	}

}
