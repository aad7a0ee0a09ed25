/*
 * Stand-in for the native alert dialog plug-in (AlertDialogFacade), written from what the scripts
 * in src/ call: it prints the title and message; the answer comes back as the message OnClick
 * ("YES" or "NO") that the host sends to the object "AlertDialogPlugin".
 */
using UnityEngine;

public class AlertDialogFacade
{
	public static readonly AlertDialogFacade Instance = new AlertDialogFacade();

	public void ShowDialog(string title, string message) { Debug.Log("dialog: " + title + " " + message); }
}
