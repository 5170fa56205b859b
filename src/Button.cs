/*
 * Uses the global 2D gravity as a short random push: gravity is kept at zero and briefly switched
 * on, up or down, after each tap.
 */
using UnityEngine;

public class Button : Toy {

	Vector2 gravity;


	void Start () 
	{
		base.Start();

		// Captures a scaled copy of the scene gravity before StopGravity zeroes it; after that,
		// the only source of the value is this field.
		gravity = Physics2D.gravity * (speed/50);

		StopGravity();
	}
	

	protected override void ToyTapped ()
	{
		base.ToyTapped ();

		// Physics2D.gravity is global, so the flip affects every 2D body, not only this toy.
		Physics2D.gravity = (UnityEngine.Random.Range(0, 2) == 0)? -gravity : gravity;

		CancelInvoke("StopGravity");

		CancelInvoke("SlowToy");

		InvokeRepeating("SlowToy", 0.5f, 0.5f);

		// The earlier pending stop was cancelled, so gravity stays on for two seconds after the
		// latest tap.
		Invoke("StopGravity", 2);
	}

	void SlowToy()
	{
		rb.velocity *= 0.8f;
	}

	void StopGravity()
	{
		Physics2D.gravity = Vector2.zero;
	}
}
