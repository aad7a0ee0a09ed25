/*
 * Store component whose Start, Update and BuyCoins all do nothing.
 */
using UnityEngine;

public class StoreManager : MonoBehaviour
{
    private void Start()
    {}

    private void Update()
    {
    }
    
    private void BuyCoins()
    {
        
    }
}
