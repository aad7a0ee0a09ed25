/*
 * Builds a second column of ten tiles at x = -600 above a fixed y offset, then reveals and
 * recycles them as this object rises, with score stages at 15000 and 20000. Start creates every
 * tile inactive, each stacked one unit short of a full height above the last, and leaves top at 0.
 * Update walks top forward, activating each tile on first use and later moving the oldest tile
 * above the current top. It repeats until the stack reaches two screen heights above this object.
 * newCount counts finished steps and ends the column after ten of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BackgroundUpper : MonoBehaviour {
	public GameObject background;
	private float yOffeset = 10316.39f;
	private float backgroundHeight;
	private float x = -600;
	private IList<GameObject> backgrounds = new List<GameObject>();
	private IList<PackedSprite> packedSprites = new List<PackedSprite>();
	private int layer;
	private int size = 10;
	private int top;
	private SpriteManager manager;
	
	private int count;
	private int newCount;
	
	private int currentAnim;
	
	// Use this for initialization
	void Start () {
		manager = transform.FindChild("BackgroundSpriteManager").gameObject.GetComponent<SpriteManager>();
		GameObject bg = Instantiate(background, new Vector3(x, yOffeset, -1), Quaternion.identity) as GameObject;
		
		backgroundHeight = bg.GetComponent<PackedSprite>().height;
		// The first tile is created at the offset only to measure it, then lifted by one full
		// height.
		bg.transform.position = new Vector3(x, yOffeset + backgroundHeight, -1);
		backgrounds.Add(bg);
		packedSprites.Add(bg.GetComponent<PackedSprite>());
		packedSprites[0].manager = manager;
		packedSprites[0].Managed = true;
		packedSprites[0].drawLayer = NextLayer() ;
		manager.AddSprite(packedSprites[0]);
		count++;
		bg.SetActive(false);
		// count ends equal to size here, so every tile exists before Update runs.
		while(count < size) {
			float newY = bg.transform.position.y;
			bg = Instantiate(background, new Vector3(x, newY+(backgroundHeight -1), -1), Quaternion.identity) as GameObject;
			backgrounds.Add(bg);
			packedSprites.Add(bg.GetComponent<PackedSprite>());
			packedSprites[count].manager = manager;
			packedSprites[count].Managed = true;
			packedSprites[count].drawLayer = NextLayer();
			manager.AddSprite(packedSprites[count]);
			count++;
			bg.SetActive(false);

			}
			
		top = 0;
	}
	
	private int NextLayer(){
		int layer_tmp = layer;
		layer =(layer + 1) % 2;
		return(layer_tmp);	
	}
	// Update is called once per frame
	void Update () {
		Vector3 self = transform.position;
		GameObject bg = backgrounds[top];
		// newCount adds one virtual tile height, minus one unit, per finished step, so the loop
		// can end once no tile moves.
		while(bg.transform.position.y + newCount*(backgroundHeight - 1)+backgroundHeight/2 < self.y+Manager.ScreenHeight*2) {
			if(count < size) {

				float newY = bg.transform.position.y;
				bg = Instantiate(background, new Vector3(x, newY+(backgroundHeight -1), -1), Quaternion.identity) as GameObject;
				backgrounds.Add(bg);
				packedSprites.Add(bg.GetComponent<PackedSprite>());
				packedSprites[count].manager = manager;
				packedSprites[count].Managed = true;
				packedSprites[count].drawLayer = NextLayer();
				manager.AddSprite(packedSprites[count]);
				count++;
				
				
				
			}else {
				float newY = bg.transform.position.y;
				// On the first pass, the tile at top is already in place one unit short of a full
				// height above the previous one, so the move only activates it and sets z to 0.
				// After the wrap back to index 0, tiles really climb.
				top = (top+1) % size;
				int nextAnim = NextAnim();
				if(nextAnim == -1){
					newCount++;
					// After ten finished steps, all tiles and this object are destroyed.
					if(newCount == size) {
						foreach(GameObject go in backgrounds) {
							Destroy(go);
						}
						Destroy(gameObject);
					}
				}else {
					if(!backgrounds[top].activeSelf) {
						backgrounds[top].SetActive(true);
					}

					backgrounds[top].transform.position = new Vector3(x, newY+(backgroundHeight -1),
					                                          0);
					
					packedSprites[top].drawLayer = NextLayer();
					packedSprites[top].PlayAnim(nextAnim);
				}
			}
			bg = backgrounds[top];
		}
	}
	
	/// <summary>
	/// A score below 15000 gives 0. The first call at or above 15000 gives transition 1, then 2
	/// while below 20000, then transition 3 once, then -1. Example: score 16000 after currentAnim 0
	/// returns 1, then 2 on later calls.
	/// </summary>
	private int NextAnim(){
		if(Manager.Score.MyScore < 15000){
			currentAnim = 0; return 0;
		}else{
			if(currentAnim < 1){
				currentAnim = 1; return 1;
			}
		}
		if(Manager.Score.MyScore < 20000){
			currentAnim  = 2; return 2;
		}else{
			if(currentAnim < 3){
				currentAnim = 3; return 3;
			}
		}
		
		currentAnim = 4;
		return -1;
	}
}
