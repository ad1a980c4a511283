/*
 * Drives a thrown projectile. Each frame it applies type-specific steering or spin, moves along
 * _direction scaled by speed and the boomerang multiplier, and destroys itself once _maxTimeAlive
 * passes. Hitting an Obstacle-layer collider bounces a bouncy ball, shatters a watermelon into
 * three chunks, or drops a reusable item back as a pickup. Setting ThrownItemType swaps in a mesh
 * and materials from _modelsArr and adjusts speed, lifetime and targets. Because the Rocket,
 * Boomerang and Softball cases read them at that moment, OwnerPlayerNumber and OverpoweredGame
 * must be set before ThrownItemType.
 */
using UnityEngine;
using System;

public class ThrownItem : MonoBehaviour {

	private float _timeAlive = 0;

	[SerializeField]
	private float _projectileSpeed = 15;
	[SerializeField]
	private float _maxTimeAlive = 5;
	[SerializeField]
	private float _pickupHeight = 1.5f;


	/// <summary>
	/// Stays zero until Direction is set, so an item that is never aimed does not move.
	/// </summary>
	private Vector3 _direction = Vector3.zero;

	private int _ownerPlayerNumber = 1;

	[SerializeField]
	private GameObject _pickupPrefab;

	private ItemTypesEnum _itemType;

	//Determines if an item can be spawned again
	[SerializeField]
	private bool _canBeReused = true;

	//Channels
	//RocketLauncher
	private Transform[] _playerTransformArr = new Transform[3];
	/// <summary>
	/// Counts how many slots of _playerTransformArr the ThrownItemType setter filled; the array has
	/// room for three transforms.
	/// </summary>
	private int _playerCount = 0;
	/// <summary>
	/// Gates rocket homing so Update only reads targets after the setter has collected them.
	/// </summary>
	private bool _playersSet = false;

	//Boomerang
	private float _boomerangMultiplier = 1;

	//BouncyBall
	private int _bouncesLeft = 2;

	//WaterMelonShards
	[SerializeField]
	private GameObject[] _modelsArr;
	/// <summary>
	/// Doubles the rocket's turn rate and gives the softball a larger speed boost.
	/// </summary>
	private bool _isOverpoweredItemsGame;
	[SerializeField]
	private GameObject _prefabClone;

