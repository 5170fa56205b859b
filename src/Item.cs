using UnityEngine;
using UnityEngine.UI;

public class Item : MonoBehaviour {

	public bool isUnlocked;							//Flag that indicates that item is unlocked for use
	public Sprite lockedToy;                        //Locked state icon of the toy
	public Sprite unlockedToy;                      //Unlocked state icon of the toy
	public GameObject childSprite;					//Image of lock (for locked state)
	public string itemName;                         //Name of the item in unibill
	public int tier;								//Tier of item (for cost)

	/// <summary>
	/// Called by name through SendMessage.
	/// </summary>
	void CheckItemState () {
		CheckUnibillItemStatus();
		if(isUnlocked){
			childSprite.GetComponent<Image>().sprite = unlockedToy;
		}
		else{
			childSprite.GetComponent<Image>().sprite = lockedToy;
		}
	}

	//Check if unibill unlocked this item
	void CheckUnibillItemStatus() {
		// An item counts as bought when its name is saved as 1; nothing here locks it again.
		if(itemName != string.Empty &&  PlayerPrefs.HasKey(itemName)) {
			if(PlayerPrefs.GetInt (itemName) == 1) {
				isUnlocked = true;
			}
		}
	}

	
}
