/*
 * Adds up the heights of all child sprites into height at start, so other code can read it along
 * with the child count.
 */
using UnityEngine;

public class BlockBackground : MonoBehaviour {
	[HideInInspector]
	public float height;
	[HideInInspector]
	public int childCount;

	// Use this for initialization
	void Start () {
	 	childCount = transform.GetChildCount();
		for (int i = 0; i < childCount; i++) {
			Transform child = transform.GetChild(i);
			SpriteRoot childPackedSprite = (SpriteRoot)child.gameObject.GetComponent(typeof(SpriteRoot));
			height += childPackedSprite.height;
		}
	}
}
