/*
 * Moves an object back and forth along one axis every frame, reversing at fixed limits. Start and
 * Reset record the start position and the vertical limits. PlayAnim sets the sign of speed from
 * sideType and picks a horizontal or vertical animation. Update re-runs PlayAnim once after a
 * Reset, then calls Move every frame. Horizontal movers bounce between -width/2 and +width/2
 * around x = 0, where width comes from the screen width. Vertical movers bounce between the start
 * Y plus paceUp and the start Y minus paceDown. PositionInFuture predicts a horizontal mover's
 * position, and subclasses can override ChangeDirection and Move.
 */
using System;
using UnityEngine;

public class MovableEntity : MonoBehaviour
{
    public SideType sideType;
    public bool doHorizontalFlip;
    public float speed = 50;
    public float paceUp = 30;
    public float paceDown = 30;
    /// <summary>
    /// Absolute Y limits for vertical movers, taken from the position at Start or Reset plus or
    /// minus the pace values.
    /// </summary>
    protected float maxUp;
    protected float maxDown;
    /// <summary>
    /// Horizontal travel range, centred on x = 0. It is only set for Left and Right movers.
    /// </summary>
    protected float width;

    private PackedSprite sprite;

    [HideInInspector]
    public float startX;

    [HideInInspector]
    public float startY;

    private string myName;

    public AudioSource Audio { get; set; }

    /// <summary>
    /// Set by Reset so that the next Update re-applies direction and animation to an object that is
    /// being reused.
    /// </summary>
    private bool playAnimNextTime;

    public void Reset()
    {
        startX = transform.position.x;
        startY = transform.position.y;
        maxUp = transform.position.y + paceUp;
        maxDown = transform.position.y - paceDown;
        playAnimNextTime = true;
    }

    // Use this for initialization
    private void Start()
    {
        Audio = audio;
        // Strips the clone suffix so that instantiated copies still match the name test in
        // PlayAnim.
        myName = name.Replace("(Clone)", string.Empty);
        startX = transform.position.x;
        startY = transform.position.y;
        maxUp = transform.position.y + paceUp;
        maxDown = transform.position.y - paceDown;
        sprite = GetComponent<PackedSprite>();

        PlayAnim();
    }

    private void PlayAnim()
    {
        string sufix = string.Empty;
        if (myName == "Movable_Platform")
        {
            // Platforms use the "_sl" animation variant when Constants.HaveShadow reports no
            // shadow.
            sufix = Constants.HaveShadow(transform) ? string.Empty : "_sl";
        }
        switch (sideType)
        {
            case SideType.Left:
                // Taking Math.Abs before applying the sign makes direction depend only on
                // sideType, whatever sign earlier bounces left in speed.
                speed = (Math.Abs(speed) * -1);
                // Width must be known before Move's edge checks. It reads the sprite, so Start
                // assigns sprite before calling PlayAnim.
                setScreenWidth();
                ChangeDirection();
                sprite.PlayAnim("horizontal" + sufix);
                break;
            case SideType.Right:
                speed = (Math.Abs(speed));
                setScreenWidth();
                ChangeDirection();
                sprite.PlayAnim("horizontal" + sufix);
                break;
            case SideType.Down:
                speed = (Math.Abs(speed) * -1);
                sprite.PlayAnim("vertical" + sufix);
                break;
            case SideType.Up:
                speed = (Math.Abs(speed));
                sprite.PlayAnim("vertical" + sufix);
                break;
        }
    }

    public Vector3 PositionInFuture(float time)
    {
        if (sideType == SideType.Left || sideType == SideType.Right)
        {
            float deltaX = Math.Abs(speed) * time;
            // x is the distance left to the edge the object is heading toward. For example, with
            // width 200, position x 40, speed 50 and time 2: deltaX = 100 and x = 100 - 40 = 60.
            float x = speed < 0 ? width / 2 + transform.position.x : width / 2 - transform.position.x;
            if (x > deltaX)
            {
                return new Vector3(deltaX * Math.Sign(speed) + transform.position.x, transform.position.y + 1, 0);
            }
            else
            {
                // Overshoot is reflected back from the edge once. In the example, 100 - (100 - 60)
                // = 60, so the object reaches 100 and returns to 60. Only a single bounce is
                // modelled.
                return new Vector3(Math.Sign(speed) * (width / 2 - (deltaX - x)), transform.position.y + 1, 0);
            }
        }
        else
        {
            // Vertical movers report their current position unchanged.
            return transform.position;
        }
    }

    private void setScreenWidth()
    {
        // The margin is 1.2 sprite widths, so the object turns before its sprite leaves the
        // screen.
        width = Manager.ScreenWidth - (sprite.width * 1.2f);
    }

    protected virtual void ChangeDirection()
    {
        if (doHorizontalFlip)
        {
            // The x scale is set to exactly ±1 from the direction of travel, which replaces any
            // other x scale magnitude.
            transform.localScale = new Vector3(Math.Sign(speed), transform.localScale.y, transform.localScale.z);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (playAnimNextTime)
        {
            PlayAnim();
            playAnimNextTime = false;
        }
        Move();
    }

    protected virtual void Move()
    {
        float deltaTime = Time.deltaTime;
        // Frames whose deltaTime exceeds the limit are skipped entirely, so a stall does not make
        // the object jump.
        if (deltaTime > Constants.LimitDeltaTime)
        {
            return;
        }
        if (sideType == SideType.Left || sideType == SideType.Right)
        {
            // Checking direction as well as position makes each overshoot reverse speed only once.
            // The object can be one frame's step past the limit when it turns.
            if (transform.position.x < -width / 2 && speed < 0)
            {
                speed *= -1;
                ChangeDirection();
            }
            if (transform.position.x > width / 2 && speed > 0)
            {
                speed *= -1;
                ChangeDirection();
            }
            transform.position = new Vector3(transform.position.x + (speed * deltaTime), transform.position.y, transform.position.z);
        }
        else if (sideType == SideType.Up || sideType == SideType.Down)
        {
            // Vertical reversals do not call ChangeDirection, so vertical movers never flip.
            if (transform.position.y < maxDown && speed < 0)
            {
                speed *= -1;
            }
            if (transform.position.y > maxUp && speed > 0)
            {
                speed *= -1;
            }
            transform.position = new Vector3(transform.position.x, transform.position.y + (speed * deltaTime), transform.position.z);
        }
    }
}
