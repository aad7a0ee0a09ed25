/*
 * A store screen that can refresh its quantity label from saved data.
 */
using UnityEngine;

public interface ISubStoreScreen {
	void UpdateLabel();
}
