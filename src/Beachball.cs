/*
 * A tap plays the toy's animation and starts damping its velocity every half second.
 */
using UnityEngine;

public class Beachball : Toy {



	protected override void ToyTapped ()
	{
		base.ToyTapped ();

		GetComponent<Animation>().Play();

		// Cancelling first keeps repeated taps from stacking several damping loops; each loop
		// multiplies velocity by 0.8, so after one second it is at 0.64.
		CancelInvoke("SlowToy");

		InvokeRepeating("SlowToy", 0.5f, 0.5f);
	}
	
	void SlowToy()
	{
		rb.velocity *= 0.8f;
	}
}
