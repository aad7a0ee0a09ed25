/*
 * Pickup that grants the shield: on trigger contact, if the goat can pick items, it enables the
 * shield at once and leaves the visual to the next Update. That Update spawns an exploding box
 * thrown in the goat's facing direction and hands this object back to the level loader.
 */
using System;
using UnityEngine;

public class Shield_Icon : MonoBehaviour
{
    public GameObject box;
    private bool doExplosion = false;

    private void Start()
    {
    }

    private void Update()
    {
        if (this.doExplosion)
        {
			// Cleared first so the explosion runs once per pickup.
			this.doExplosion = false;
            Goat goat = Manager.Goat;
            LevelLoader loader = Manager.LevelLoader;
            // Facing comes from the sign of the goat's x scale, giving -1, 0 or 1.
            int direction = Math.Sign(goat.transform.localScale.x);
            if (loader != null)
            {
                GameObject box = loader.Create("Shield_IconBox");
                box.SetActive(true);
                box.transform.position = this.transform.position;
                for (int i = 0; i < box.transform.GetChildCount(); i++)
                {
                    GameObject child = box.transform.GetChild(i).gameObject;
                    child.SetActive(true);
                }
                box.GetComponent<BoxExplode>().Explode(direction, goat.ySpeed);
                loader.Dispose(gameObject);
            }
            gameObject.SetActive(false);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!Manager.Goat.CanPickItens)
        {
            return;
        }
        Manager.Goat.EnableShield();
        this.doExplosion = true;
    }
}
