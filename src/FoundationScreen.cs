/*
 * Runs a singleton foundation panel: it plays show and hide animations, opens the donation and
 * info pages, and deactivates itself once hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FoundationScreen : MonoBehaviour 
{
	public static FoundationScreen instance;

	Image image;

	Animation _animation;

	void Awake()
	{
		instance = this;

		_animation = GetComponent<Animation>();

		image = GetComponent<Image>();

	}

	public void Close()
	{
		// The coroutine runs on this object, so Close and StartAnim need it to be active when they
		// are called.
		StartCoroutine(PlayAnim(false));
	}

	public void OpenPaypal()
	{
		string business = "help@kitty-shelter.example";
		
		// The item name is already URL-encoded because it is concatenated into the query
		// unchanged.
		string itemName = "Pomoc%20dla%20kotow";
		
		string country = "PL";
		
		string currency = "PLN";
		
		string url = "https://www.paypal.com/cgi-bin/webscr?cmd=_donations&business=" + business + "&lc=" + country + "&item_name=" + itemName + "&currency_code=" + currency + "&bn=PP%2dDonationsBF";
		
		Application.OpenURL(url);
	}

	public void OpenEngPage()
	{
		Application.OpenURL("http://en.kitty-shelter.example");
	}

	public void OpenPlPage()
	{
		Application.OpenURL("http://www.kitty-shelter.example");
	}

	public void StartAnim()
	{
		StartCoroutine(PlayAnim(true));
	}


	IEnumerator PlayAnim(bool turnON)
	{
		
		
		if (turnON)
		{
			_animation.Play("ShowFoundation");
			
			
		}
		else 
		{
			_animation.Play("HideFoundation");

		}

		
		// Marks the Image dirty every frame while the animation plays, so the UI redraws animated
		// values; the do-while always waits at least one frame.
		do
		{
			image.SetAllDirty();
			yield return new WaitForEndOfFrame();
		} while(_animation.isPlaying);


		if (!turnON)
		{
			// Deactivation comes only after the hide animation has finished, so the animation is
			// not cut short.
			gameObject.SetActive(false);
		}
	}

}
