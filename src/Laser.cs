/*
 * A toy that drifts by a random offset each frame inside bounds kept 2.5 units within the Ceiling,
 * Floor and wall objects. When pushed it picks a new speed and direction. From the second push on,
 * it also plays its sound and hides at a random spot, reappearing after one to two seconds.
 */
using UnityEngine;

public class Laser : Toy {
	
	public float maxVelocity;
	public float xMax, yMax, xMin, yMin;   
	private float x,y;
	public Transform rwall;
	public Transform lwall;
	public Transform twall;
	public Transform bwall;
	
	private float timeOfChangeDir;
	private Animator _animator;
	public SpriteRenderer _renderer;

	private void Start () {
		base.Start ();
		_animator = GetComponent<Animator> ();
		_animator.speed = 2;
		_renderer = GetComponent<SpriteRenderer> ();
		// At speed 50 the per-frame step is up to 0.3 units, and up to 0.6 after a push.
		maxVelocity = speed / 50 * 0.3f;
		x = Random.Range(-maxVelocity, maxVelocity);
		y = Random.Range(-maxVelocity, maxVelocity);
		twall = GameObject.Find("Ceiling").transform;
		bwall = GameObject.Find("Floor").transform;
		lwall = GameObject.Find ("LeftWall").transform;
		rwall = GameObject.Find("RightWall").transform;
	}

	protected override void AddForceToToy() {
		// The first push only arms initiateForce, so the toy neither teleports nor plays sound.
		if(initiateForce) {
			PlayToySound ();
			Teleport();
		}
		x = Random.Range(maxVelocity, 2 * maxVelocity);
		y = Random.Range(maxVelocity, 2 * maxVelocity);
		// Each axis gets a random sign, so any diagonal direction is possible.
		x = Random.Range(0, 2) == 0 ? -x : x;
		y = Random.Range(0, 2) == 0 ? -y : y;
		initiateForce = true;
	}

	protected override void AddForceToToy (Vector2 force)
	{
		if(initiateForce) {
			PlayToySound ();
			Teleport();
		}
		// Direction follows the push; Mathf.Sign returns 1 for a zero component.
		x = Random.Range(maxVelocity, 2 * maxVelocity) * Mathf.Sign (force.x);
		y = Random.Range(maxVelocity, 2 * maxVelocity) * Mathf.Sign (force.y);
		initiateForce = true;
	}

	private void Teleport() {
		_renderer.enabled = false;
		// The new spot lies anywhere within the bounds the toy moves in.
		transform.position = new Vector3(Random.Range(xMin, xMax),
		                                 Random.Range(yMin, yMax),
		                                 0);
		CancelInvoke ("Show");
		// The toy reappears after one to two seconds.
		Invoke ("Show", Random.Range(1f, 2f));
	}

	private void Show () {
		_renderer.enabled = true;
	}
	
	private void Update () {
		base.Update ();
		xMax = rwall.position.x - 2.5f;
		xMin = lwall.position.x + 2.5f;
		yMax = twall.position.y - 2.5f;
		yMin = bwall.position.y + 2.5f;
		timeOfChangeDir += Time.deltaTime;
		// Past a bound the axis reverses towards the inside and the direction timer restarts.
		if(transform.localPosition.x > xMax) {
			x = Random.Range (-maxVelocity, 0);
			timeOfChangeDir = 0;
		}
		if(transform.localPosition.x < xMin) {
			x = Random.Range (0, maxVelocity);
			timeOfChangeDir = 0;
		}
		if(transform.localPosition.y > yMax) {
			y = Random.Range (-maxVelocity, 0);
			timeOfChangeDir = 0;
		}
		if(transform.localPosition.y < yMin) {
			y = Random.Range (0, maxVelocity);
			timeOfChangeDir = 0;
		}

		// After a second without touching a bound the toy picks a fresh random direction.
		if(timeOfChangeDir > 1f) {
			x = Random.Range(-maxVelocity, maxVelocity);
			y = Random.Range(-maxVelocity, maxVelocity);
			timeOfChangeDir = 0;
		}


		// The step is applied per frame, so the pace follows the frame rate.
		transform.localPosition = new Vector3(transform.localPosition.x + x, transform.localPosition.y + y, transform.localPosition.z);
	}
}
