/*
 * Message box built from child objects: Show and Hide toggle every child together with the
 * isShowing flag, SetType then hides the buttons the chosen type does not use, and the Yes and No
 * buttons forward to a listener given through SetListener.
 */
using UnityEngine;

public class PurchaseDialog : MonoBehaviour
{
    public DialogTypeEnum Dialog;
    private IPurchaseDialogListener listener;
    private bool isShowingDialog;

    private void Start()
    {
        this.SetType(Dialog);
    }

    public void SetType(DialogTypeEnum type)
    {
        // SetType only deactivates buttons and never reactivates any, so it gives the right layout
        // only when called right after Show has enabled all children.
        if (type == DialogTypeEnum.OK)
        {
            transform.FindChild("Button_Yes").gameObject.SetActive(false);
            transform.FindChild("Button_No").gameObject.SetActive(false);
        }
        else if (type == DialogTypeEnum.YESNO)
        {
            transform.FindChild("Button_Ok").gameObject.SetActive(false);
        }
    }

    public void SetListener(IPurchaseDialogListener objListener)
    {
        this.listener = objListener;
    }

    public void Show()
    {
        this.isShowingDialog = true;
        for (int i = 0; i < transform.GetChildCount(); i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            child.SetActive(true);
        }
    }

    public void Hide()
    {
        this.isShowingDialog = false;
        for (int i = 0; i < transform.GetChildCount(); i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            child.SetActive(false);
        }
    }

    public void SetMessage(string message)
    {
        transform.FindChild("Message").GetComponent<SpriteText>().Text = message;
    }

    /// <summary>
    /// SetListener must have been called before Yes or No is pressed, since listener is used
    /// directly.
    /// </summary>
    private void ButtonYes()
    {
        this.listener.ConfirmPurchase();
        this.Hide();
    }

    private void ButtonNo()
    {
        this.listener.CancelPurchase();
        this.Hide();
    }

    private void ButtonOk()
    {
        this.Hide();
    }

    public bool isShowing()
    {
        return isShowingDialog;
    }

    #region Nested type: DialogTypeEnum

    public enum DialogTypeEnum
    {
        OK,
        YESNO
    }

    #endregion
}
