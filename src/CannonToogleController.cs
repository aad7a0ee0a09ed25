/*
 * Sets the cannon toggle's state from saved preferences and shows the stored cannon count on the
 * label.
 */
using UnityEngine;

public class CannonToogleController : MonoBehaviour
{
	private ItemQtyLabel label;

	private void Start()
	{
		// With no cannons, or the key unset, the toggle is forced to state 1 and cannon use is set
		// to 0.
		if(PlayerPrefs.GetInt(PlayerPrefsKeys.Cannons.ToString()) <= 0) {
			var stateToggle = GetComponent<UIStateToggleBtn>();
			stateToggle.SetToggleState(1);
			PlayerPrefs.SetInt(PlayerPrefsKeys.UseCannons.ToString(), 0);
		}
		else {
			// Defaults to 1 when unset: 1 maps to toggle state 0 and 0 maps to 1, while other
			// values leave the toggle as it is.
			int state = PlayerPrefs.GetInt(PlayerPrefsKeys.UseCannons.ToString(), 1);

			if(state == 1)
				GetComponent<UIStateToggleBtn>().SetToggleState(0);
			else if(state == 0)
				GetComponent<UIStateToggleBtn>().SetToggleState(1);
		}

		// Requires an object named CannonsLabel that has an ItemQtyLabel.
		label = GameObject.Find("CannonsLabel").GetComponent<ItemQtyLabel>();
		label.UpdateValue(PlayerPrefs.GetInt(PlayerPrefsKeys.Cannons.ToString()));
	}
}