	void Update () {

		//Follows Player a bit (and tracks them)
		if (_itemType == ItemTypesEnum.Rocket && _playersSet) {

			// Stays -1 when no player is in the cone, which leaves the heading unchanged this
			// frame.
			int validIndex = -1;
			// Starting at 500 ignores players farther than 500 units, even inside the cone.
			float currDistance = 500f;
			Vector3 pos = transform.position;

			//Loops through all the players
			for (int i = 0; i < _playerCount; i++) {
				//If playerPosition is inside 45 degree cone
				float rocketToPlayerAngle = Mathf.Abs (Vector3.Angle (transform.forward, _playerTransformArr [i].position - pos));
				// Vector3.Angle is already in 0 to 180, so this accepts players up to 45 degrees
				// either side of forward, a cone 90 degrees wide.
				if (rocketToPlayerAngle <= 45f) {
					//If this player is closer than another one in cone
					if (Vector3.Distance (pos, _playerTransformArr [i].position) < currDistance) {
						validIndex = i;
						currDistance = Vector3.Distance (pos, _playerTransformArr [i].position);
					}
				}
			}

			//if we found an index, rotate towards it
			if (validIndex != -1) {

				//compute rotation once
				Quaternion newRot = Quaternion.LookRotation (_playerTransformArr [validIndex].position - pos);
				Quaternion baseRot;
				if (_isOverpoweredItemsGame) {
					// Lerping by deltaTime covers a fraction of the remaining angle each frame, so
					// the rocket curves instead of snapping; at 60 fps that is about 1/60 of the
					// gap per frame, or twice that in overpowered games.
					baseRot = Quaternion.Lerp (transform.rotation, newRot, 2f * Time.deltaTime); 
				} else {
					baseRot = Quaternion.Lerp (transform.rotation, newRot, Time.deltaTime); 
				}


				transform.rotation = baseRot;
				// Movement uses _direction, not transform.forward, so it must be refreshed after
				// rotating.
				_direction = transform.forward;
			}


		}

		//Boomerang specific rotation + rotationg around the player
		else if (_itemType == ItemTypesEnum.Boomerang) {
			// The multiplier drops from 1 to 0 in about 1.33 s, slowing the boomerang to a stop.
			_boomerangMultiplier -= Time.deltaTime * 0.75f;

			transform.Rotate (0, 720 * Time.deltaTime, 0);

			//When boomerang slows down start going towards player
			if ( _boomerangMultiplier <= 0) {
				// Past zero the multiplier falls by 1.0 per second in total and turns negative.
				// Because _direction points from the player to the boomerang, a negative factor
				// moves the boomerang back toward the player, faster over time.
				_boomerangMultiplier -= Time.deltaTime * 0.25f;

				// Index 0 holds the thrower, stored by the Boomerang case of the ThrownItemType
				// setter.
				_direction = transform.position - _playerTransformArr [0].position;
				_direction.Normalize ();
			}

		}


		//ItemRotation
		else if (_itemType == ItemTypesEnum.WatermelonChunk || _itemType == ItemTypesEnum.SmallPill) {
			transform.Rotate (180 * Time.deltaTime, 180 * Time.deltaTime, 180 * Time.deltaTime);
		} else if (_itemType == ItemTypesEnum.BouncyBall || _itemType == ItemTypesEnum.Softball) {
			transform.Rotate (transform.right, 180 * Time.deltaTime, Space.World);
		}



		//TimeAlive and Deletion
		_timeAlive += Time.deltaTime;

		if (_timeAlive > _maxTimeAlive) {
			// Destroy takes effect at the end of the frame, so the Translate below still runs this
			// frame.
			Destroy (gameObject);
		}

		//Translation
		transform.Translate (_direction * _projectileSpeed * Time.deltaTime * _boomerangMultiplier, Space.World);

	}


