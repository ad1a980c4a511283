/*
 * Spins the object around its local up axis at _turnSpeed degrees per second.
 */
using UnityEngine;

public class TurnFan : MonoBehaviour {

	[SerializeField]
	private float _turnSpeed = 1f;


	void Update () {
		transform.Rotate(0, Time.deltaTime * _turnSpeed, 0);
	}
}
