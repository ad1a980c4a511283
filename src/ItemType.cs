/*
 * Turns a pickup GameObject into the chosen item by copying the shared mesh and shared materials
 * from a prefab in _modelsArr, or from _valuableModelsArr for valuables, onto this object's
 * MeshFilter and MeshRenderer. Setting PickupItemType picks the model. For Valuable it branches on
 * the current _valuableType, so ValuableType has to be assigned first or the pickup is tinted red.
 * Setting ValuableType on its own also swaps to the valuable model, whatever the item type is.
 * Start applies the valuable model once more, and Update keeps the pickup spinning.
 */
using UnityEngine;

public class ItemType : MonoBehaviour 
{
	
	/// <summary>
	/// Read by fixed slot: 0 Rocket, 1 Softball, 2 GiantPill, 3 Boomerang, 4 BouncyBall, 5
	/// Watermelon, 7 PillBottle. The array therefore needs at least 8 entries, and each used entry
	/// needs a MeshFilter and a MeshRenderer.
	/// </summary>
	[SerializeField] private GameObject[] _modelsArr; //the attached meshes
    /// <summary>
    /// Slot 0 is GoldenBurger and slot 1 is Diamond. Only the first shared material of each is
    /// copied.
    /// </summary>
    [SerializeField] private GameObject[] _valuableModelsArr; //the attached meshes
    [SerializeField] private ItemTypesEnum _itemType; //the category of the weapon
    /// <summary>
    /// Starts at None, so an item marked Valuable whose valuable kind is never assigned hits the
    /// None branch and turns red.
    /// </summary>
    private ValuableTypesEnum _valuableType = ValuableTypesEnum.None;


	// Use this for initialization
	void Start()
	{
		//for debugging purposes
		if (_itemType == ItemTypesEnum.Valuable)
		{
			// This only runs for items already marked Valuable. A ValuableType assigned right
			// after instantiation, before Start runs, is applied again here with the same result.
			switch (_valuableType)
			{
				case ValuableTypesEnum.GoldenBurger:
					// Assigning sharedMesh and sharedMaterials references the prefab's assets, so
					// no mesh or material copy is made per pickup.
					gameObject.GetComponent<MeshFilter>().sharedMesh = _valuableModelsArr[0].GetComponent<MeshFilter>().sharedMesh;
					gameObject.GetComponent<MeshRenderer>().sharedMaterials =
						new Material[1] { _valuableModelsArr[0].GetComponent<MeshRenderer>().sharedMaterials[0] };
					break;

				case ValuableTypesEnum.Diamond:
					gameObject.GetComponent<MeshFilter>().sharedMesh = _valuableModelsArr[1].GetComponent<MeshFilter>().sharedMesh;
					gameObject.GetComponent<MeshRenderer>().sharedMaterials =
						new Material[1] { _valuableModelsArr[1].GetComponent<MeshRenderer>().sharedMaterials[0] };
					break;

				case ValuableTypesEnum.None:
					Debug.Log("You set an item to Valuable but didn't set a ValuableType. (sorry for doing it this way)");
					// Reading Renderer.material gives this renderer its own material instance, so
					// only this pickup turns red, not others that share the asset.
					gameObject.GetComponent<Renderer>().material.color = Color.red;
					break;

				default:
					Debug.Log("Forgot to add new ValuableItemType in ItemType");
					gameObject.GetComponent<Renderer>().material.color = Color.red;
					break;
			}
		}
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Spins around the up axis at 180 degrees per second, scaled by frame time, so one full
		// turn takes 2 seconds at any frame rate.
		transform.Rotate(Vector3.up, 180 * Time.deltaTime);
	}

