/*
 * Splitting the fish sets nine pieces, hides it and asks the game manager to spawn the small fish;
 * when it reappears, it uses the cracked sprite.
 */
using UnityEngine;

public class Fish : Toy {

	public Sprite crackedFish;

	protected override void Split()
	{
		pieces = 9;
		
		DisappearToy();

		// SendMessage finds the method by name at runtime, so renaming the receiver breaks this
		// call without a compile error.
		GameManager.instance.SendMessage("InstantiateFishSmallToys");
	}

	protected override void AppearToy()
	{
		base.AppearToy();

		gameObject.GetComponent<SpriteRenderer>().sprite = crackedFish;
	}
}
