/*
 * Moves the player character itself: it computes its height from its own vertical speed and
 * gravity, and takes its horizontal position from the AccelerometerController. Start places it on
 * the ground and Update holds it there for 50 frames. After that, each Update runs one of three
 * modes: normal ballistic flight, riding a rocket or eagle at its attach point, or dashing toward
 * the locked target. Collisions set a new upward speed from the surface's height, and a key press
 * can start a dash. Other objects call the public methods to attach, detach, shield, kill, revive
 * or launch it from the cannon.
 */
using System;
using UnityEngine;

public class Goat : MonoBehaviour
{
    System.Random rnd = new System.Random();
    public GameObject[] smokes;
    
    private bool dead = false;

    private AccelerometerController controller;
    private PackedSprite sprite;
    private GUIText posData;
    private float posX;
    private float factor;
    private float y;
    
    [HideInInspector]
    public float ySpeed;
    public GameObject shieldPrefab;
    private GameObject goatShield;
    private Shield goatShieldCode;
    public float shieldTime;
    private bool isShield = false;
    public bool isAttached = false;
    private GoatActionType goatActionType;
    private BoxCollider myCollider;
    public float moveSpeed = 10.0f;
    private bool haveKillPower = false;
    private bool avoidEnemies;
    /// <summary>
    /// Counts Update calls up to 50; until then the goat is pinned in place and no physics or input
    /// runs.
    /// </summary>
    private int waitToStart;
    private GameObject lockedTarget;
    private Vector3 dashVector;
    public float treeSpringJumpFactor = 2f;
    public float netSpringJumpFactor = 4f;
    public float jump = 80;
    public float gravity = -370;

    public AudioClip[] fx_expressions;
	public AudioClip[] fx_shep_audio;
	public AudioClip fx_die;
	public AudioClip[] fx_dash;
	public AudioClip[] fx_dash_hit;
    public AudioClip fx_revive;
    private int current_shep = 0;
    private GameObject lastPlatform;
    /// <summary>
    /// Update calls left during which WillKillEnemies stays true after a dash ends.
    /// </summary>
    private int endDashNextUpdate;
    private Vector3 positionInFuture;
    private Transform attachPoint;
    private bool imWaitingCannonExplode;
    private bool playFxDie;
    private float precision = 100;
    private float dashSpeed = 300;
    /// <summary>
    /// Gravity as set at Start; Revive restores it after the dead fall zeroes gravity.
    /// </summary>
    private float startGravity;

    public float Y
    {
        get { return y; }
        set { y = value; }
    }

    public bool IsDead { get; private set; }

	public GameObject NextLockTarget {get; private set; }
	public float NextLockTargetDistance {get; private set;}
	public bool isDash {get; set;}
	public bool JumpingByCannon { get; private set; }

    /// <summary>
    /// Accepts a closer candidate, or the current target again at any distance, so a moving
    /// target's distance stays current. NextLockTargetDistance starts at float.MaxValue, so the
    /// first candidate always wins.
    /// </summary>
    public void SetNextLockTarget(GameObject nextLockTarget, float nextLockTargetDistance) {
        if (nextLockTargetDistance < NextLockTargetDistance || NextLockTarget == nextLockTarget)
        {
            this.NextLockTarget = nextLockTarget;
            this.NextLockTargetDistance = nextLockTargetDistance;
        }
    }
    
	void Start ()
	{
        Audio = audio;
        startGravity = gravity;
        Screen.sleepTimeout = 0;
		NextLockTargetDistance = float.MaxValue;
		sprite = GetComponent<PackedSprite>();
        sprite.PlayAnim("sleep");
        myCollider = GetComponent<BoxCollider>();
        
        var ground = GameObject.Find("Ground");
        // Resting height: ground top plus half the goat's height, so the goat's center sits on the
        // ground surface.
        y = ground.GetComponent<BoxCollider>().bounds.max.y + myCollider.bounds.size.y / 2f;
        if (!imWaitingCannonExplode) {
			transform.position = new Vector3 (transform.position.x, y, transform.position.z);
		}
        ySpeed = 0.0f;
        posX = 0f;
        controller = GetComponent<AccelerometerController>();
        controller.posX = 0f;
        waitToStart = 0;
	}
	
