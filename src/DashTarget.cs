/*
 * Pins this object every frame to attachedTo's position plus PositionAdjust; attachedTo must be
 * set before the first Update.
 */
using UnityEngine;

public class DashTarget : MonoBehaviour
{
	[HideInInspector]
	public GameObject attachedTo;
	public Vector3 PositionAdjust{ get; set; }

	private void Start()
	{
	}

	public void Update()
	{
		transform.position = attachedTo.transform.position + PositionAdjust;
	}
}
