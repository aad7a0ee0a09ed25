/*
 * Plays a short squash-and-stretch on this object, plus a burst of leaves, when DoBoing is called.
 * DoBoing records the current scale as the baseline and sets boingLevel to 1. Update then advances
 * boingLevel once per frame, so the effect takes five frames before the counter returns to 0,
 * where Update does nothing.
 */
using UnityEngine;

public class TreeSpring : MonoBehaviour {
	float initialScaleX;
	float initialScaleY;
	int boingLevel;

	public void Reset(){
		//nothing to do here
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Trace: at 1 the scale becomes 1.2x wide and 0.5x high; at 2 it only advances; at 3 it
		// becomes 0.8x by 1.2x; at 4 it only advances; at 5 it returns to the baseline and resets
		// to 0.
		switch(boingLevel){
		case 1:
			transform.localScale = new Vector3(1.2f * initialScaleX,
			                                           0.5f * initialScaleY,
			                                           transform.localScale.z);
			boingLevel++;
			break;
		case 3:
			transform.localScale = new Vector3(0.8f * initialScaleX,
			                                   1.2f * initialScaleY,
			                                   transform.localScale.z);
			boingLevel++;
			break;
		case 5:
			transform.localScale = new Vector3(initialScaleX,
			                                   initialScaleY,
			                                   transform.localScale.z);
			boingLevel = 0;
			break;
		default:
			// Idle state 0 stays at 0 until DoBoing starts a new sequence.
			if(boingLevel != 0){
				boingLevel++;
			}
			break;
		}
	}

	public void DoBoing(){
		boingLevel = 1;

		// The baseline is whatever scale is current when DoBoing is called.
		initialScaleX = transform.localScale.x;
		initialScaleY = transform.localScale.y;

		if(Manager.LevelLoader != null){
			GameObject leaves = Manager.LevelLoader.Create("TreeSpringLeaves");
			leaves.SetActive(true);
			leaves.transform.position = this.transform.position;

			// Activates every child of the spawned leaves before exploding them.
			for(int i = 0; i < leaves.transform.GetChildCount(); i++){
				GameObject child = leaves.transform.GetChild(i).gameObject;
				child.SetActive(true);
			}

			BoxExplode boxExplode = leaves.GetComponent<BoxExplode>();
			boxExplode.Explode(0, 150, 0.8f);
		}
	}
}