	void OnCollisionEnter(Collision collision){

		// GetMask returns a bit mask, so log base 2 recovers the layer index; a mask of 256 gives
		// layer 8.
		if (collision.gameObject.layer == (int)Mathf.Log(LayerMask.GetMask("Obstacle"), 2)) {

			//BouncyBall - Bounce of walls twice
			if (_bouncesLeft > 0 && _itemType == ItemTypesEnum.BouncyBall) {
				
				//Get all relevant information about normal of collider
				RaycastHit info;
				// The ray starts at the point mirrored behind the ball and aims at the obstacle's
				// centre to find a surface normal to reflect off. If it misses, the direction is
				// kept but a bounce is still used up.
				Vector3 differenceVector = collision.transform.position - transform.position;
				if (Physics.Raycast (transform.position - differenceVector, differenceVector, out info, 10, LayerMask.GetMask("Obstacle"))) {
					Vector3 normal = info.normal;
					_direction = Vector3.Reflect (_direction, normal);
				}

				// Once this reaches zero, later obstacle hits fall through to the final branch and
				// the ball drops as a pickup.
				_bouncesLeft--;

			}

			//WaterMelonLauncher - if hit into olternate direction, its going shatter into multiple pieces (random amouont/random direction)
			else if (_itemType == ItemTypesEnum.Watermelon) {
				//Get all relevant information about normal of collider
				RaycastHit info;
				//1st there is Raycast from middle, then from 2 sides
				if (Physics.Raycast (transform.position - _direction, _direction, out info, 10, LayerMask.GetMask("Obstacle")) ||
				    Physics.Raycast(transform.position - _direction - transform.localScale.x * transform.right * 0.5f, _direction, out info, 10, LayerMask.GetMask("Obstacle")) ||
					Physics.Raycast(transform.position - _direction + transform.localScale.x * transform.right * 0.5f, _direction, out info, 10, LayerMask.GetMask("Obstacle"))) {
					
					//determine the 3 other directions to create messy chaotic angles 
					Vector3 normal = info.normal;
					Debug.Log ("" + normal);
					Debug.Log ("" + info.collider.name);
					// Rotating the normal by ±90 degrees about up gives the two directions along
					// the wall; the one closer to the incoming direction becomes correctDirection.
					Vector3 candidate1 = Quaternion.AngleAxis (-90f, Vector3.up) * normal;
					Vector3 candidate2 = Quaternion.AngleAxis (90f, Vector3.up) * normal;
					Vector3 correctDirection;
					//Set correct Angles
					if (Vector3.Angle (_direction, candidate1) <= Vector3.Angle (_direction, candidate2)) {
						correctDirection = candidate1;
					} else {
						correctDirection = candidate2;
					}
					//Set Main direction
					_direction = Vector3.Reflect (_direction, normal);

					//Set Rotation of all 3
					float maxLeft = Vector3.Angle (correctDirection, _direction); //because the angle can only be positive we need this roundabout way
					// The spread is the angle between the wall direction and the reflection, less
					// a 10 degree margin, halved. A 60 degree gap gives ±25 degrees, and each
					// chunk deviates randomly from the reflection within that range.
					maxLeft -= 10;
					maxLeft *= 0.5f;
					float[] randMaxLeft = new float[3] {UnityEngine.Random.Range (-maxLeft, maxLeft),
						UnityEngine.Random.Range (-maxLeft, maxLeft),
						UnityEngine.Random.Range (-maxLeft, maxLeft)};

					Vector3[] toSpawnDirections = new Vector3[3] {Quaternion.AngleAxis (randMaxLeft [0], Vector3.up) * _direction,
						Quaternion.AngleAxis (randMaxLeft [1], Vector3.up) * _direction,
						Quaternion.AngleAxis (randMaxLeft [2], Vector3.up) * _direction};


					for (int i = 0; i < 3; i++) {
						// Flattening onto the XZ plane and normalising keeps the chunks moving
						// horizontally at full speed.
						toSpawnDirections [i].y = 0;
						toSpawnDirections [i].Normalize ();

						GameObject newPiece = Instantiate (_prefabClone, transform.position + toSpawnDirections [i] * Time.deltaTime * 2, transform.rotation);
						// Direction also orients the chunk. ThrownItemType is assigned last, after
						// the owner and overpowered flag, matching the order the setter needs.
						newPiece.GetComponent<ThrownItem> ().Direction = toSpawnDirections [i];
						newPiece.GetComponent<ThrownItem> ().OwnerPlayerNumber = _ownerPlayerNumber;
						newPiece.GetComponent<ThrownItem> ().ThrownItemType = ItemTypesEnum.WatermelonChunk;
						newPiece.GetComponent<ThrownItem> ().OverpoweredGame = _isOverpoweredItemsGame;
					}
				}

				// The watermelon is destroyed on every obstacle hit, even when none of the three
				// rays found a surface and no chunks spawned.
				Destroy (gameObject);
			}

			else if (_itemType == ItemTypesEnum.WatermelonChunk) {
				// Chunks ignore obstacles for their first half second, letting them leave the wall
				// they spawned against.
				if (_timeAlive > 0.5f) {
					Destroy (gameObject);
				} 
			}
			//All Items will fall down
			else {

				if (_canBeReused) {
					// The drop point is half a unit back along the flight path on the XZ plane, at
					// _pickupHeight, which pulls the pickup off the wall.
					Vector3 dropPosition = new Vector3 (transform.position.x - _direction.x * 0.5f, _pickupHeight, transform.position.z - _direction.z * 0.5f);
					GameObject newPickup = Instantiate (_pickupPrefab, dropPosition, Quaternion.identity);
					newPickup.GetComponent<ItemType> ().PickupItemType = _itemType;
				}

				Destroy(gameObject);
			}


		}

	}

