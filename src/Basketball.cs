/*
 * Spins at a random speed in a random direction, picking both again on every tap.
 */
using UnityEngine;

public class Basketball : Toy {

	protected override void GetRotationSpeed ()
	{
		// The int overload gives 220 to 319 degrees per second, and the sign is a coin flip.
		float degreesPerSecond = UnityEngine.Random.Range(220, 320);

		rotateSpeed = (UnityEngine.Random.Range(0, 2) > 0)? degreesPerSecond : -degreesPerSecond;
	}
	
	protected override void ToyTapped ()
	{
		base.ToyTapped ();

		GetRotationSpeed();
	}
}
