using UnityEngine;

public class Toy : MonoBehaviour {
	private const int TAPS_TO_SPLIT = 3;			//Taps before the toy splits into pieces
	private const int PIECES = 3;					//Pieces of a split toy
	private const float FORCE = 0.1f;				//Push per unit of speed

	public float speed;
	public float rotateSpeed;						//Degrees per second
	protected Rigidbody2D rb;
	protected int pieces;							//Pieces still to pick up
	protected bool initiateForce = false;			//False until the first push was made

	private int taps;
	/// <summary>
	/// Starting one cooldown back lets a tap at time zero pass the cooldown check.
	/// </summary>
	private float lastTapTime = -GameManager.TAP_COOLDOWN;
	private Vector2 touchPos;						//World point of the last tap
	private Vector3 hiddenPos;						//Where the toy was when it split

	protected void Start () {
		rb = GetComponent<Rigidbody2D>();
		speed = GameManager.instance.GetSpeed();
		GetRotationSpeed();
		// A toy's start sends the walls outward; the flag is shared by all walls.
		Wall.canMove = true;
		AddForceToToy();
	}

	protected void Update () {
		transform.Rotate(0, 0, rotateSpeed * Time.deltaTime);

		//Tap check
		for(int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			// Once a touch hits, lastTapTime is now, so with a cooldown above zero further touches
			// in the same frame are ignored.
			if(touch.phase == TouchPhase.Began && GameManager.instance.IsGameReady() && Time.time - lastTapTime >= GameManager.TAP_COOLDOWN) {
				Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, 0));
				RaycastHit2D hit = Physics2D.Raycast(new Vector2(worldPos.x, worldPos.y), Vector2.zero, Mathf.Infinity);
				if(hit && hit.collider.gameObject == gameObject) {
					lastTapTime = Time.time;
					touchPos = worldPos;
					GameManager.instance.SendMessage("StartGame");
					ToyTapped();
				}
			}
		}
	}

	protected virtual void GetRotationSpeed() {
		rotateSpeed = Random.Range(-speed, speed);
	}

	//Pushes the toy away from the touch, splits it after TAPS_TO_SPLIT taps
	protected virtual void ToyTapped() {
		Vector2 away = ((Vector2)transform.position - touchPos).normalized;
		AddForceToToy(away * speed * FORCE);
		taps++;
		// The count restarts, so a reappeared toy needs three more taps to split again.
		if(taps >= TAPS_TO_SPLIT) {
			taps = 0;
			Split();
		}
	}

	protected virtual void Split() {
		// pieces counts down as pieces are picked up; the toy comes back after the last one.
		pieces = PIECES;
		DisappearToy();
		for(int i = 0; i < pieces; i++) {
			GameManager.instance.SendMessage("InstantiateSmallToy");
		}
	}

	//While its pieces are out the toy can't be seen, tapped or moved
	protected void DisappearToy() {
		hiddenPos = transform.position;
		// Kinematic with zero velocity, the hidden toy stays where it split; the disabled collider
		// keeps raycasts from hitting it.
		rb.velocity = Vector2.zero;
		rb.isKinematic = true;
		GetComponent<SpriteRenderer>().enabled = false;
		GetComponent<Collider2D>().enabled = false;
		enabled = false;
	}

	protected virtual void AppearToy() {
		transform.position = hiddenPos;
		rb.isKinematic = false;
		GetComponent<SpriteRenderer>().enabled = true;
		GetComponent<Collider2D>().enabled = true;
		enabled = true;
		AddForceToToy();
	}

	//Called by GameManager when a piece is tapped
	private void PickupPiece() {
		GameManager.instance.SendMessage("SetScore");
		pieces--;
		if(pieces <= 0) {
			AppearToy();
		}
	}

	//Random push; every push after the first plays the toy's sound
	protected virtual void AddForceToToy() {
		Vector2 direction = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
		AddForceToToy(direction * speed * FORCE);
	}

	protected virtual void AddForceToToy(Vector2 force) {
		// The push made in Start is silent; only later ones play the sound.
		if(initiateForce) {
			PlayToySound();
		}
		rb.AddForce(force);
		initiateForce = true;
	}

	protected void PlayToySound() {
		GetComponent<AudioSource>().Play();
	}
}
