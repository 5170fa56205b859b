/*
 * Wraps the menu scroll content around. Past either end of the item positions it jumps to an inner
 * position, highlights the matching item and asks GameManager to snap the selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfinityScrollRect : MonoBehaviour {
	private ScrollRect rect;

	void Start () {
		rect =	transform.parent.GetComponent<ScrollRect>();
	}

	void Update () {
		if (transform.localPosition.x >= 3090) {
			transform.localPosition = new Vector3(-1615, 0, 0);
			GameManager.instance.SendMessage ("ActiveLeftOrRight", 12);
			GameManager.instance.AdjustScrollRect(rect);
		}
		else if (transform.localPosition.x <= -2819) {
			transform.localPosition = new Vector3(1930, 0, 0);
			GameManager.instance.SendMessage ("ActiveLeftOrRight", 3);
			GameManager.instance.AdjustScrollRect(rect);
		}
	}
}
