using UnityEngine;

//Should be a trigger with a child that is a pill prefab
public class Shelf : MonoBehaviour {
	/// <summary>
	/// Holds one pickup at a time and picks its type by weighted chance; the trigger is enabled
	/// only while an item is present.
	/// </summary>
	[SerializeField]
	private BoxCollider _trigger;
	private GameObject _child;

	private bool _hasItem;

	[SerializeField]
	private ItemTypesEnum[] _itemTypesArr;
	private ItemTypesEnum _currItemType;

	[SerializeField]
	private GameObject _pickupPrefab;

	[SerializeField]
	private float _spawnHeight;
	//Determines the likelyhood of spawning one of the stored item types
	[SerializeField]
	private float[] _itemSpawnChanceArr = new float[] {1};

	// Use this for initialization
	void Start () {
		if (_itemSpawnChanceArr.Length != _itemTypesArr.Length) {
			Debug.Log ("Shelf " + name + " doesn't have the same amount of elements in the itemtypes array and the spawnchance array.");
			return;
		}

		float totalSpawnChance = 0;
		int itemTypeArraylength = _itemSpawnChanceArr.Length;

		//Determine Total spawning chance
		for (int i = 0; i < itemTypeArraylength; i++) {
			totalSpawnChance += _itemSpawnChanceArr [i];
		}

		//Print warning if values in the array are below/equal 0
		if (totalSpawnChance <= 0) {
			Debug.Log ("Shelf " + name + " has a total spawnchance of 0 or below. What are you doing?");
			return;
		} 
		else {
			//Normalize all values to represents relative chances.
			for (int i = 0; i < itemTypeArraylength; i++) {
				// Weights become fractions of 1, so weights 1 and 3 become 0.25 and 0.75.
				_itemSpawnChanceArr [i] /= totalSpawnChance;
			}
		}

	}

	void Update () {
		
	}

	//Spawn a random type of pill from the array of items
	public void Spawn () {
		// Gives a value in 0 to 0.999 in steps of 0.001.
		float rand = Random.Range (0, 1000);

		rand /= 1000;
		bool foundSpawn = false;
		int i = 0;

		//Should go while loop as soon as we find random item or after we checked all in the array. If we don't find one that's bad
		while (i < _itemSpawnChanceArr.Length && !foundSpawn) {
			//If we find the item type to spawn
			if (_itemSpawnChanceArr [i] + float.Epsilon >= rand) {
				foundSpawn = true;
			}
			//Continue subtracting from the rand until we find an itemSpawnChance equal/bigger than it
			else {
				rand -= _itemSpawnChanceArr [i];
				i++;
			}		
		}

		//If we found a type set it up
		if (foundSpawn) {
			// Spawned 7 units above the shelf plus _spawnHeight.
			_child = Instantiate (_pickupPrefab, transform.position + new Vector3(0f, 7f + _spawnHeight, 0f), Quaternion.identity);
			_child.GetComponent<ItemType> ().PickupItemType = _itemTypesArr [i];

			_trigger.enabled = true;
			_hasItem = true;
			_currItemType = _itemTypesArr [i];

		}
		//Else Print error message
		else {Debug.Log("Shelf " + name + " has an error in the random type generation. Send Help.");
			_currItemType = ItemTypesEnum.Default;
		}
	}


	public bool HasItem {
		get{ return _hasItem;}
		set{ 
			_hasItem = value;

			// Setting true spawns a new item; setting false destroys the current child and
			// disables the trigger.
			if (value) {
				Spawn ();

			} else {
				Destroy (_child.gameObject);
				_child = null;

				_trigger.enabled = false;
			}
		}
	}

	public  ItemTypesEnum ItemType {
		get{ return _currItemType;}
		set{
			_currItemType = value;
			Debug.LogWarning ("You set the itemtype of a shelf, this shouldn't happen. Make sure you know what you're doing.");
		}
	}

}
