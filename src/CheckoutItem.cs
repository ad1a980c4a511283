/*
 * Moves a spawned checkout item forward 3 units a second in its own space while it turns 180
 * degrees a second, so its path curves. The item is destroyed after 1.5 seconds.
 */
using UnityEngine;

public class CheckoutItem : MonoBehaviour
{
    private float _currTimer;
    private float _lifeSpan = 1.5f;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        _currTimer += Time.deltaTime;
        if (_currTimer >= _lifeSpan)
            Destroy(gameObject);

        transform.Translate(0, 0, 3f * Time.deltaTime);
        transform.Rotate(0, -(360f / 2) * Time.deltaTime, 0);
    }

}
