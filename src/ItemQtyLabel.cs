/*
 * Shows a coin count on the SpriteText of the same object, fetched lazily on first use, so
 * UpdateValue also works before Start has run.
 */
using System;
using UnityEngine;

public class ItemQtyLabel : MonoBehaviour
{
    private SpriteText coinsText;

    private SpriteText CoinsText
    {
        get
        {
            if (this.coinsText == null)
            {
                this.coinsText = this.gameObject.GetComponent<SpriteText>();
            }
            return this.coinsText;
        }
    }

    private void Start()
    {
    }

    public void UpdateValue(Int32 coins)
    {
        Debug.Log("old coins: " + this.CoinsText.Text);
        this.CoinsText.Text = coins.ToString();
        Debug.Log("old coins: " + this.CoinsText.Text);
    }
}
