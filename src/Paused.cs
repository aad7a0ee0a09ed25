/*
 * Handles the pause menu's actions: the sound toggle, going to the menu and the extra-lives
 * purchase dialog. The mute choice is persisted in PlayerPrefs, and per-session counters are
 * cleared when the app is paused or closed.
 */
using UnityEngine;

public class Paused : MonoBehaviour
{
    private UIStateToggleBtn soundButton;
    /// <summary>
    /// Static, so it survives scene loads; Start clears it and app pause or quit sets it, which
    /// stops GoToMenu from setting OpenedMenuFromScene.
    /// </summary>
    private static bool newSession = false;

    void Start()
    {
        newSession = false;
        soundButton = GameObject.Find("PauseButton").GetComponent<PauseButton>().SoundButton.GetComponent<UIStateToggleBtn>();
        var isMute = PlayerPrefs.GetInt(PlayerPrefsKeys.IsMute.ToString(), 0) == 1;
        // Toggle state 1 means muted, matching MuteChangeState.
        soundButton.SetToggleState(isMute ? 1 : 0);
        soundButton.SetValueChangedDelegate(MuteChangeState);
    }
    
    // Update is called once per frame
    void Update () {
    }
    
    public void MuteChangeState(IUIObject obj) {

        // Only stores the preference; the volume changes when the game resumes, since pause keeps
        // it at 0.
        switch (soundButton.StateNum)
        {
            case 0:
                PlayerPrefs.SetInt(PlayerPrefsKeys.IsMute.ToString(), 0);
                PlayerPrefs.Save();
                break;
            case 1:
                PlayerPrefs.SetInt(PlayerPrefsKeys.IsMute.ToString(), 1);
                PlayerPrefs.Save();
                break;
        }
    }
    
    public void GoToMenu()
    {
        if (Manager.PurchaseDialog.isShowing())
        {
            return;
        }
    
        // Undoes the pause's frozen time and silenced audio before loading the menu scene.
        Time.timeScale = 1;
        var isMute = PlayerPrefs.GetInt(PlayerPrefsKeys.IsMute.ToString(), 0) == 1;
        AudioListener.volume = isMute ? 0 : 1;
        if (!newSession)
        {
            PlayerPrefs.SetInt(PlayerPrefsKeys.OpenedMenuFromScene.ToString(), 1);
        }
        Application.LoadLevel("menu");
    }
    
    public void WantExtraLifes()
    {
        if (!Manager.PurchaseDialog.isShowing())
        {
            Manager.DialogCamera.SetActive(true);
            var isMute = PlayerPrefs.GetInt(PlayerPrefsKeys.IsMute.ToString(), 0) == 1;
            AudioListener.volume = isMute ? 0 : 1;
            Manager.PurchaseDialog.SetListener(new WantExtraLifesListener());
            Manager.PurchaseDialog.Show();
            Manager.PurchaseDialog.SetMessage("Want to buy some extra lives?\n(your current game will be restarted)");
            Manager.PurchaseDialog.SetType(PurchaseDialog.DialogTypeEnum.YESNO);
            // Nudges the message up 8 units for this dialog; CancelPurchase moves it back, so the
            // two shifts must stay paired.
            Manager.PurchaseDialog.transform.FindChild("Message").position += new Vector3(0, 8, 0);
        }
    }

    public void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // A background trip counts as a new session: the death count and menu flag are cleared
            // and saved.
            newSession = true;
            PlayerPrefs.SetInt(PlayerPrefsKeys.SessionDiedTimes.ToString(), 0);
            PlayerPrefs.SetInt(PlayerPrefsKeys.OpenedMenuFromScene.ToString(), 0);
            PlayerPrefs.Save();
        }
    }

    void OnApplicationQuit()
    {
        newSession = true;
        PlayerPrefs.SetInt(PlayerPrefsKeys.SessionDiedTimes.ToString(), 0);
        PlayerPrefs.SetInt(PlayerPrefsKeys.OpenedMenuFromScene.ToString(), 0);
        PlayerPrefs.Save();
    }
}

public class WantExtraLifesListener : IPurchaseDialogListener
{
    public void ConfirmPurchase()
    {
        // Tells the store scene to open the extra-life section, and unfreezes time before loading
        // it.
        PlayerPrefs.SetInt(PlayerPrefsKeys.GoToSubShop.ToString(), (int)SubShopTypes.ExtraLife);
        Time.timeScale = 1;
        Application.LoadLevel("store");
    }
    
    public void CancelPurchase()
    {
        Manager.PurchaseDialog.transform.FindChild("Message").position += new Vector3(0, -8, 0);
    }
}
