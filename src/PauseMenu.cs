/*
 * Handles keyboard and gamepad navigation for a pause menu with four stacked buttons and a fifth
 * button reached sideways. Update adds three input axes for each direction and moves a cursor made
 * of _loc for the column and _onQuit for the side button. Each move resets the old button's
 * colour, then selects and tints the new one. A cooldown blocks the next move, and mouse hover
 * moves the same cursor.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PauseMenu : MonoBehaviour {
    [SerializeField] EventSystem _eventSystem;
    /// <summary>
    /// Needs at least five entries: 0 to 3 form the column and index 4 is the side button.
    /// </summary>
    [SerializeField] Button[] _buttons;
    [SerializeField] Color _selectedColor;

    int _loc;
    bool _onQuit;
    float _timer;
    bool _selected;

    [SerializeField] float _timeBetweenPresses = 0.3f;

    int _locMax = 3;
    bool _canPress = true;


	void Start() {
	}

	void Update() {

        if (_canPress) {

            float vertical = Input.GetAxisRaw("Menu_Ver") + Input.GetAxisRaw("Menu_Key_Ver") + Input.GetAxisRaw("Menu_DPad_Ver");
            float horizontal = Input.GetAxisRaw("Menu_Hor") + Input.GetAxisRaw("Menu_Key_Hor") + Input.GetAxisRaw("Menu_DPad_Hor");

            // A negative vertical value moves down the list, raising _loc up to _locMax. While
            // nothing is selected or the side button is active, the press only re-highlights the
            // current button.
            if (vertical < -0.1f) {
                DeselectButton();
                if (!_onQuit && _selected) {
                    if (_loc < _locMax) {
                        _loc++;
                    }
                }
                SelectButton();
                _canPress = false;
                _selected = true;
            }
            else if (vertical > 0.1f) {
                DeselectButton();
                if (!_onQuit && _selected) {
                    if (_loc > 0) {
                        _loc--;
                    }
                }
                SelectButton();
                _canPress = false;
                _selected = true;
            }

            // Left reaches the side button from any row except the last; right goes back to the
            // column row kept in _loc.
            if (horizontal < -0.1f) {
                DeselectButton();
                if (_loc != _locMax && _selected) {
                    _onQuit = true;
                }
                SelectButton();
                _canPress = false;
                _selected = true;
            }
            if (horizontal > 0.1f) {
                DeselectButton();
                if(_onQuit && _selected) {
                    _onQuit = false;
                }
                SelectButton();
                _canPress = false;
                _selected = true;
            }
        }
        else {
            // Unscaled time keeps the cooldown running even when Time.timeScale is zero.
            _timer += Time.unscaledDeltaTime;
            if (_timer >= _timeBetweenPresses) {
                _timer = 0;
                _canPress = true;
            }
        }
	}

    public void MouseHoverOver(int buttonId) {
        DeselectButton();
        // Any id above _locMax means the side button, and _loc resets to 0 so moving back lands on
        // the top row.
        if (buttonId > _locMax) {
            _onQuit = true;
            _loc = 0;
        }
        else {
            _loc = buttonId;
            _onQuit = false;
        }
        SelectButton();
    }

    public void MouseExit() {
        DeselectButton();
        _selected = false;
    }

    // Helper functions for buttons
    void SelectButton() {
        Button b = _buttons[_onQuit ? 4 : _loc];
        _eventSystem.SetSelectedGameObject(b.gameObject);
        b.image.color = _selectedColor;
    }

    void DeselectButton() {
        _eventSystem.SetSelectedGameObject(null);
        _buttons[_onQuit ? 4 : _loc].image.color = Color.white;
    }
}
