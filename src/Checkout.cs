/*
 * Spawns a checkout item prefab offset from this object, lifts it by twice this object's vertical
 * scale, and tags its ItemType with either an item type or a valuable type. The two overloads
 * differ only in which of those properties they set.
 */
using UnityEngine;

public class Checkout : MonoBehaviour
{
    [SerializeField] private GameObject _checkoutItemPrefab;

    void Start()
    {
    }

    void Update()
    {
    }

    public void SpawnItem(ItemTypesEnum type)
    {
        // The spawn point is 1.6 units down in world space and 2.5 units behind this object's
        // forward direction, with this object's rotation copied.
        var newObject = Instantiate(_checkoutItemPrefab, transform.position + new Vector3(0, -1.6f, 0) - transform.forward * 2.5f, transform.rotation);
        // Translate works in the new object's own space, so the lift follows the copied rotation.
        newObject.transform.Translate(0, 2 * transform.localScale.y, 0);
        newObject.GetComponent<ItemType>().PickupItemType = type;
    }

    public void SpawnItem(ValuableTypesEnum valuableType)
    {
        var newObject = Instantiate(_checkoutItemPrefab, transform.position + new Vector3(0, -1.6f, 0) - transform.forward * 2.5f, transform.rotation);
        newObject.transform.Translate(0, 2 * transform.localScale.y, 0);
        newObject.GetComponent<ItemType>().ValuableType = valuableType;
    }
}
