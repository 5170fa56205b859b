/*
 * Toggles a panel of language buttons and switches SmartLocalization to the code a button passes.
 */
using UnityEngine;
using SmartLocalization;

public class LanguageTestMode : MonoBehaviour {
	public GameObject buttonsHolder;

	public void TurnOnOff(){
		buttonsHolder.SetActive (!buttonsHolder.activeSelf);
	}

	public void ChangeLanguage(string languageCode) {
		LanguageManager.Instance.ChangeLanguage(languageCode);
	}
}