	//set the itemType
	public ItemTypesEnum PickupItemType
	{
		get { return _itemType; }
		set
		{
			// The field is stored before the switch, so the getter reports the new type even when
			// the branch below only logs a message.
			_itemType = value;
			switch (_itemType)
			{
				case ItemTypesEnum.Default:
					// Default keeps whatever mesh and materials the object already has.
					break;

				case ItemTypesEnum.GiantPill:
					gameObject.GetComponent<MeshFilter>().sharedMesh = _modelsArr[2].GetComponent<MeshFilter>().sharedMesh;
					// The material count is fixed per case: three here, so the source renderer
					// must have at least three shared materials or indexing throws.
					gameObject.GetComponent<MeshRenderer>().sharedMaterials =
						new Material[3]	{
										_modelsArr[2].GetComponent<MeshRenderer>().sharedMaterials[0], 
										_modelsArr[2].GetComponent<MeshRenderer>().sharedMaterials[1], 
										_modelsArr[2].GetComponent<MeshRenderer>().sharedMaterials[2]};
					break;

				case ItemTypesEnum.Rocket:
					gameObject.GetComponent<MeshFilter>().sharedMesh = _modelsArr[0].GetComponent<MeshFilter>().sharedMesh;
					// Rocket copies four materials, so the slot 0 prefab needs at least four.
					gameObject.GetComponent<MeshRenderer>().sharedMaterials =
						new Material[4] {
										_modelsArr[0].GetComponent<MeshRenderer>().sharedMaterials[0], 
										_modelsArr[0].GetComponent<MeshRenderer>().sharedMaterials[1], 
										_modelsArr[0].GetComponent<MeshRenderer>().sharedMaterials[2], 
										_modelsArr[0].GetComponent<MeshRenderer>().sharedMaterials[3]};
					break;

				case ItemTypesEnum.Softball:
					gameObject.GetComponent<MeshFilter>().sharedMesh = _modelsArr[1].GetComponent<MeshFilter>().sharedMesh;
					gameObject.GetComponent<MeshRenderer>().sharedMaterials =
						new Material[3] {
										_modelsArr[1].GetComponent<MeshRenderer>().sharedMaterials[0], 
										_modelsArr[1].GetComponent<MeshRenderer>().sharedMaterials[1], 
										_modelsArr[1].GetComponent<MeshRenderer>().sharedMaterials[2]};
					break;

				case ItemTypesEnum.Boomerang:
					gameObject.GetComponent<MeshFilter>().sharedMesh = _modelsArr[3].GetComponent<MeshFilter>().sharedMesh;
					gameObject.GetComponent<MeshRenderer>().sharedMaterials =
						new Material[3] {
										_modelsArr[3].GetComponent<MeshRenderer>().sharedMaterials[0], 
										_modelsArr[3].GetComponent<MeshRenderer>().sharedMaterials[1], 
										_modelsArr[3].GetComponent<MeshRenderer>().sharedMaterials[2]};
					break;

				case ItemTypesEnum.BouncyBall:
					gameObject.GetComponent<MeshFilter>().sharedMesh = _modelsArr[4].GetComponent<MeshFilter>().sharedMesh;
					gameObject.GetComponent<MeshRenderer>().sharedMaterials =
						new Material[3] {
										_modelsArr[4].GetComponent<MeshRenderer>().sharedMaterials[0], 
										_modelsArr[4].GetComponent<MeshRenderer>().sharedMaterials[1], 
										_modelsArr[4].GetComponent<MeshRenderer>().sharedMaterials[2]};
					break;

				case ItemTypesEnum.Watermelon:
					gameObject.GetComponent<MeshFilter>().sharedMesh = _modelsArr[5].GetComponent<MeshFilter>().sharedMesh;
					gameObject.GetComponent<MeshRenderer>().sharedMaterials =
						new Material[3] {
										_modelsArr[5].GetComponent<MeshRenderer>().sharedMaterials[0], 
										_modelsArr[5].GetComponent<MeshRenderer>().sharedMaterials[1], 
										_modelsArr[5].GetComponent<MeshRenderer>().sharedMaterials[2]};
					break;

				case ItemTypesEnum.WatermelonChunk:
					// Only logs. The pickup keeps its current model.
					Debug.Log("A watermelonchunk pickup was spawned. This shouldn't happen.");
					break;

				case ItemTypesEnum.PillBottle:
					gameObject.GetComponent<MeshFilter>().sharedMesh = _modelsArr[7].GetComponent<MeshFilter>().sharedMesh;
					gameObject.GetComponent<MeshRenderer>().sharedMaterials =
						new Material[3] {
										_modelsArr[7].GetComponent<MeshRenderer>().sharedMaterials[0], 
										_modelsArr[7].GetComponent<MeshRenderer>().sharedMaterials[1], 
										_modelsArr[7].GetComponent<MeshRenderer>().sharedMaterials[2]};
					// Each assignment of PillBottle multiplies the scale and adds a 30 degree
					// world-space tilt again. For example, assigning it twice gives 9 times the
					// original scale and a 60 degree tilt.
					transform.localScale *= 3;
					transform.Rotate(transform.right, 30, Space.World);
					break;

				case ItemTypesEnum.SmallPill:
					Debug.Log("A small pill pickup was spawned. This shouldn't happen.");
					break;

                case ItemTypesEnum.Valuable:
					// The model depends on _valuableType at this moment, so ValuableType should be
					// assigned before PickupItemType is set to Valuable.
					switch (_valuableType)
					{
						case ValuableTypesEnum.GoldenBurger:
							gameObject.GetComponent<MeshFilter>().sharedMesh = _valuableModelsArr[0].GetComponent<MeshFilter>().sharedMesh;
							gameObject.GetComponent<MeshRenderer>().sharedMaterials =
								new Material[1] { _valuableModelsArr[0].GetComponent<MeshRenderer>().sharedMaterials[0] };
							break;

						case ValuableTypesEnum.Diamond:
							gameObject.GetComponent<MeshFilter>().sharedMesh = _valuableModelsArr[1].GetComponent<MeshFilter>().sharedMesh;
							gameObject.GetComponent<MeshRenderer>().sharedMaterials =
								new Material[1] { _valuableModelsArr[1].GetComponent<MeshRenderer>().sharedMaterials[0] };
							break;

						case ValuableTypesEnum.None:
							Debug.Log("You set an item to Valuable but didn't set a ValuableType. (sorry for doing it this way)");
							gameObject.GetComponent<Renderer>().material.color = Color.red;
							break;

						default:
							Debug.Log("You set an item to Valuable but didn't set a ValuableType. (sorry for doing it this way)");
							gameObject.GetComponent<Renderer>().material.color = Color.red;
							break;
					}
					break;

				default:
					Debug.Log("Forgot to add new itemtype in ItemType");
					break;
			}
		}
	}

