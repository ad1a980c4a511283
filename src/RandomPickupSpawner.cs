/*
 * Periodically drops a pickup at a random point in a rectangle on the XZ plane, resampling until
 * the point is clear of Obstacle colliders. It then gives the pickup a random item type from the
 * configured list.
 */
using UnityEngine;

public class RandomPickupSpawner : MonoBehaviour {

	[SerializeField]
	private float _maxX = 10;

	[SerializeField]
	private float _minX = -10;

	[SerializeField]
	private float _maxZ = 10;

	[SerializeField]
	private float _minZ = -10;

	[SerializeField]
	private GameObject _PickupPrefab;

	[SerializeField]
	private float _pickupY = 1.5f;

	[SerializeField]
	private float _timeBetweenSpawns = 3;

	private float _timeSinceLastSpawn;

	[SerializeField]
	private ItemTypesEnum[] _itemTypesToSpawnArr = new ItemTypesEnum[1];

	void Start () {
		// Starting at a quarter of the interval puts the first spawn after 0.75 of
		// _timeBetweenSpawns, e.g. 2.25 s with the default 3.
		_timeSinceLastSpawn = _timeBetweenSpawns * 0.25f;
	}

	void Update () {

		_timeSinceLastSpawn += Time.deltaTime;

		if (_timeSinceLastSpawn > _timeBetweenSpawns) {
			// Subtracting instead of zeroing keeps the frame's overshoot, so spawns stay on a
			// steady schedule.
			_timeSinceLastSpawn -= _timeBetweenSpawns;

			//Find a Spawning Location
			Vector3 randPos = Vector3.zero;
			bool isValidPosition = false;
			int infiniteLoopPrevention = 0;

			while(!isValidPosition) {
				randPos = new Vector3 (Random.Range (_minX, _maxX), _pickupY, Random.Range (_minZ, _maxZ));
				Collider[] colls = Physics.OverlapSphere (randPos, 1f, LayerMask.GetMask ("Obstacle"));

				if (colls.Length == 0) {
					isValidPosition = true;
				} else {
					infiniteLoopPrevention++;
				}

				// After 100 blocked samples the last sampled position is used anyway, so that
				// pickup may overlap an obstacle.
				if (infiniteLoopPrevention >= 100) {

					Debug.Log ("Infinite loop prevention. Could not find a position in 100 attempts that's not inside an object. Spawner name: " + gameObject.name);
					isValidPosition = true;

				}

			}
			//Place the pickup there
			GameObject newPickup = Instantiate (_PickupPrefab, randPos, Quaternion.identity);

			//Give it an Item type
			int itemTypeIndex = Random.Range (0, _itemTypesToSpawnArr.Length);
						
			newPickup.GetComponent<ItemType> ().PickupItemType = _itemTypesToSpawnArr[itemTypeIndex];

		}
	}
}
