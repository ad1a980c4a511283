using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows four random tips and a fake progress bar while the next scene loads in the background,
/// then waits for the player.
/// </summary>
public class LoadingScreen : MonoBehaviour {

	[SerializeField] private GameObject _fillBar;
	[SerializeField] private GameObject _startButton;
	[SerializeField] private GameObject[] _tipObjects = new GameObject[4];
	[SerializeField] private Sprite[] _sprites = new Sprite[1];

	private List<int> _selectedTips = new List<int>();

	[SerializeField] private float _maxLoadTime = 6;
	[SerializeField] private float _minLoadTime = 4.5f;
	private float _loadTime = 5;
	private float _activeTimer;
	private int _nextLevel;
	private float _timeToAdd;
	private bool _canStart;

	private object _lock = new object();

	// Use this for initialization
	void Start () {
		int ran = -1;

		// With fewer than 4 sprites, the exclusion picks run out of values and index past the
		// array.
		if (_sprites.Length < 4) //levels should be made with atleast 4 tips
		{
			Debug.Log("Less than 4 sprites in LoadingScreen while atleast 4 are needed.");
		}

		// Four distinct tip indices; _tipObjects may have at most 4 entries, since ElementAt(i)
		// reads from this list.
		for (int i = 0; i < 4; i++) //Determines which sprites to use
		{
			if (i == 0)
			{
				ran = Random.Range(0, _sprites.Length);
				_selectedTips.Add(ran);
			}
			else
			{
				ran = RandomWithExclusion(0, _sprites.Length, _selectedTips);
				_selectedTips.Add(ran);
			}
		}

		for (int i = 0; i < _tipObjects.Length; i++) //Sets the sprites
		{
			_tipObjects[i].GetComponent<Image>().sprite = _sprites[_selectedTips.ElementAt(i)];
		}

		_loadTime = Random.Range(_minLoadTime, _maxLoadTime);
	}

	// Update is called once per frame
	void Update () {
		// The bar fills over _loadTime real seconds, shown in random jumps instead of smoothly.
		if (_activeTimer + _timeToAdd < _loadTime) //Checks if more time should be added
		{
			_timeToAdd += Time.unscaledDeltaTime; //gradually adds extra loading time that will appear

			if (_activeTimer + _timeToAdd >= _loadTime) //Tell the player the game is ready to be started
			{
				_startButton.SetActive(true);
				_fillBar.GetComponent<Image>().fillAmount = 1f;
			}
			else //sometimes adds timer to current loading time
			{
				// About a 1 in 10 chance per frame to commit the time collected so far to the bar.
				int ran = Random.Range(0, 10);
				if (ran == 0)
				{
					_activeTimer += _timeToAdd;
					_timeToAdd = 0;
					_fillBar.GetComponent<Image>().fillAmount = _activeTimer / _loadTime;
				}
			}
		}
		else if (Input.GetAxisRaw("Menu_Select") > 0.1f) //The player has to press a button to start the level
		{
			_canStart = true;
			
		}
	}

	//https://stackoverflow.com/questions/23079326/getting-random-number-in-range-excluding-some-numbers
	int RandomWithExclusion(int min, int max, List<int> exclusions)
	{
		// Sorting reorders the caller's list, _selectedTips, in place; tips are still distinct but
		// shown in ascending index order.
		exclusions.Sort();
		// Draws from the count of free values, then shifts past each excluded value at or below
		// it: with exclusions {1,3} and max 5, draw 0 to 2; 1 becomes 2, then 4.
		int randomNumber = Random.Range(min, max - exclusions.Count);
		for (int i = 0; i < exclusions.Count; i++)
		{
			if (randomNumber >= exclusions.ElementAt(i))
			{
				randomNumber++;
			}
		}
		return randomNumber;
	}

	public void ChangeLevel()
	{
		// Reset in case the scene was left paused; the new scene would otherwise start at
		// timeScale 0.
		Time.timeScale = 1;
		SceneManager.LoadScene(_nextLevel);
	}

	public int NextLevel
	{
		get { return _nextLevel; }//The StartCoroutine will actually load the new level when ready for start is true
		// Setting this starts loading at once, so it must be set only once per loading screen.
		set { _nextLevel = value; StartCoroutine(LoadNewScene()); } //https://forum.unity3d.com/threads/how-do-i-pre-load-my-subscenes.454379/
	}

	public bool Ready
	{
		// Any assignment sets _canStart to true, even an assigned false.
		set { _canStart = true; } //Can trigger ChangeLevel() if all is loaded
		get { return _canStart; }
	}

	IEnumerator LoadNewScene() //https://forum.unity3d.com/threads/how-do-i-pre-load-my-subscenes.454379/
	{
		AsyncOperation async = SceneManager.LoadSceneAsync(_nextLevel);

		//Keeps the loaded scene from activating until the player is ready
		async.allowSceneActivation = false;

		//Waits until the player is ready to start (_canStart is true)
		bool ready = false;
		while (!ready)
		{
			lock (_lock)
			{
				ready = _canStart;
			}

			yield return null;
		}
		//To set whether new scene should be loaded
		async.allowSceneActivation = true;

		yield return async;
	}
}
