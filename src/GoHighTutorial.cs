/*
 * Shows a bobbing arrow and hint text near the top of the screen once the score passes 300. It
 * removes the whole tutorial object when the score reaches scoreLimit. Start measures the visible
 * height in world units and hides both children. Update reveals them, animates the arrow and
 * checks the limit.
 */
using UnityEngine;

public class GoHighTutorial : MonoBehaviour
{
	private float height;
	private Score scoreScript;
	public int scoreLimit;

	private GameObject arrowGoHighTutorial;
	private GameObject textGoHighTutorial;
	private Vector3 parentPosition;
	private int count;
	private bool disable;
	// Use this for initialization
	void Start ()
	{
		scoreScript = GameObject.Find ("Score").GetComponent<Score> ();
		Vector3 start = Camera.mainCamera.ScreenToWorldPoint (new Vector3 (0, 0, 0));
		Vector3 end = Camera.mainCamera.ScreenToWorldPoint (new Vector3 (Screen.width, Screen.height, 0));
		Vector3 difference = end - start;
		// World-space height of the camera view, used to place the children relative to the top
		// edge.
		height = difference.y;
		
		arrowGoHighTutorial = transform.FindChild ("ArrowGoHighTutorial").gameObject;
		textGoHighTutorial = transform.FindChild ("TextGoHighTutorial").gameObject;
		
		parentPosition = transform.parent.transform.position;
		
		textGoHighTutorial.transform.position = new Vector3 (parentPosition.x, parentPosition.y + height / 2 - 38, transform.position.z);

		arrowGoHighTutorial.SetActive (false);
		textGoHighTutorial.SetActive (false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!arrowGoHighTutorial.activeSelf && scoreScript.MyScore > 300) {
			arrowGoHighTutorial.SetActive (true);
			textGoHighTutorial.SetActive (true);
		}
		
		if (arrowGoHighTutorial.activeSelf) {
			// count runs from 0 to 23. The arrow sits 22 units below the top edge for 12 frames,
			// then 26 units below for the next 12.
			if (Mathf.Floor (count / 12f) == 0) {
				arrowGoHighTutorial.transform.position = new Vector3 (parentPosition.x, parentPosition.y + height / 2 - 22, transform.position.z);
			} else {
				arrowGoHighTutorial.transform.position = new Vector3 (parentPosition.x, parentPosition.y + height / 2 - 26, transform.position.z);
			}
			
			count = (count + 1) % 24;
			
			// The limit is checked only once the arrow is showing.
			if (!disable && scoreScript.MyScore >= scoreLimit) {
				disable = true;
				Destroy (this.gameObject);
			}
		}
	}
}
