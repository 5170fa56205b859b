/*
 * Keeps the most recently awakened MainMenu in a static field for global access.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
	public static MainMenu instance;

	void Awake() {
		instance = this;
	}
}
