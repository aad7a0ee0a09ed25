/*
 * Keeps a column of ten background tiles at x = -300 above this object and recycles them upward as
 * it rises, choosing each reused tile's animation from the score. Start stacks the tiles from y =
 * -800 and registers them with a child SpriteManager. Update moves the slot after top above the
 * current top tile, repeating until the stack reaches two screen heights past this object. Once
 * the score stages run out, tiles stop moving, and after ten such steps every tile and this object
 * are destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Background : MonoBehaviour {
	public GameObject background;
	
	private float backgroundHeight;
	private float x = -300;
	private IList<GameObject> backgrounds = new List<GameObject>();
	private IList<PackedSprite> packedSprites = new List<PackedSprite>();
	private int layer;
	private int size = 10;
	private int top;
	private SpriteManager manager;
	private int count;
	private int currentAnim;
	
	// Use this for initialization
	void Start () {
		manager = transform.FindChild("BackgroundSpriteManager").gameObject.GetComponent<SpriteManager>();
		float starty = -800;
		for(int i = 0; i< size; i++) {
			// backgroundHeight is still 0 for the first tile, so it sits at -800 and the rest at
			// -800 plus i heights.
			GameObject b = Instantiate(background, new Vector3(x, starty+backgroundHeight*i, -1), Quaternion.identity) as GameObject;
			if(i == 0) {
				backgroundHeight = b.GetComponent<PackedSprite>().height;
			}
			backgrounds.Add(b);
			packedSprites.Add(b.GetComponent<PackedSprite>());
			packedSprites[i].manager = manager;
			packedSprites[i].Managed = true;
			packedSprites[i].drawLayer = NextLayer() ;
			manager.AddSprite(packedSprites[i]);
		}
		top = size - 1;
	}
	
	/// <summary>
	/// Alternates 0, 1, 0, 1 so neighbouring tiles get different draw layers.
	/// </summary>
	private int NextLayer(){
		int layer_tmp = layer;
		layer =(layer + 1) % 2;
		return(layer_tmp);	
	}
	// Update is called once per frame
	void Update () {
		Vector3 self = transform.position;
		GameObject b = backgrounds[top];
		// count adds a virtual (backgroundHeight - 1) per finished step, raising the stack height
		// the loop compares against even though no tile moved.
		while(b.transform.position.y + count*(backgroundHeight - 1)+backgroundHeight/2 < self.y+Manager.ScreenHeight*2) {
			float newY = b.transform.position.y;
			top = (top+1) % size;
			int nextAnim = NextAnim();
			if(nextAnim == -1){
				count++;
				if(count == size) {
					foreach(GameObject go in backgrounds) {
						Destroy(go);
					}
					Destroy(gameObject);
				}
			}else {
				// A reused tile overlaps the previous one by one unit and moves from z -1 to 0.
				backgrounds[top].transform.position = new Vector3(x, newY+(backgroundHeight -1),
				                                          0);
				
				packedSprites[top].drawLayer = NextLayer();
					packedSprites[top].PlayAnim(nextAnim);
				}
			b = backgrounds[top];
		}
	}
	
	/// <summary>
	/// Each stage past the first plays a transition animation exactly once. Example: a score jump
	/// from 4000 to 12000 with currentAnim 0 returns 1, then 3, then -1 on every later call.
	/// </summary>
	private int NextAnim(){
		if(Manager.Score.MyScore < 5000){
			currentAnim = 0; return 0;
		}else{
			if(currentAnim < 1){
				currentAnim = 1; return 1;
			}
		}
		if(Manager.Score.MyScore < 10000){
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
