/*
 * Passes text through ArabicFixer before setting it on the Text component of the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;

public class FixText : MonoBehaviour {

	public void FixArText(string text)
	{
		gameObject.GetComponent<Text>().text = ArabicFixer.Fix(text);
	}
}
