/*
 * Keeps the most recently awakened HUD in a static field.
 */
using UnityEngine;

public class HUD : MonoBehaviour {
	public static HUD instance;
	
	private void Awake() {
		instance = this;
	}
}
