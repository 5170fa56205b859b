/*
 * Slows or speeds up the whole game clock for this toy, pushes it once and stops walls from
 * moving; destroying it resets the clock.
 */
using UnityEngine;

public class Ballring : Toy {
	
	void Start () 
	{
		base.Start();

		// The time scale is taken from the inherited speed before speed is overwritten with 10 for
		// the push.
		Time.timeScale = speed / 10;

		speed = 10;

		GetComponent<Rigidbody2D>().isKinematic = true;

		GetComponent<Rigidbody2D>().isKinematic = false;

		AddForceToToy();

		Wall.canMove = false;
	}
	
	void OnDestroy()
	{
		// Time.timeScale is global, so it must be reset here or the rest of the game keeps running
		// at the toy's pace.
		Time.timeScale = 1;
	}
}
