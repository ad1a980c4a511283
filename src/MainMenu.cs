/*
 * Runs a main menu that can be driven by keyboard, stick and D-pad axes or by mouse callbacks.
 * Both input paths share the highlighted index _loc. Update adds all the axes into one value,
 * moves the selection up or down the _buttons array with clamping, and after each move or select
 * waits _timeBetweenPresses before reading input again. PressButton turns an index into a
 * GameManager action.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
	[SerializeField] private Button[] _buttons;
	[SerializeField] private EventSystem _eventSystem;
	[SerializeField] private int _startId;
	[SerializeField] private int _settingsId;
	[SerializeField] private float _timeBetweenPresses = 0.3f;
	/// <summary>
	/// Starts locked, so the first input is only read after one cooldown has passed.
	/// </summary>
	private bool _canPress = false;
	private int _loc;
	private int _locMax;
	private float _timer;
	private GameManager _gameManager;

    void Awake()
    {
        _locMax = _buttons.Length - 1;
        // GameManager has to be on the same GameObject as this menu.
        _gameManager = GetComponent<GameManager>();
    }

    void Update()
    {
        if (_canPress)
        {
            // Vertical and horizontal axes are summed together, so opposite inputs cancel out. For
            // example, key up (1) plus stick down (-1) gives 0 and no move.
            float ver = Input.GetAxisRaw("Menu_Key_Ver") + Input.GetAxisRaw("Menu_Key_Hor");
            ver += Input.GetAxisRaw("Menu_Ver") + Input.GetAxisRaw("Menu_Hor");
            ver += Input.GetAxisRaw("Menu_DPad_Ver") + Input.GetAxisRaw("Menu_DPad_Hor");

            if (ver > 0.5f)
            {
                // When nothing is selected, the first press only highlights _buttons[_loc] and
                // does not move it.
                if (_eventSystem.currentSelectedGameObject != null)
                {
                    _loc--;
                    if (_loc < 0)
                    {
                        _loc = 0;
                    }
                }
                _canPress = false;
                _eventSystem.SetSelectedGameObject(_buttons[_loc].gameObject);
            }
            else if (ver < -0.5f)
            {
                if (_eventSystem.currentSelectedGameObject != null)
                {
                    _loc++;
                    if (_loc > _locMax)
                    {
                        _loc = _locMax;
                    }
                }
                _canPress = false;
                _eventSystem.SetSelectedGameObject(_buttons[_loc].gameObject);
            }
            else if (Input.GetAxisRaw("Menu_Select") > 0.1f)
            {
                PressButton(_loc);
                _canPress = false;
            }
        }
        else
        {
            // The cooldown uses scaled time, so it never ends while Time.timeScale is 0.
            _timer += Time.deltaTime;
            if (_timer >= _timeBetweenPresses)
            {
                _timer = 0;
                _canPress = true;
            }
        }
    }

    public void PressButton(int buttonID)
    {
        // Storing the index keeps keyboard navigation in step with a mouse click.
        _loc = buttonID;
        switch (buttonID)
        {
            case 0:
                _gameManager.Quit(); //Quits the game
                break;

            case 1:
				_gameManager.ChangeLevel(_startId); //Opens the levelselect screen
                break;

            case 2:
                _gameManager.ChangeLevel(_settingsId); //Opens the settings menu
                break;

            default:

                break;
        }
    }

    public void MouseHoverOver(int buttonID)
    {
        _loc = buttonID;
        // Moves the shared index so that later key presses continue from the hovered button.
        _eventSystem.SetSelectedGameObject(_buttons[_loc].gameObject);
    }
    public void MouseHoverExit()
    {
        _eventSystem.SetSelectedGameObject(null);
    }
}
