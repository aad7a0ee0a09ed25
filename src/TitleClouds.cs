/*
 * Scrolls two copies of a cloud strip to the left at a steady speed and wraps each one behind the
 * other, so the band looks endless. Start places them side by side from x 0. Update moves them and
 * re-places any copy that has left the screen.
 */
using UnityEngine;

public class TitleClouds : MonoBehaviour
{
	private Transform clouds01;
	private Transform clouds02;
	private float width;
	private float cloudWidth;
	
	private float speed = 20;
	
	private float xCloud01;
	private float xCloud02;
	
	// Use this for initialization
	void Start ()
	{
		Vector3 start = Camera.mainCamera.ScreenToWorldPoint (new Vector3 (0, 0, 0));
		Vector3 end = Camera.mainCamera.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height, 0));
		Vector3 difference = end - start;
		width = difference.x;
		
		clouds01 = GameObject.Find ("Cloud01").transform;
		clouds02 = GameObject.Find ("Cloud02").transform;
		
		// Sprite width scaled by the parent's x scale, giving world units.
		cloudWidth =  clouds01.GetComponent<PackedSprite> ().width * transform.parent.localScale.x;
		
		xCloud01 = 0;
		xCloud02 = cloudWidth;
		
		clouds01.transform.position = new Vector3 (xCloud01, clouds01.transform.position.y, 0); 
		clouds02.transform.position = new Vector3 (xCloud02, clouds02.transform.position.y, 0);
	}
	
	// Update is called once per frame
	void Update ()
	{
		float offset = speed * Time.deltaTime;
		xCloud01 += -offset;
		xCloud02 += -offset;
		
		clouds01.transform.position = new Vector3 (xCloud01, clouds01.transform.position.y, 0); 
		clouds02.transform.position = new Vector3 (xCloud02, clouds02.transform.position.y, 0); 
		
		// A copy wraps once its right edge passes the left screen edge, taking world x 0 as the
		// screen centre. Example: with width 320 and cloudWidth 400, cloud 1 wraps below x -360
		// and moves to xCloud02 + 400.
		if (xCloud01 + cloudWidth/2 < -width / 2) {
			xCloud01 = cloudWidth + xCloud02;
			clouds01.transform.position = new Vector3 (xCloud01, clouds01.transform.position.y, 0);
		}
		
		if (xCloud02 + cloudWidth/2 < -width / 2) {
			xCloud02 = cloudWidth + xCloud01;
			clouds02.transform.position = new Vector3 (xCloud02, clouds02.transform.position.y, 0);
		}
		
		
	}
}
