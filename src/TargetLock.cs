/*
 * Offers this object to the goat as a dash lock target each frame and shows a DashTarget marker
 * over it while it is the chosen one. Update reports its distance through SetNextLockTarget, or
 * float.MaxValue when the goat is not below it, then reads back the goat's chosen target. The
 * marker appears only when this object is chosen, closer than Constants.DashDistance and the goat
 * is alive. IsShowingTarget makes ShowTarget and HideTarget run only when that state changes, not
 * every frame.
 */
using UnityEngine;

public class TargetLock : MonoBehaviour {
	public Vector3 positionAdjust;
	GameObject target;
	DashTarget dashTarget;

	/// <summary>
	/// Looks up the DashTarget on target the first time it is needed and caches it; ShowTarget
	/// assigns target before any use.
	/// </summary>
	private DashTarget DashTarget{
		get{
			if(dashTarget == null){
				dashTarget = target.GetComponent<DashTarget>();
			}
			return dashTarget;
		}
	}

	private bool CanShowTarget{
		get;
		set;
	}

	private bool IsShowingTarget{
		get;
		set;
	}

	// Use this for initialization
	void Start () {
		IsShowingTarget = false;
		CanShowTarget = true;
	}
	
	// Update is called once per frame
	void Update () {
		Goat goat = Manager.Goat;
		Vector3 goatPosition = goat.transform.position;
		float distance;

		if(goatPosition.y < this.transform.position.y){
			distance = Vector3.Distance(goatPosition, this.transform.position);
			goat.SetNextLockTarget(this.gameObject, distance);
		}else{
			distance = float.MaxValue;
			goat.SetNextLockTarget(this.gameObject, float.MaxValue);
		}

		if(goat.NextLockTarget == gameObject && 
		   goat.NextLockTargetDistance != float.MaxValue &&
		   distance < Constants.DashDistance && 
		   !goat.IsDead){

			if(!IsShowingTarget){
				IsShowingTarget = true;
				ShowTarget();
			}

		}else{
			if(IsShowingTarget){
				IsShowingTarget = false;
				HideTarget();
			}
		}
	}

	void ShowTarget(){
		if(CanShowTarget && Manager.LevelLoader != null){
			target = Manager.LevelLoader.Create("DashTarget");
			target.SetActive(true);
			this.DashTarget.attachedTo = gameObject;
			this.DashTarget.PositionAdjust = this.positionAdjust;
			this.DashTarget.Update();
		}
	}

	void HideTarget(){
		// Leaves the marker alone if its attachedTo now points at another object.
		if(target != null && this.DashTarget.attachedTo == gameObject){
			target.SetActive(false);
		}
	}

	void SetCanShowTarget(){
		CanShowTarget = true;
	}
}
