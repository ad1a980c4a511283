using UnityEngine;

/// <summary>
/// Every _timeBetweenSpawns seconds fills one random empty shelf.
/// </summary>
public class ShelfManager : MonoBehaviour {

	[SerializeField]
	private Shelf[] _shelvesArr;

	private int _shelvesCount;

	private float _timeSinceSpawn = 0;
	[SerializeField]
	private float _timeBetweenSpawns = 5;

	// Use this for initialization
	void Start () {
		_shelvesCount = _shelvesArr.Length;
	}
	
	// Update is called once per frame
	void Update () {

		_timeSinceSpawn += Time.deltaTime;

		if (_timeSinceSpawn >= _timeBetweenSpawns) {
			_timeSinceSpawn -= _timeBetweenSpawns;

			//Find random value
			int randValue = -1;
			int infiniteLoopCheck = 0;



			// Tries up to 100 random shelves; when most are full this can miss an empty one and
			// skip the spawn.
			while (randValue == -1 && (infiniteLoopCheck < 100)) {
				int testValue = Random.Range (0, _shelvesCount);
				//If not already have an item, set the value
				if (!_shelvesArr [testValue].HasItem) {
					randValue = testValue;
				} else {
					infiniteLoopCheck++;


				}
			}

			//If we found one, spawn, else print
			if (randValue != -1) {
				_shelvesArr [randValue].Spawn ();
			} else {
				Debug.Log ("All Shelves have an item.");
			}
		}
	}
}
