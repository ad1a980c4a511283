using UnityEngine;

/// <summary>
/// Centres on the average of every object tagged Player when the scene starts, and sizes the
/// orthographic view to fit them.
/// </summary>
public class CameraController : MonoBehaviour 
{
	private Transform[] _players;
	private Transform _transform;

	[SerializeField]
	private Camera _camera;
	[SerializeField]
	private float _zoomFactor = .707f;//relates to the diagonal FOV of camera. 90deg diagonal is 69.28.../120 -> 0.707
	[SerializeField]
	private float _minCamSize = 3f;
	[SerializeField]
	private float _camHeight = 5f;
	[SerializeField]
	private float _distFromBorder = 2f;

	void Start () 
	{
		// The player list is fixed here; players spawned later are not followed.
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		_players = new Transform[players.Length];
		for (int i = 0 ; i < players.Length; i ++)
		{
			_players[i] = players[i].transform;
		}
		_transform = transform;
    }

	void Update () 
	{
		// get the average position of the players, this is our focus 
		Vector3 pos = Vector3.zero;
		for (int i = 0 ; i < _players.Length; i ++)
		{
			pos += _players[i].position;
		}
		// With no tagged players this divides by zero, and _players[0] below is out of range.
		pos /= _players.Length;
		
		_transform.position = pos;
		
		// get the distance to one of the players
		float dist = Vector3.Distance(pos, _players[0].position);
		
		// calculate the size of a larger circle if we increase the distance by the desired offset
		float scale = (dist + _distFromBorder) / dist;
		
		// calculate a size that will fit a circle of the scaled size
		float size = dist * scale * _zoomFactor;
		
		// set a minimum size, also when every player stands on the focus and dist is 0, which
		// makes the size not a number
		if (size < _minCamSize || float.IsNaN(size)) size = _minCamSize;
		
		// Example: dist 4 and border 2 give scale 1.5 and a size of 4 × 1.5 × 0.707 ≈ 4.24.
		_camera.orthographicSize = size;
        
		// move camera back a little for dramatic effect
		_transform.position -= _camera.transform.forward * size * _camHeight;
	}
}
