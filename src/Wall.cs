using UnityEngine;

public class Wall : MonoBehaviour {
	public static bool canMove = false;				//Walls move out while true and back while false

	public float moveSpeed = 2f;					//Units per second
	protected Vector3 startingPos;
	protected Vector3 destinationPos;

	protected void SetStartPos(Vector3 pos) {
		startingPos = pos;
	}

	protected void SetDestinationPos(Vector3 pos) {
		destinationPos = pos;
	}

	void Update () {
		// Walls reverse from wherever they are when canMove flips, and MoveTowards stops exactly
		// at the target.
		transform.position = Vector3.MoveTowards(transform.position, canMove ? destinationPos : startingPos, moveSpeed * Time.deltaTime);
	}
}
