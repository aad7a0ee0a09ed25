/*
 * Removes or recycles objects once they fall behind the camera. Update checks every tenth frame,
 * or every frame while the goat is cannon-jumping or the object is below the view. An object
 * becomes enabled once it enters a band around the camera. Once outside that band, and allowed by
 * CanDispose when it has an ICanDispose, it is handled in one of two ways. Objects without a
 * LevelLoader, or tagged Ground or WillDestroy, are destroyed. Others are deactivated and handed
 * to LevelLoader.Dispose, with needReset halting further checks until Reset.
 */
using UnityEngine;

public class OutOfBoundsDestroyable : MonoBehaviour
{
    bool objectEnabled = false;
    private ICanDispose disposableObject;

    bool needReset = false;

    GameObject mainCamera;

    float radius;
    float height;

    bool isGround;
    bool willDestroy;

    public void Reset()
    {
        objectEnabled = false;
        needReset = false;
    }

    void Start()
    {
        disposableObject = GetComponent(typeof(ICanDispose)) as ICanDispose;
        mainCamera = Manager.CameraFollowGoat.gameObject;
        height = Manager.ScreenHeight;
        // Half the screen height. Background objects use 7 times this value, which is 3.5 screen
        // heights.
        radius = height / 2.0f;
        myTag = tag;
        isGround = myTag == "Ground";
        willDestroy = myTag == "WillDestroy";

        if (myTag == "Background")
        {
            radius *= 7.0f;
        }
    }

    int count = 0;
    string myTag;

    void Update()
    {
        float cameraY;
        float myY;
        bool isInCameraView;

        cameraY = mainCamera.transform.position.y;
        myY = this.transform.position.y;

        if ((++count % 10 == 0) || Manager.Goat.JumpingByCannon || myY < (cameraY - radius))
        {
            count = 0;

            if (!needReset)
            {
                if (isGround)
                {
                    // Ground objects are measured 10 units higher than their real position.
                    myY = this.transform.position.y + 10;
                }

                // The band is camera + 5 radius (+1 radius once enabled) down to camera - radius -
                // 10. For example, with radius 240 and camera at 1000, the top is 2200 or 2440 and
                // the bottom is 750.
                isInCameraView = (cameraY + radius * 5 + (objectEnabled ? radius : 0)) > myY && (cameraY - radius - 10) < myY;

                if (isInCameraView && !needReset)
                {
                    objectEnabled = true;
                }

                // Objects that were never inside the band but are already below its lower edge
                // still qualify.
                if (objectEnabled || myY < (cameraY - radius))
                {
                    // Because && binds tighter than ||, this passes when the object is out of view
                    // and either has no ICanDispose or its CanDispose returns true.
                    if (!isInCameraView && disposableObject == null || ((!isInCameraView && disposableObject != null) && disposableObject.CanDispose()))
                    {
                        if (Manager.LevelLoader == null || isGround || willDestroy)
                        {
                            DestroyObject(gameObject);
                        }
                        else
                        {
                            gameObject.SetActive(false);
                            objectEnabled = false;
                            needReset = true;
                            Manager.LevelLoader.Dispose(gameObject);
                        }
                    }
                }
            }
        }
    }
}
