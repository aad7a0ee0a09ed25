/*
 * A projectile that flies along its local up axis at speed once move() sets mustMove. It destroys
 * itself when no camera renders it. On any collision it sends "die" to the other object and then
 * destroys itself.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {

	 bool mustMove = false;
	public float speed;
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
		if (mustMove)
		{
				
			this.transform.Translate(Vector3.up * Time.deltaTime * speed);
			if (!renderer.isVisible)
			{
				Destroy(gameObject);
			}

		}	
	}
	
	void move()
	{
		mustMove = true;
	}
	
	void OnCollisionEnter(Collision collision)
	{
		collision.gameObject.SendMessage("die", SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
	}
}
