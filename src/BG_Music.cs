/*
 * Keeps one music object alive across scene loads and destroys any later duplicates, while an
 * object created in the game scene destroys itself and the kept instance and clears Instance.
 */
using UnityEngine;

public class BG_Music : MonoBehaviour {

	public static BG_Music Instance { get; private set; }
 
	private void Awake()
	{
		// Clearing Instance lets the next object created outside the game scene become the kept
		// instance.
		if(Application.loadedLevelName == "game") {
			if (Instance != null)
				Destroy(Instance.gameObject);
			Instance = null;
			Destroy(gameObject);
			return;
		}

		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
}