	/// <summary>
	/// Truncates toward negative infinity at two decimals: 1.237 gives 1.23, -1.231 gives -1.24.
	/// </summary>
	float RoundToDecimal(float num){
		return Mathf.Floor(num * precision) / precision;
	}
	
	void Update ()
	{
		if(imWaitingCannonExplode) {
			// Setting 50 here means the 50-frame startup hold is skipped once the cannon releases
			// the goat.
			waitToStart = 50;
			return;
		}

		var dt = Time.deltaTime;
		// Frames with an overly long delta are skipped entirely so one step can't throw the goat
		// too far.
		if(dt > Constants.LimitDeltaTime)
			return;

		// The death sound is stopped while time is frozen and restarted once time scale returns to
		// 1.
		if(audio.clip != null && audio.clip == fx_die) {
			if (Time.timeScale == 0 && audio.isPlaying) {
				audio.Stop();
				playFxDie = true;
			} 
			else if (Time.timeScale == 1 && playFxDie) {
				audio.Play();
				playFxDie = false;
			}
		}
		
		// Tiny per-frame chance of a random expression sound.
		DoExpression(0.0001f);
		if (endDashNextUpdate > 0)
		    endDashNextUpdate--;
		
		if (waitToStart < 50) {
			transform.position = new Vector3 (posX, y, 0);
			waitToStart++;
			return;
		}

		// Position is driven by hand every frame, so any physics velocity is cleared.
		rigidbody.velocity = Vector3.zero;

		checkTouch ();

		switch (goatActionType) {
		case GoatActionType.Default:
			var curAnim = sprite.GetCurAnim ();
			// Falling ends every boost state: kill power, cannon launch and enemy avoidance last
			// only while rising.
			if (ySpeed < 0) {
				haveKillPower = false;
			    JumpingByCannon = false;
			    avoidEnemies = false;
			    if (curAnim == null || curAnim.name != "down")
			    {
			        if (!IsDead)
                        sprite.PlayAnim("down");    
			    }
			} else {
				if (curAnim == null || curAnim.name != "up") {
				    if (!IsDead)
					    sprite.PlayAnim ("up");
				}
			}
			// Speed is updated before position; with gravity -370 and ySpeed 200, a 0.02 s frame
			// gives ySpeed 192.6 and moves y up by 3.852.
			ySpeed += gravity * dt;
			y += ySpeed * dt;
			posX = controller.getXPosition (this.gameObject, posX);
			transform.position = new Vector3 (posX, y, 0);
			break;

		case GoatActionType.Rocket:
			if (transform.position != attachPoint.position)
				transform.position = attachPoint.position;
			break;

		case GoatActionType.Dash:
			transform.position = transform.position + dashVector * dt;
			y = transform.position.y;
            posX = transform.position.x;

			// The dash ends when the target is below the goat or the goat has passed the predicted
			// x in the direction it is moving.
			if (lockedTarget.transform.position.y < y || (positionInFuture.x < posX && dashVector.x > 0) || (positionInFuture.x > posX && dashVector.x < 0)) {
                posX = lockedTarget.transform.position.x;
				
				var trgtCollider = lockedTarget.GetComponent<BoxCollider>();
				var deltaY = (trgtCollider.bounds.max.y + myCollider.bounds.size.y / 2f) - y;
				if (deltaY < 0) deltaY = 0;
				// The bounce peaks jump units above where the goat would rest on the target, with
				// deltaY clamped so the bounce is never lower than jump; with gravity -370, jump
				// 80 and deltaY 0 this gives sqrt(59200), about 243.3.
				ySpeed = (float)Math.Sqrt(-2 * gravity * (jump + deltaY));
				
				NextLockTargetDistance = float.MaxValue;
				goatActionType = GoatActionType.Default;
				
			    // Keeps kill power for four more updates so a collision just after the hit still
			    // counts as an attack.
			    endDashNextUpdate = 4;
			    // Range with integers excludes the upper bound, so index 0 or 1.
			    audio.clip = fx_dash_hit[UnityEngine.Random.Range(0,2)];
			    audio.Play ();
			    return;
			}
			break;
		}
		
		// Once a dead goat falls faster than 800 units per second, it stops in place.
		if(IsDead && ySpeed < -800) {
			ySpeed = 0;
			gravity = 0;
		}
			
	}

