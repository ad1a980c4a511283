using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Moves through the level buttons with keys, stick or D-pad, and starts a random level of the
/// chosen theme through the loading screen.
/// </summary>
public class LevelSelect : MonoBehaviour
{
	[SerializeField] private GameObject _loadScreen;
	[SerializeField] private EventSystem _eventSystem;
	[SerializeField] private Button[] _buttons;
	[SerializeField] private Color _selectedColor;
	/// <summary>
	/// These are scene build indices; each First/Last pair is inclusive.
	/// </summary>
	[SerializeField] private int _normalFirst = 7;
	[SerializeField] private int _normalLast = 9;
	[SerializeField] private int _oldFirst = 10;
	[SerializeField] private int _oldLast = 12;
	[SerializeField] private int _poolFirst = 13;
	[SerializeField] private int _poolLast = 15;
	[SerializeField] private float _timeBetweenPresses = 0.3f;
	private bool _canPress = true;
	private int _loc;
	private int _locMax;
	private float _timer;
	private bool _selected;

	/// <summary>
	/// Returns a random level based on which theme you call from.
	/// </summary>
	/// <param name="themeNumber">0 = normal, 1 = old, 2 = pool</param>
	public void ChangeToRandomLevel(int themeNumber)
	{
		int nextLevel = 0;
		switch (themeNumber)
		{
			case 0: //Normal
				// Int Random.Range excludes its maximum, so +1 is needed to make Last reachable: 7
				// to 10 gives 7, 8 or 9.
				nextLevel = UnityEngine.Random.Range(_normalFirst, _normalLast + 1);		
				break;

			case 1: //Old
				nextLevel = UnityEngine.Random.Range(_oldFirst, _oldLast + 1);
				break;

			case 2: //Pool
				nextLevel = UnityEngine.Random.Range(_poolFirst, _poolLast + 1);
				break;

            case 3: //All
                // Treats all themes as one continuous block from _normalFirst to _poolLast.
                nextLevel = UnityEngine.Random.Range(_normalFirst, _poolLast + 1);
                break;

			default:

				break;
		}
		// An unknown theme number leaves nextLevel at 0 and still starts loading that scene.
		_loadScreen.SetActive(true);
		_loadScreen.GetComponent<LoadingScreen>().NextLevel = nextLevel;
	}

	void Start()
	{
		_locMax = _buttons.Length - 1;
	}

	void Update()
	{
		if (_canPress) //The public functions shouldn't be usable at the same time as the key controls
		{
			float ver = Input.GetAxisRaw("Menu_Ver") + Input.GetAxisRaw("Menu_Key_Ver") + Input.GetAxisRaw("Menu_DPad_Ver"); //Gets the up and down controls

			if (ver < -0.1f)
			{
				DeselectButton();
				// The first press only highlights the current button without moving, because
				// nothing was selected yet.
				if (_selected && _loc < _locMax) //When none isn't selected
				{
					_loc++;
				}
				SelectButton();

                _canPress = false;
				_selected = true;
			}
			else if (ver > 0.1f)
			{
				DeselectButton();
				if (_selected && _loc > 0) //When none isn't selected
				{
					_loc--;
				}
				SelectButton();

                _canPress = false;
				_selected = true;
			}
		} //To prevent rapid controllpresses
		else
		{
			// Unscaled time, so repeat input still works while the game is paused with timeScale
			// 0.
			_timer += Time.unscaledDeltaTime; //Timer to determine when the next press is allowed
			if (_timer >= _timeBetweenPresses)
			{
				_timer = 0;
				_canPress = true;
			}
		}
	}

	//Used for mouse controls
	public void MouseHoverOver(int buttonId)
	{
		DeselectButton();
		_loc = buttonId;
		SelectButton();
	}
	public void MouseExit()
	{
		DeselectButton();
		_selected = false;
	}

	private void SelectButton()
	{
		Button selectButton = _buttons[_loc];
		_eventSystem.SetSelectedGameObject(selectButton.gameObject);
		selectButton.image.color = _selectedColor;
	}
	private void DeselectButton()
	{
		_eventSystem.SetSelectedGameObject(null);
		// DeselectButton uses the old _loc, so it must run before _loc changes.
		_buttons[_loc].image.color = Color.white;
	}
}