    //set the valuabletype
    public ValuableTypesEnum ValuableType
    {
        set 
        { 
            // Swaps straight to the valuable model without checking _itemType.
            _valuableType = value;
            switch (_valuableType)
			{
				case ValuableTypesEnum.GoldenBurger:
					gameObject.GetComponent<MeshFilter>().sharedMesh = _valuableModelsArr[0].GetComponent<MeshFilter>().sharedMesh;
					gameObject.GetComponent<MeshRenderer>().sharedMaterials =
						new Material[1] { _valuableModelsArr[0].GetComponent<MeshRenderer>().sharedMaterials[0] };
					break;

				case ValuableTypesEnum.Diamond:
					gameObject.GetComponent<MeshFilter>().sharedMesh = _valuableModelsArr[1].GetComponent<MeshFilter>().sharedMesh;
					gameObject.GetComponent<MeshRenderer>().sharedMaterials =
						new Material[1] { _valuableModelsArr[1].GetComponent<MeshRenderer>().sharedMaterials[0] };
					break;

				case ValuableTypesEnum.None:
					Debug.Log("You set an item to Valuable but didn't set a ValuableType. (sorry for doing it this way)");
					gameObject.GetComponent<Renderer>().material.color = Color.red;
					break;

				default:
					Debug.Log("You set an item to Valuable but didn't set a ValuableType. (sorry for doing it this way)");
					gameObject.GetComponent<Renderer>().material.color = Color.red;
					break;
			} 
        }
        get { return _valuableType; }
    }
}
