/*
 * Halves the toy's velocity once, one to two seconds after each tap.
 */
using UnityEngine;

public class Bird : Toy {

	protected override void ToyTapped ()
	{
		base.ToyTapped ();

		// No CancelInvoke here, so quick repeated taps each schedule their own halving.
		Invoke("SlowDown", UnityEngine.Random.Range(1f, 2f));
	}

	void SlowDown()
	{
		rb.velocity = new Vector2(rb.velocity.x/2, rb.velocity.y/2);
	}
}
