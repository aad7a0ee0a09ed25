/*
 * Glides this object and the UI camera toward one of two helper objects found by name in Start,
 * switching the view between the coin purchase screen and the store screen. GoToCoinsDialog or
 * GoToStoreDialog raises a flag, and Update interpolates both objects each frame until this object
 * is within one unit of the target on x, then clears the flag; the coins move wins if both flags
 * are set.
 */
using UnityEngine;

public class CameraStore : MonoBehaviour
{
    public float speed;

    // Camera helpers
    private bool moveToCoinsDialog;
    private bool moveToStoreDialog;
    private GameObject UICamera;
    private GameObject PurchaseCoins_CameraHelper;
    private GameObject Store_CameraHelper;

    private void Start()
    {
        this.UICamera = GameObject.Find("UICamera");
        this.PurchaseCoins_CameraHelper = GameObject.Find("SubStore_CameraHelper");
        this.Store_CameraHelper = GameObject.Find("Store_CameraHelper");
    }

    private void Update()
    {
        if (this.moveToCoinsDialog)
        {
            // The coins helper is taken to lie to the right: motion stops once x reaches the
            // helper's x minus 1, and only this object's x is tested, not the UI camera's.
            if (transform.position.x < this.PurchaseCoins_CameraHelper.transform.position.x - 1)
            {
                // Slerp clamps t to 0..1, so with speed 5 and a 0.02 s frame t is 0.1.
                transform.position = Vector3.Slerp(transform.position, this.PurchaseCoins_CameraHelper.transform.position, Time.deltaTime*this.speed);
                this.UICamera.transform.position = Vector3.Slerp(UICamera.transform.position, this.PurchaseCoins_CameraHelper.transform.position, Time.deltaTime*this.speed);
            }
            else
            {
                this.moveToCoinsDialog = false;
            }
        }
        else if (this.moveToStoreDialog)
        {
            // Mirror of the coins case: the store helper is approached from the right, stopping at
            // its x plus 1.
            if (transform.position.x > this.Store_CameraHelper.transform.position.x + 1)
            {
                transform.position = Vector3.Slerp(transform.position, this.Store_CameraHelper.transform.position, Time.deltaTime*this.speed);
                this.UICamera.transform.position = Vector3.Slerp(UICamera.transform.position, this.Store_CameraHelper.transform.position, Time.deltaTime*this.speed);
            }
            else
            {
                this.moveToStoreDialog = false;
            }
        }
    }

    private void GoToCoinsDialog()
    {
        this.moveToCoinsDialog = true;
    }

    private void GoToStoreDialog()
    {
        this.moveToStoreDialog = true;
    }
}
