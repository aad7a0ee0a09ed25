/*
 * Cycles three tiles at x = -1200 above a fixed y offset so the column never runs out. Each tile
 * is active while it overlaps the screen-height band centred on this object; when it leaves the
 * band, it moves up three tile heights and goes inactive. Each activation queues an animation
 * through playAnim, which starts on the next Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class Background_04 : MonoBehaviour {
	public GameObject background;
	
	private float x = -1200;
	private float yOffeset = 942.3416f;
	private float backgroundHeight;
	private IList<GameObject> backgrounds = new List<GameObject>();
	private IList<PackedSprite> packedSprites = new List<PackedSprite>();
	System.Random rnd = new System.Random();
	private int layer;
	private int playAnim = -1;
	private SpriteManager manager;
	
	private int count;
	
	// Use this for initialization
	void Start () {
		manager = transform.FindChild("BackgroundSpriteManager").gameObject.GetComponent<SpriteManager>();
		for(int i = 0; i < 3; i++) {
			GameObject bg = Instantiate(background, Vector3.zero, Quaternion.identity) as GameObject;
			backgroundHeight = bg.GetComponent<PackedSprite>().height;
			bg.transform.position = new Vector3(x, yOffeset+backgroundHeight*i, -1);
			backgrounds.Add(bg);
			packedSprites.Add(bg.GetComponent<PackedSprite>());
			packedSprites[i].manager = manager;
			packedSprites[i].Managed = true;
			packedSprites[i].drawLayer = NextLayer();
			manager.AddSprite(packedSprites[i]);
			bg.SetActive(false);
		}
		
	}
	
	private int NextLayer(){
		int layer_tmp = layer;
		layer =(layer + 1) % 2;
		return(layer_tmp);	
	}
	// Update is called once per frame
	void Update () {
		for(int i = 0; i < 3; i++) {
			if(playAnim == i) {
				// count counts animation starts: the first two of every three play animation 0,
				// and the third plays 1 or 2 with even odds. Example: starts 0 and 1 give 0, start
				// 2 picks at random, and start 3 gives 0 again.
				if(count++%3 == 2) {
					double next = rnd.NextDouble();
					if(next < 0.5) {
						packedSprites[i].PlayAnim(1);
					}else {
						packedSprites[i].PlayAnim(2);
					}
				}else {
					packedSprites[i].PlayAnim(0);
				}
				playAnim = -1;
			}
			if(backgrounds[i].transform.position.y - backgroundHeight/2 <= transform.position.y + Manager.ScreenHeight/2) {
				if(backgrounds[i].transform.position.y + backgroundHeight/2 >= transform.position.y -Manager.ScreenHeight/2) {
					
					
					if(!backgrounds[i].activeSelf) {
						backgrounds[i].SetActive(true);
						playAnim = i;
						
					}
					
					
				}else {
					if(backgrounds[i].activeSelf)  {
						// Three heights is the full stack, so the tile lands directly above the
						// other two and the column repeats; this also happens when a tile leaves
						// above the band.
						backgrounds[i].transform.position += new Vector3(0,backgroundHeight*3,0);
						backgrounds[i].SetActive(false);
					};

				}
				
			}else {
				
				if(backgrounds[i].activeSelf)  {
					backgrounds[i].transform.position += new Vector3(0,backgroundHeight*3,0);
				backgrounds[i].SetActive(false);
				};
			}
		}
		
	}
}
