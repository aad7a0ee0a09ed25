/*
 * A rocket (also used as the eagle) that carries the goat upward. OnTriggerEnter attaches the goat
 * on player contact, moves the rocket to the goat's height, starts the flight, disables the
 * collider and queues a box explosion. Update spawns the explosion once if allowed. Each frame it
 * then accelerates upward up to maxSpeed, steers x by accelerometer while the goat is aboard, and
 * refreshes the camera. When the flown distance reaches Height, the goat is detached, subject to
 * the skip-level and bonus rules. Reset returns a pooled rocket to its unflown state.
 */
using System;
using UnityEngine;

public class Rocket : MonoBehaviour, ICanDispose
{
    public string boxName;
    public float height = 500;
    public float rocketSpeed = 160;
    public float rocketAcceleration = 30;
    private float maxSpeed;
    private bool canAttach = true;
    private bool dontDetachOnBonusBlock = false;
    private string levelToSkip = string.Empty;
    private float y;
    private float x;
    private float eagleHeightDone = 0;
    private float ySpeed = 0;
    private Goat goat;
    private bool doFly = false;
    private PackedSprite sprite;
    private AccelerometerController controller;

    public AudioClip fx_flying;
    private bool doExplosion = false;
    private BoxCollider myBoxCollider;
    private float heightDelta;
    private float goatYSpeed;

    public bool CanMakeExplosion { get; set; }

    public void Reset()
    {
        levelToSkip = string.Empty;
        dontDetachOnBonusBlock = false;
        CanMakeExplosion = true;
        doExplosion = false;
        ySpeed = 0;
        if (sprite != null)
        {
            sprite.PlayAnim("static");
        }
        canAttach = true;
        doFly = false;
        eagleHeightDone = 0;
        // Clears any mirroring applied at attach by making the x scale positive.
        transform.localScale = new Vector3(Math.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);

        if (goat == null)
        {
            goat = GameObject.Find("Goat").GetComponent<Goat>();
        }

        x = transform.position.x;
        myBoxCollider = GetComponent<BoxCollider>();
        myBoxCollider.enabled = true;
    }

    public bool CanDispose()
    {
        // Recycling is allowed when the rocket is not flying, or once the goat has been detached.
        return !doFly || goat == null;
    }

    // Use this for initialization
    private void Start()
    {
        // maxSpeed is the speed after accelerating over height, from v² = v0² + 2ah. With the
        // defaults: sqrt(160² + 2*30*500) = sqrt(55600), about 235.8.
        maxSpeed = (float)Math.Sqrt(rocketSpeed * rocketSpeed + 2 * rocketAcceleration * height);
        sprite = GetComponent<PackedSprite>();
        controller = GetComponent<AccelerometerController>();

        if (goat == null)
        {
            goat = GameObject.Find("Goat").GetComponent<Goat>();
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (doExplosion && CanMakeExplosion)
        {
            doExplosion = false;
            if (Manager.LevelLoader != null)
            {
                // The explosion uses the goat's facing and its vertical speed captured at attach.
                int dir = Math.Sign(goat.transform.localScale.x);
                GameObject go = Manager.LevelLoader.Create(boxName);
                go.SetActive(true);
                go.transform.position = transform.position;
                for (int i = 0; i < go.transform.GetChildCount(); i++)
                {
                    GameObject child = go.transform.GetChild(i).gameObject;
                    child.SetActive(true);
                }
                go.GetComponent<BoxExplode>().Explode(dir, this.goatYSpeed);
            }
        }
        if (doFly)
        {
            // A ySpeed of zero marks the first flight frame, so the climb starts at rocketSpeed.
            if (ySpeed == 0)
            {
                ySpeed = rocketSpeed;
            }

            float deltaTime = Time.deltaTime;
            // Over-long frames return early, so nothing moves and the detach check is skipped for
            // that frame.
            if (deltaTime > Constants.LimitDeltaTime)
            {
                return;
            }

            ySpeed += rocketAcceleration * deltaTime;
            ySpeed = Mathf.Min(maxSpeed, ySpeed);

            if (goat != null)
            {
                // Flown distance is only counted while the goat is aboard.
                eagleHeightDone += ySpeed * deltaTime;
                x = controller.getXPosition(gameObject, x);
            }
            y = transform.position.y + (ySpeed * deltaTime);

            transform.position = new Vector3(x, y, 0);

            if (goat != null)
            {
                // Keeps goat.Y equal to the goat's transform while it is carried.
                goat.Y = goat.transform.position.y;
            }
            Manager.CameraFollowGoat.Refresh();
        }

        // Once the goat is detached it is set to null, so this block runs only once per flight.
        if (goat != null && eagleHeightDone >= Height && Manager.LevelLoader.getCurrentLevel() != levelToSkip)
        {
            // The flag is set at attach if that happened outside a bonus level. In that case
            // detaching is held back while the current level is a bonus level.
            if (!dontDetachOnBonusBlock || (dontDetachOnBonusBlock && !Manager.LevelLoader.IsCurrentLevelBouns))
            {
                goat.DoRocketDetach(transform.position, ySpeed);
                goat = null;
            }
        }
    }

    private float Height
    {
        get
        {
            // heightDelta makes the detach point the rocket's original Y plus height. For example,
            // a rocket at 300 and goat at 280 give a delta of 20, so the rocket flies 520 from 280
            // and ends at 800.
            return height + heightDelta;
        }
    }

    public void OnTriggerEnter(Collider collider)
    {
        GameObject go = collider.gameObject;
        if (go.tag == "Player" && canAttach && goat.CanAttach && !goat.isAttached)
        {
            if (Manager.LevelLoader != null)
            {
                // Passes a height of 90% of the flight above the rocket's current Y.
                Manager.LevelLoader.SetIgnoreHeight(transform.position.y + height * 0.9f, 0.2, false);
            }
            dontDetachOnBonusBlock = !Manager.LevelLoader.IsCurrentLevelBouns;
            audio.clip = fx_flying;
            audio.Play();
            controller.posX = transform.position.x;
            x = transform.position.x;
            heightDelta = transform.position.y - goat.Y;
            transform.position = new Vector3(transform.position.x, goat.Y, transform.position.z);
            goatYSpeed = goat.ySpeed;
            goat.DoRocketAttach(gameObject);
            canAttach = false;
            // Mirrors the rocket to face the same way as the goat.
            transform.localScale = new Vector3(Math.Sign(goat.transform.localScale.x) * transform.localScale.x, transform.localScale.y, transform.localScale.z);
            sprite.PlayAnim("fly");
            doFly = true;
            // The collider is disabled to prevent a second trigger. Reset re-enables it.
            myBoxCollider.enabled = false;
            doExplosion = true;
        }
    }

    public void SkipCurrentLevel()
    {
        string currentLevel = Manager.LevelLoader.getCurrentLevel();
        // Only four-character level names are recorded. Otherwise levelToSkip keeps its value,
        // which Reset clears.
        if (currentLevel.Length == 4)
        {
            levelToSkip = currentLevel;
        }
    }
}
