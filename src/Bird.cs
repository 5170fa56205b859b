using UnityEngine;

public class Bird : Toy {

	protected override void ToyTapped ()
	{
		base.ToyTapped ();

		float temp = UnityEngine.Random.Range(1f, 2f);

		Invoke("SlowDown", temp);
	}

	void SlowDown()
	{
		rb.velocity = new Vector2(rb.velocity.x/2, rb.velocity.y/2);
	}
}
