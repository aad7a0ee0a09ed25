/*
 * Shows a fixed stack of three tiles at x = -900, with the stack's bottom at y = 0. Each tile is
 * active only while it overlaps the screen-height band centred on this object. The whole set is
 * removed once the top tile has been seen and all three have left view. A tile that becomes active
 * plays the animation with its own index on the next Update, through the shared playAnim slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Background_03 : MonoBehaviour {
	public GameObject background;
	
	private float x = -900;
	private float yOffeset;
	private float backgroundHeight;
	private IList<GameObject> backgrounds = new List<GameObject>();
	private IList<PackedSprite> packedSprites = new List<PackedSprite>();
	private int layer;
	private int playAnim = -1;
	
	private SpriteManager manager;
	
	private int count;
	
	private bool canDestroy;
	
	// Use this for initialization
	void Start () {
		manager = transform.FindChild("BackgroundSpriteManager").gameObject.GetComponent<SpriteManager>();
		for(int i = 0; i < 3; i++) {
			GameObject bg = Instantiate(background, new Vector3(x, yOffeset, -1), Quaternion.identity) as GameObject;
			backgroundHeight = bg.GetComponent<PackedSprite>().height;
			// The tile is created at y 0 only to read its height; half that height puts the first
			// tile's bottom edge at 0, and the others follow one full height apart.
			yOffeset = backgroundHeight/2;
			bg.transform.position = new Vector3(x, yOffeset+backgroundHeight*i, -1);
			backgrounds.Add(bg);
			packedSprites.Add(bg.GetComponent<PackedSprite>());
			packedSprites[i].manager = manager;
			packedSprites[i].Managed = true;
			packedSprites[i].drawLayer = NextLayer();
			manager.AddSprite(packedSprites[i]);
			bg.SetActive(false);
		}
		count++;
	}
	
	private int NextLayer(){
		int layer_tmp = layer;
		layer =(layer + 1) % 2;
		return(layer_tmp);	
	}
	// Update is called once per frame
	void Update () {
		bool allDestroy = true;
		for(int i = 0; i < 3; i++) {
			// This is checked before the visibility test, so a tile activated in this loop gets
			// its animation on the following frame.
			if(playAnim == i) {
				packedSprites[i].PlayAnim(i);
				playAnim = -1;
			}
			// A tile overlaps the band when its bottom is at or below the band's top and its top
			// is at or above the band's bottom.
			if(backgrounds[i].transform.position.y - backgroundHeight/2 <= transform.position.y + Manager.ScreenHeight/2) {
				if(backgrounds[i].transform.position.y + backgroundHeight/2 >= transform.position.y -Manager.ScreenHeight/2) {
					
					
					if(!backgrounds[i].activeSelf) {
						backgrounds[i].SetActive(true);
						playAnim = i;
						// canDestroy is set only after the last tile has been shown, so the
						// starting state, with all tiles inactive, cannot trigger destruction.
						if(i == backgrounds.Count-1) canDestroy = true;
					}
					
					
				}else {
					if(backgrounds[i].activeSelf) backgrounds[i].SetActive(false);
				}
				
			}else {
				if(backgrounds[i].activeSelf) backgrounds[i].SetActive(false);
			}
			allDestroy = allDestroy &&!backgrounds[i].activeSelf;
		}
		if(allDestroy && canDestroy) {
			for(int i = 0; i < 3; i++) {
				Destroy(backgrounds[i]);
			}
			Destroy(gameObject);
		}
		
	}
}
