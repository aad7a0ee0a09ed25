/*
 * Enemy that the goat either stomps or dies to. Each Update decides whether the spider can be
 * killed right now: it can when the goat is in a killing state, or when the goat is falling and
 * the spider's top is below the goat's feet plus 10 units. A player collision then either kills
 * the goat, unless it is shielded, or kills the spider, which plays a random death sound, spawns
 * exploding blood and falls away under gravity. CanDispose holds off disposal while a non-looping
 * sound is playing.
 */
using System;
using UnityEngine;

public class Spider : MonoBehaviour, ICanDispose
{
    public GameObject TargetPrefab;
    public AudioClip[] fx_die;
	private BoxCollider boxCollider;
    private bool canDie;
	private float halfGoatHeight;
    private PackedSprite sprite;
    private bool isDead = false;
	/// <summary>
	/// ySpeed, gravity and y drive only the fall after death; Reset zeroes y and ySpeed so the
	/// spider can be reused.
	/// </summary>
	private float ySpeed = 50f;
	private float gravity = -370;
	private float y;
    private bool playAnimNextUpdate;

	public bool CanDie
    {
        get { return this.canDie; }
    }

	public void Reset()
	{
		y = 0;
		ySpeed = 0;
		playAnimNextUpdate = true;
		isDead = false;
	}

	private void Start()
	{
		this.boxCollider = GetComponent<BoxCollider>();
		this.sprite = GetComponent<PackedSprite>();
        this.sprite.PlayAnim("walk");
	}

    private void Update()
    {
        if (playAnimNextUpdate)
        {
            sprite.PlayAnim("walk");
            playAnimNextUpdate = false;
        }
		Vector3 position = this.transform.position;

		if(!isDead)
		{
			Goat goat = Manager.Goat;
            // Worked example: goat Y 100 with half height 15 puts the feet at 85, so a falling
            // goat can kill a spider whose top is under 95.
            float goatBottom = goat.Y - Manager.GoatHalfHeight;
			float spiderTop = this.boxCollider.bounds.max.y;
			if ((goat.WillKillEnemies || (goat.ySpeed < 0f && spiderTop < goatBottom + 10f)))
			{
				this.canDie = true;
				if (position.z != 0f)
				{
					this.transform.position = new Vector3(position.x, position.y, 0f);
				}
				// Returning here skips the overlap check below, so canDie stays true for this
				// frame.
				return;
			}

			// When neither branch applies, canDie keeps the value from an earlier frame; while a
			// shielded goat overlaps, the spider is pushed to z 20.
			if (spiderTop > goatBottom)
			{
				this.canDie = false;
				if (goat.IsShield && position.z != 20f)
				{
					this.transform.position = new Vector3(position.x, position.y, 20f);
				}

			}
		}
		else 
		{
			if (position.z != 20f)
        	{
            	this.transform.position = new Vector3(position.x, position.y, 20f);
			}
			
			//applying gravity effect to spiders
			ySpeed += gravity * Time.deltaTime;
			// Starting from the 50 set at death, the spider rises for 50/370, about 0.14 s, before
			// falling.
			y += ySpeed * Time.deltaTime;
			this.transform.position = new Vector3(this.transform.position.x, y, 20f);
		}
    }

	private void OnCollisionEnter(Collision collision)
	{
		if(!isDead)
		{
			bool isPlayer = collision.gameObject.tag == "Player";

	        if (!this.canDie && isPlayer)
	        {
	            if (!Manager.Goat.IsShield)
	            {
	                Manager.Goat.Die();
	            }
	            return;
	        }
	        
			if (isPlayer)
	        {
				if(!isDead)
				{
					// Integer Random.Range excludes its upper bound, so any index of fx_die can be
					// picked.
					audio.clip = this.fx_die[UnityEngine.Random.Range(0,this.fx_die.Length)];
       				audio.loop = false;
       				audio.Play();
					isDead = true;
				}
	            // Later collisions are ignored by the outer isDead check, so the bump animation
	            // and the relaunch at ySpeed 50 happen once per life.
	            sprite.PlayAnim("bump");
				ySpeed = 50;
				y = this.transform.position.y;
				this.transform.position = new Vector3(this.transform.position.x, y, 20);
				
				// Blood
	            if(Manager.LevelLoader != null)
	            {
	                GameObject prefab = Manager.LevelLoader.Create("SpiderBlood");
	                prefab.SetActive(true);
	                prefab.transform.position = this.transform.position;
	                for (int i = 0; i < prefab.transform.GetChildCount(); i++)
	                {
	                    GameObject spiderPart = prefab.transform.GetChild(i).gameObject;
	                    spiderPart.SetActive(true);
	                }
	                prefab.GetComponent<BoxExplode>().Explode(0.0f, 0.0f, 0.8f);
	            }
	        }
		}
	}
    /****************** Interface ICanDispose *************************/
    public void onDispose()
    {
    }
	
	/// <summary>
	/// A non-looping sound such as the death cry blocks disposal until it ends; looping audio does
	/// not block it.
	/// </summary>
	public bool CanDispose()
	{
		if(this.audio != null && audio.isPlaying && !audio.loop)	
			return false;
		return true;
	}
}
