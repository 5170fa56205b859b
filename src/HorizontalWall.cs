/*
 * Places a side wall just past the left or right screen edge at startup and gives the inherited
 * Wall movement a destination five units farther out.
 */
using UnityEngine;

public class HorizontalWall : Wall {
	public bool isRight;

	void Start () {
		SetWall ();
	}

	private void SetWall() {
		Vector3 pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		if (isRight) {
			transform.position = new Vector3(pos.x + 0.5f, 0, 0);
		}
		else {
			// Mirrors the right edge, which matches the left edge only when the camera is centred
			// on x = 0.
			transform.position = new Vector3(-pos.x - 0.5f, 0, 0);
		}

		SetStartPos (transform.position);
		if(isRight){
			SetDestinationPos(new Vector3(startingPos.x + 5, startingPos.y));
		}
		else {
			SetDestinationPos(new Vector3(startingPos.x - 5, startingPos.y));	
		}
		
	}
}