    void OnCollisionEnter(Collision collision)
    {
		// Attached, dead or attacking goats ignore collision bounces.
		if(isAttached || IsDead || WillKillEnemies)
            return;
		
		var other = collision.gameObject;
		isDash = false;

		// A vulture that can't die blocks nothing unless the shield is on.
		if (other.tag == "Vulture" && !other.GetComponent<Vulture>().CanDie && !IsShield)
		    return;   
		
		if (other.tag == "Platform") {
			if (lastPlatform != null) {
				if (other.GetInstanceID () == lastPlatform.GetInstanceID ()) {
					audio.clip = fx_shep_audio [current_shep];
				} else {
					// The step index advances only when landing on a different platform; the same
					// platform repeats its note.
					audio.clip = fx_shep_audio [current_shep++];
				}
			}
			lastPlatform = other;
			// Wraps after index 11 is used: landing at 11 plays note 11, moves to 12, and is reset
			// to 0.
			if (current_shep > 11) {
				current_shep = 0;
			}
			audio.Play ();
		}

        var trgtCollider = other.GetComponent<BoxCollider>();
        var deltaY = 0f;
        // Breakable platforms keep deltaY at 0 and fall through every branch below, so they give
        // no bounce.
        if (other.tag != "BreakablePlatform")
            deltaY = (trgtCollider.bounds.max.y + myCollider.bounds.size.y / 2f) - y;

        if (other.tag == "TreeSpring") {
            other.GetComponent<TreeSpring>().DoBoing();
            // A tree spring doubles the bounce height: sqrt(2*370*(160+deltaY)), about 344 at
            // deltaY 0.
            ySpeed = Mathf.Sqrt(-2 * gravity * (jump * treeSpringJumpFactor + deltaY));
			DoExpression(0.4f);
            avoidEnemies = true;
        } else if (other.tag == "NetSpring") {
		    other.GetComponent<PackedSprite>().PlayAnim("netBoing" + (Constants.HaveShadow(other.transform) ? "" : "_sl"));
            ySpeed = Mathf.Sqrt(-2 * gravity * (jump * netSpringJumpFactor + deltaY));
            DoExpression(0.6f);
            avoidEnemies = true;
				Debug.Log(ySpeed + "jump:"+jump+"deltay:"+deltaY);
        } else if (other.tag != "BreakablePlatform") {
		    if (other.name == "Cloud")
		    {
		        other.GetComponent<Cloud>().Explode();
		    }
            // v = sqrt(-2*g*h) makes the peak land jump units above the resting height on the
            // touched surface.
            ySpeed = Mathf.Sqrt(-2 * gravity * (jump + deltaY));
        }
    }
    
