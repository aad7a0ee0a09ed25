/*
 * Turns the device's horizontal tilt into a new x position for a controlled object, through one
 * getXPosition call per frame. Each call smooths Input.acceleration.x with an adaptive low-pass
 * filter, whose state lives in previousValue and valueY. It then picks a facing direction from the
 * result and mirrors the object's x scale to match. While the object's collider overlaps the
 * screen band, the filtered tilt becomes a clamped speed added to the given position; once the
 * object has left the band, the position is wrapped to the opposite side instead.
 */
using UnityEngine;

public class AccelerometerController : MonoBehaviour {
	public float moveSpeed = 500f;
	public float maxMoveSpeed = 300f;
	private float precision = 100f;
	private PackedSprite sprite;
	private Plane[] planes;
	private float baseValueX;
	private float baseValue = 0;
	private float baseValueZ;
	private float newAcceleration;
	private float accelerometerFilteredData;
	private float FILTERFACTOR =0.4f;
	private bool changedDir;
	private float previousValue = 0;
	private float MINSTEP= .02f;
	private float ATTENUATION =  5f;
	private float lastDir = 1f;
	private int direction;
	private float valueY = 0;
	public float posX;
	private GameObject myControlled;
	private float myControlledBoundsX;
	private float x;
	private float z;
	private GUIText accelDataGUI;
	private GUIText accelDataFilteredGUI;
	// Use this for initialization
	void Start () {
		direction = 0;
	}
	
	// Update is called once per frame
	void Update () {
	}
	/// <summary>
	/// Euclidean length of (x, y, z); for example, (3, 4, 0) gives 5.
	/// </summary>
	public float Norm(float x, float y, float z) {
		return Mathf.Sqrt(x * x + y * y + z * z);
	}
	public float getXPosition(GameObject controlled,float posX){
		float deltaTime= Time.deltaTime;
		this.posX = posX;
		if (controlled != myControlled) {
			myControlled = controlled;
			// The bounds width is cached per controlled object and read by GoatInside, so it is
			// re-measured only when a different object is passed.
			myControlledBoundsX = controlled.collider.bounds.size.x;
		}

		if (sprite == null) {
			sprite = controlled.GetComponent<PackedSprite>();
		}
		float realXVelocity = 0;
		
		float XInput = Input.acceleration.x;
		baseValue = XInput * FILTERFACTOR + previousValue * (1-FILTERFACTOR);
		// cutoff is 0 when the new reading is within MINSTEP (0.02) of the last output and reaches
		// 1 at twice that distance, so s ranges from 0.08 for small changes to 0.4 for large ones.
		// Example from rest: input 0.1 gives baseValue 0.04, cutoff 1, s 0.4 and output 0.064.
		float cutoff = Mathf.Clamp(Mathf.Abs(valueY - XInput)/MINSTEP -1, 0, 1);
		float s = (1-cutoff)*FILTERFACTOR/ATTENUATION+cutoff*FILTERFACTOR;
		valueY = XInput * s + baseValue * (1-s);
		previousValue = valueY;
		realXVelocity = valueY;
		// Filtered readings inside ±0.03 keep the previous direction.
		if (realXVelocity > 0.03f) {
			direction = 1;
				} else if (realXVelocity < -0.03f) {
						direction = -1;
				}
						
		Vector3 controlledScaled = controlled.transform.localScale;
		if (controlledScaled.x < 0 && direction > 0 && deltaTime > 0f) {//this thing flips the sprite
			controlled.transform.localScale = new Vector3(System.Math.Abs(controlledScaled.x),controlledScaled.y,controlledScaled.z);
		} else if (controlledScaled.x > 0 && direction < 0 && deltaTime > 0f) {
			controlled.transform.localScale = new Vector3(System.Math.Abs(controlledScaled.x)*-1,controlledScaled.y,controlledScaled.z);
		}

		if (!GoatInside(controlled)) {

			// Off screen, the object goes to the mirror of its x, pulled a fifth of the sprite
			// width back toward the centre; at exactly x = 0 the given position is kept.
			float myPos = controlled.transform.position.x;
			if (myPos > 0){
				posX = -myPos+sprite.width/5f;
				}else if(controlled.transform.position.x < 0){
					posX = -myPos-sprite.width/5f;
				};


		} else {
			float velocity = 0f;

			// A direction change gives zero speed for that frame. lastDir starts at 1, so a first
			// call whose direction is still 0, or is -1, also gives zero.
			if (direction != lastDir) {

				velocity = 0;
			} else {
				velocity = moveSpeed * (realXVelocity);
			}
			// With the default values, 500 × 0.064 gives 32 units per second, and the ±300 limit
			// is reached at a filtered tilt of 0.6.
			if (velocity >= maxMoveSpeed)
				velocity = maxMoveSpeed;
			else if (velocity <= -maxMoveSpeed)
				velocity = -maxMoveSpeed;
			lastDir = direction;
			posX += deltaTime *  velocity;
		}
		return posX;
	}

	/// <summary>
	/// True while any part of the cached bounds width overlaps the band of ±ScreenWidth/2 around x
	/// = 0.
	/// </summary>
	private bool GoatInside(GameObject controlled) {
		float x = controlled.collider.transform.position.x;
		if(x + myControlledBoundsX/2 >
		   -Manager.ScreenWidth/2 &&
		   x - myControlledBoundsX /2 < Manager.ScreenWidth/2) return true;
		return false;
	}

	/// <summary>
	/// Floors to two decimals with precision 100, so 1.239 becomes 1.23 and -1.231 becomes -1.24.
	/// </summary>
	private float RoundToDecimal(float num) {
		return Mathf.Floor(num * precision) / precision; 
	}

	
}
