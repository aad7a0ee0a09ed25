/*
 * Lets an object report whether it may be disposed right now.
 */
using UnityEngine;

public interface ICanDispose {
	bool CanDispose();
}
