/*
 * StartTimer drops the burger top by turning on its gravity and marks the customizer as started.
 * Update then counts seconds and, once they reach the set time, asks the game manager to change to
 * the configured level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BurgerStart : MonoBehaviour 
{
    [SerializeField]
    private GameManager _gameManager;

    [SerializeField]
    private float _timeUntilLevelChange = 5f;
    [SerializeField]
    private GameObject _burgerTop;
    private bool _isStarted;
    private float _timeSinceStarted;
    [SerializeField]
    private GameCustomization _gameCustomizer;

    [SerializeField] private int _levelInt = 2;

    public  void StartTimer()
    {
        _isStarted = true;
        _burgerTop.GetComponent<Rigidbody>().useGravity = true;
        _gameCustomizer.started = true;
    }
    void Start () 
	{
		
	}
	
	void Update () 
	{
        if (_isStarted == true)
        {
            _timeSinceStarted += Time.deltaTime;
        }

        // Once the time is reached, this stays true, so ChangeLevel is called again on every frame
        // while this component keeps updating.
        if (_timeSinceStarted >= _timeUntilLevelChange)
        {
            _gameManager.GetComponent<GameManager>().ChangeLevel(_levelInt);
        }
	}
}