    public void DoRocketAttach (GameObject parent) {
		haveKillPower = true;
		goatActionType = GoatActionType.Rocket;
        if (parent.tag == "Eagle") {
            sprite.PlayAnim("eagle_goat_fly");
        } else if (parent.tag == "Rocket") {
            sprite.PlayAnim("rocket_goat_fly");
        }
        // Forces a positive x scale so the goat faces the default direction while riding.
        transform.localScale = new Vector3 (Math.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        gameObject.transform.parent = parent.transform;
		// The parent must have a child named AttachPoint; Update's Rocket case keeps the goat on
		// it.
		attachPoint = parent.transform.Find("AttachPoint");
        transform.position = attachPoint.position;
        this.rigidbody.velocity = Vector3.zero;
        ySpeed = 0.0f;
        isAttached = true;
        avoidEnemies = true;
	}
	
    public void DoRocketDetach (Vector3 goatPosition, float ySpeed) {
        this.ySpeed = ySpeed;
		goatActionType = GoatActionType.Default;
        y = goatPosition.y;
        gameObject.transform.parent = null;
        posX = goatPosition.x;
        // The controller's x is synced too, so tilt steering continues from the detach point.
        controller.posX = goatPosition.x;
        this.transform.position = goatPosition;
        isAttached = false;
	}
	
	void checkTouch() {
        // Any key press starts a dash unless the goat is attached, already dashing, dead or
        // launched by the cannon.
        if (!isAttached && goatActionType != GoatActionType.Dash && !IsDead && !JumpingByCannon && Input.anyKeyDown) {
            DoDash();
        }
    }

	private void DoDash() {
        lockedTarget = NextLockTarget;
		
        // A dash needs a target within DashDistance that is above the goat.
        if (NextLockTargetDistance < Constants.DashDistance) {
			if (lockedTarget.transform.position.y - y > 0){
		        audio.clip = fx_dash[UnityEngine.Random.Range(0, 2)];
		        audio.Play ();
		        isDash = true;
		        // Time to reach the target at dashSpeed, for example 150 / 300 = 0.5 s, used to
		        // aim at where a moving target will be.
		        var time = (NextLockTargetDistance) / dashSpeed;
		        var target = lockedTarget.GetComponent<MovableEntity>();
				positionInFuture = target == null ? lockedTarget.transform.position : target.PositionInFuture(time);
				
				dashVector = Vector3.Normalize(positionInFuture - transform.position) * dashSpeed;
				goatActionType = GoatActionType.Dash;
				// Flips the sprite to face the dash direction.
				transform.localScale = new Vector3 (Math.Sign(dashVector.x) * Math.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
				sprite.PlayAnim("dash");
			}
		}
	}
	
	public void EnableShield() {
        // The shield object is created once and reused; each call resets it and restarts its
        // countdown.
        if (goatShield == null) {
            goatShield = Instantiate(shieldPrefab, transform.position, Quaternion.identity) as GameObject;
            goatShieldCode = goatShield.GetComponent<Shield>();
            goatShield.transform.parent = transform;
        }
        goatShieldCode.Reset();
        goatShieldCode.StartCountDown(shieldTime);
        isShield = true;
    }
    
    public void DisableShield() {
        isShield = false;
	}
	
	public bool IsShield {
        get { return isShield; }
	}
	
	public void Die() {
        if (!dead)
        {
            dead = true;
            audio.clip = fx_die;
            audio.Play();
            IsDead = true;
            sprite.PlayAnim("die");
            // As a trigger the collider no longer blocks anything, so the dead goat falls through
            // platforms.
            GetComponent<BoxCollider>().isTrigger = true;
        }
    }
	
	public bool CanPickItens {
        get { return !IsDead; }
	}
	
	public bool CanAttach {
        get { return !IsDead && !JumpingByCannon; }
	}

    public bool WillKillEnemies {
        get { return haveKillPower || goatActionType == GoatActionType.Dash || endDashNextUpdate > 0 || JumpingByCannon; }
    }
    
    public bool AvoidEnemies {
        get { return avoidEnemies; }
    }
	
	public bool CanDie {
        get { return !IsShield && goatActionType != GoatActionType.Dash && goatActionType != GoatActionType.Rocket && !haveKillPower && !JumpingByCannon; }
	}

	void DoExpression(float chance){
		if (rnd.NextDouble() < chance) {
			audio.clip = fx_expressions[UnityEngine.Random.Range(0,2)];
			audio.loop = false;
			audio.Play();
		}
	}

	public void WaitCannonExplosion() {
        // Parks the goat far below the level and freezes Update until CannonExplode.
        transform.position = new Vector3(0, -1000, 0);
        imWaitingCannonExplode = true;
	}

    public void CannonExplode(float speed) {
        // JumpingByCannon lasts until the goat starts falling, then Update clears it.
        JumpingByCannon = true;
        ySpeed = speed;
        imWaitingCannonExplode = false;
	}

	public void AddSmalltYSpeed(){
		// Sets ySpeed to 150 rather than adding to it.
		ySpeed = 150;
	}

	public void Revive(){
		dead = false;
		IsDead = false;
		gravity = startGravity;
		GetComponent<BoxCollider> ().isTrigger = false;
		audio.clip = fx_revive;
		audio.Play ();
	}

	private AudioSource Audio { get; set; }
}