	public ItemTypesEnum ThrownItemType {
		get {
			return _itemType;
		}
		// Each case copies the mesh and a fixed number of shared materials from one _modelsArr
		// entry: 0 Rocket, 1 Softball, 2 GiantPill and SmallPill, 3 Boomerang, 4 BouncyBall, 5
		// Watermelon, 6 WatermelonChunk. The speed and lifetime multipliers stack if the property
		// is set more than once.
		set {
			_itemType = value;

			switch (_itemType)
			{
			case ItemTypesEnum.Default:
				break;
			case ItemTypesEnum.GiantPill:
				gameObject.GetComponent<MeshFilter> ().sharedMesh = _modelsArr [2].GetComponent<MeshFilter> ().sharedMesh;
				gameObject.GetComponent<MeshRenderer>().sharedMaterials = new Material[3] {_modelsArr[2].GetComponent<MeshRenderer>().sharedMaterials[0],
					_modelsArr[2].GetComponent<MeshRenderer>().sharedMaterials[1],
					_modelsArr[2].GetComponent<MeshRenderer>().sharedMaterials[2]};
				break;
			case ItemTypesEnum.Rocket:
				gameObject.GetComponent<MeshFilter> ().sharedMesh = _modelsArr [0].GetComponent<MeshFilter> ().sharedMesh;
				gameObject.GetComponent<MeshRenderer>().sharedMaterials = new Material[4] {_modelsArr[0].GetComponent<MeshRenderer>().sharedMaterials[0],
					_modelsArr[0].GetComponent<MeshRenderer>().sharedMaterials[1],
					_modelsArr[0].GetComponent<MeshRenderer>().sharedMaterials[2],
					_modelsArr[0].GetComponent<MeshRenderer>().sharedMaterials[3]};
				// Collects every Player except the owner as a homing target.
				Player[] playerList = (Player[]) FindObjectsOfType(typeof(Player));
				foreach (Player player in playerList) {
				
					if (player.PlayerNumber != _ownerPlayerNumber) {
						_playerTransformArr [_playerCount] = player.gameObject.transform;
						_playerCount++;
					}
				}
				_playersSet = true;
				// Reading .material creates a per-object material instance, so the grey tint
				// affects only this rocket.
				gameObject.GetComponent<Renderer> ().material.color = Color.grey;

				break;
			case ItemTypesEnum.Softball:
				gameObject.GetComponent<MeshFilter> ().sharedMesh = _modelsArr [1].GetComponent<MeshFilter> ().sharedMesh;
				gameObject.GetComponent<MeshRenderer>().sharedMaterials = new Material[3] {_modelsArr[1].GetComponent<MeshRenderer>().sharedMaterials[0],
					_modelsArr[1].GetComponent<MeshRenderer>().sharedMaterials[1],
					_modelsArr[1].GetComponent<MeshRenderer>().sharedMaterials[2]};
				if (_isOverpoweredItemsGame) {
					// With the default speed of 15, this gives 30 in overpowered games and 18.75
					// otherwise.
					_projectileSpeed *= 2f;
				} else {
					_projectileSpeed *= 1.25f;
				}
				break;
			case ItemTypesEnum.Boomerang:
				gameObject.GetComponent<MeshFilter> ().sharedMesh = _modelsArr [3].GetComponent<MeshFilter> ().sharedMesh;
				gameObject.GetComponent<MeshRenderer>().sharedMaterials = new Material[3] {_modelsArr[3].GetComponent<MeshRenderer>().sharedMaterials[0],
					_modelsArr[3].GetComponent<MeshRenderer>().sharedMaterials[1],
					_modelsArr[3].GetComponent<MeshRenderer>().sharedMaterials[2]};
				// Doubles the lifetime to 10 s with the default of 5.
				_maxTimeAlive *= 2;
				Player[] playerList1 = (Player[]) FindObjectsOfType(typeof(Player));
				foreach (Player player in playerList1) {

					// Stores only the thrower, at index 0, for the return flight in Update.
					if (player.PlayerNumber == _ownerPlayerNumber) {
						_playerTransformArr [_playerCount] = player.gameObject.transform;
						_playerCount++;
					}
				}

				break;
			case ItemTypesEnum.BouncyBall:
				gameObject.GetComponent<MeshFilter> ().sharedMesh = _modelsArr [4].GetComponent<MeshFilter> ().sharedMesh;
				gameObject.GetComponent<MeshRenderer>().sharedMaterials = new Material[3] {_modelsArr[4].GetComponent<MeshRenderer>().sharedMaterials[0],
					_modelsArr[4].GetComponent<MeshRenderer>().sharedMaterials[1],
					_modelsArr[4].GetComponent<MeshRenderer>().sharedMaterials[2]};
				_bouncesLeft = 2;
				break;
			case ItemTypesEnum.Watermelon:
				gameObject.GetComponent<MeshFilter> ().sharedMesh = _modelsArr [5].GetComponent<MeshFilter> ().sharedMesh;
				gameObject.GetComponent<MeshRenderer>().sharedMaterials = new Material[3] {_modelsArr[5].GetComponent<MeshRenderer>().sharedMaterials[0],
					_modelsArr[5].GetComponent<MeshRenderer>().sharedMaterials[1],
					_modelsArr[5].GetComponent<MeshRenderer>().sharedMaterials[2]};
				// The watermelon flies at half speed (7.5 by default), lives twice as long and is
				// never dropped as a pickup.
				_projectileSpeed *= 0.5f;
				_maxTimeAlive *= 2;
				_canBeReused = false;

				break;
			case ItemTypesEnum.WatermelonChunk:
				gameObject.GetComponent<MeshFilter> ().sharedMesh = _modelsArr [6].GetComponent<MeshFilter> ().sharedMesh;
				gameObject.GetComponent<MeshRenderer>().sharedMaterials = new Material[5] {_modelsArr[6].GetComponent<MeshRenderer>().sharedMaterials[0],
					_modelsArr[6].GetComponent<MeshRenderer>().sharedMaterials[1],
					_modelsArr[6].GetComponent<MeshRenderer>().sharedMaterials[2],
					_modelsArr[6].GetComponent<MeshRenderer>().sharedMaterials[3],
					_modelsArr[6].GetComponent<MeshRenderer>().sharedMaterials[4]};
				_projectileSpeed *= 1.25f;
				// The default lifetime becomes 0.625 s; resetting _timeAlive makes the 0.5 s grace
				// period in OnCollisionEnter count from here.
				_maxTimeAlive *= 0.125f;
				_timeAlive = 0;
				_canBeReused = false;
				break;
			case ItemTypesEnum.PillBottle:
				Debug.Log ("A Pill bottle was thrown. This shouldn't happen.");
				break;
			case ItemTypesEnum.SmallPill:
				gameObject.GetComponent<MeshFilter> ().sharedMesh = _modelsArr [2].GetComponent<MeshFilter> ().sharedMesh;
				gameObject.GetComponent<MeshRenderer>().sharedMaterials = new Material[3] {_modelsArr[2].GetComponent<MeshRenderer>().sharedMaterials[0],
					_modelsArr[2].GetComponent<MeshRenderer>().sharedMaterials[1],
					_modelsArr[2].GetComponent<MeshRenderer>().sharedMaterials[2]};
				// Reuses the GiantPill model at half scale in every axis.
				transform.localScale *= 0.5f;
				_canBeReused = false;

				break;
			case ItemTypesEnum.Valuable:
				Debug.Log ("How did you manage to throw a Valuable Item?");
				break;
			default:
				Debug.Log ("Forgot to add new itemtype in ThrownItem");
				break;
			}
				

		}
	}

	public Vector3 Direction {
		get{ 
			return _direction;
		}
		set{
			_direction = value;
			// Also turns the object to face its movement, which rocket homing uses as its starting
			// heading.
			transform.forward = _direction;
		}
	}

	public int OwnerPlayerNumber {
		get{return _ownerPlayerNumber;}
		set{ 
			_ownerPlayerNumber = value;
		}
	}

	/// <summary>
	/// Set-only; it is copied from the thrower, or from the watermelon to its chunks.
	/// </summary>
	public bool OverpoweredGame
	{
		set{
			_isOverpoweredItemsGame = value;
		}
	}

	/// <summary>
	/// Negative while a boomerang is returning.
	/// </summary>
	public float BoomerangMultiplier {
		get{ return _boomerangMultiplier;}
	}
		
}
