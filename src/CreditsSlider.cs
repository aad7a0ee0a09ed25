/*
 * Scrolls the credits list automatically, speeding up slowly, until the user moves it or the end
 * is reached.
 */
using UnityEngine;

public class CreditsSlider : MonoBehaviour
{
	public GameObject[] itens;
	private float height, width;
	private UIScrollList scrollList;
	private float scrollPosition;
	private float speed;
	private float acc = 0.005f;
	private bool auto = true;

	private void Start()
	{
		Vector3 screenPosMin = Camera.mainCamera.ScreenToWorldPoint(new Vector3(0, 0, 0));
		Vector3 screenPosMax = Camera.mainCamera.ScreenToWorldPoint(
			new Vector3(Screen.width, Screen.height, 0));
		Vector3 diff = screenPosMax - screenPosMin;
		width = diff.x;
		height = diff.y;

		scrollList = GetComponent<UIScrollList>();
		// The viewable area covers the whole screen in world units.
		scrollList.viewableArea = new Vector2(width, height);
		scrollList.ScrollListTo(scrollPosition);
	}

	private void Update()
	{
		if(auto) {
			// Any difference from the position last set here means the list was moved by other
			// input, so automatic scrolling stops for good; a value past 1 also stops it.
			if(scrollList.ScrollPosition != scrollPosition || scrollPosition > 1)
				auto = false;
			else {
				// Speed grows by 0.005 per second up to 0.05, so full speed is reached after 10
				// seconds.
				speed = Mathf.Min(0.05f, speed + acc * Time.deltaTime);
				scrollPosition += speed * Time.deltaTime;
				scrollList.ScrollListTo(scrollPosition);
			}
		}
	}
}
