/*
 * Pins a tutorial hint to the lower-left corner of the view and removes it once the score reaches
 * scoreLimit.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
	private float height;
	private Score scoreScript;
	public int scoreLimit;

	private float width;
	// Use this for initialization
	void Start ()
	{
		scoreScript = GameObject.Find ("Score").GetComponent<Score> ();
		Vector3 start = Camera.mainCamera.ScreenToWorldPoint (new Vector3 (0, 0, 0));
		Vector3 end = Camera.mainCamera.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height, 0));
		Vector3 difference = end - start;
		width = difference.x;
		height = difference.y;
		
		
		Vector3 parentPosition = transform.parent.transform.position;
		// Places the hint 18 units in from the left and bottom edges, raised by
		// Manager.BannerOffset.
		transform.position = new Vector3 (parentPosition.x - width / 2 + 18, parentPosition.y - height / 2 + 18 + Manager.BannerOffset, transform.position.z);
	}
	
	// Update is called once per frame
    bool disable;
	void Update ()
	{
		// disable makes sure Destroy is requested only once.
		if (!disable && scoreScript.MyScore >= scoreLimit) {
			disable = true;
			Destroy (this.gameObject);
		}
	}
}
