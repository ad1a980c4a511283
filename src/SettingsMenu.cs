/*
 * Runs a settings screen whose cursor _loc steps through rows by index: 0 to 3 set each player's
 * input type, 4 and 5 are the music and effects sliders with mute toggles, and 6 and 7 are the
 * bottom buttons. Awake loads saved choices from PlayerPrefs and finds the volume widgets by child
 * name. Update reads menu input behind a cooldown, recolours the old and new rows through SetColor
 * and changes the value under the cursor. Close writes every value back, and OnDestroy calls it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SettingsMenu : MonoBehaviour {
    [SerializeField] GameObject[] _controls;
    [SerializeField] Color _selectedColor;
    [SerializeField] Color _controlUnselectedColor;
    [SerializeField] Color _sliderUnselectedColor;
    [SerializeField] Color _buttonSelectedColor;
    [SerializeField] GameObject[] _volumeControls;
    [SerializeField] Button[] _bottomButtons;
    [SerializeField] EventSystem _eventSystem;
    /// <summary>
    /// Indexed by the ControlType value, so it needs an entry for each of the three types.
    /// </summary>
    [SerializeField] string[] _controlNames;
    [SerializeField] Text[] _controlTexts;
    [SerializeField] GameManager _gameManager;
    [SerializeField] int controlsLevelId;

    int _loc;
    int _locMax;
    float _timer;
    bool _selected;
    [SerializeField] AudioSource _fxAudio;

    readonly Color _buttonUnselectedColor = Color.white;

    [SerializeField] float _timeBetweenPresses = 0.3f;
    /// <summary>
    /// One entry per player; Awake replaces these defaults with any values saved in PlayerPrefs.
    /// </summary>
    [SerializeField] ControlType[] _playerControls = new ControlType[] {
        ControlType.Keyboard,
        ControlType.Controller,
        ControlType.Disabled,
        ControlType.Disabled
    };

    bool _canPress = true;

    // UI stuff
    Slider[] _volumeSliders = new Slider[2];
    Text[] _volumeText = new Text[2];
    Toggle[] _volumeMute = new Toggle[2];
    [SerializeField] bool _closeToMain = true;
    Image[] _volumeSliderHandle = new Image[2];
    Image[] _volumeMuteImages = new Image[2];
    Image[] _bottomButtonImages = new Image[2];
    bool _seleceted;
    

    public enum ControlType {
        Keyboard,
        Controller,
        Disabled
    }

    void Awake() {
        // With four control rows and two bottom buttons this gives 7. Without the main-menu button
        // it drops to 6 and the first button is hidden, so row 6 then stands for the remaining
        // button.
        _locMax = _controls.Length + _volumeSliders.Length + _bottomButtons.Length - 1;
        if (!_closeToMain) {
            _locMax--;
            _bottomButtons[0].gameObject.SetActive(false);
        }

        // Update player controls.
        for (int player = 1; player <= 4; player++) {
            string playerKey = "P" + (player.ToString()) + "Controls";

            // A missing key is written with the default, so later reads find it.
            if (PlayerPrefs.HasKey(playerKey)) {
                _playerControls[player - 1] = (ControlType)PlayerPrefs.GetInt(playerKey);
            }
            else {
                PlayerPrefs.SetInt(playerKey, (int)_playerControls[player - 1]);
            }

            _controlTexts[player - 1].GetComponentInChildren<Text>().text = _controlNames[(int)_playerControls[player - 1]];
        }


        // UI stuff
        for (int i = 0; i < 2; i++) {
            // These lookups rely on the exact child names under each volume control.
            Transform tfm = _volumeControls[i].transform.FindChild("Slider");
            _volumeSliders[i] = tfm.GetComponent<Slider>();
            _volumeSliderHandle[i] = tfm.FindChild("Handle Slide Area").FindChild("Handle").GetComponent<Image>();
            _volumeText[i] = _volumeControls[i].transform.FindChild("Text").GetComponent<Text>();
            tfm = _volumeControls[i].transform.FindChild("Mute");
            _volumeMute[i] = tfm.GetComponent<Toggle>();
            _volumeMuteImages[i] = tfm.FindChild("Background").GetComponent<Image>();
            _bottomButtonImages[i] = _bottomButtons[i].GetComponent<Image>();
        }

        #region Speaker Initialisation

        if (!PlayerPrefs.HasKey("VolumeMute")) {
            PlayerPrefs.SetInt("VolumeMute", 0);
        }

        if (!PlayerPrefs.HasKey("MusicVolume")) {
            PlayerPrefs.SetFloat("MusicVolume", 0.5f);
        }

        if (!PlayerPrefs.HasKey("EffectVolume")) {
            PlayerPrefs.SetFloat("EffectVolume", 1f);
        }

        // First bit = music, second bit = effects. 1 = muted, 0 = unmuted.
        int mute = PlayerPrefs.GetInt("VolumeMute");

        // For example, a stored 3 mutes both and a stored 2 mutes only effects.
        _volumeMute[0].isOn = ((mute & 1) > 0);
        _volumeMute[1].isOn = ((mute & 2) > 0);
        _volumeSliders[0].value = PlayerPrefs.GetFloat("MusicVolume");
        _volumeSliders[1].value = PlayerPrefs.GetFloat("EffectVolume");
        #endregion
    }
	
	void Update() {
        // Unscaled time keeps the cooldown independent of Time.timeScale.
        if (_canPress) {
            float vertical = Input.GetAxisRaw("Menu_Ver") + Input.GetAxisRaw("Menu_Key_Ver") + Input.GetAxisRaw("Menu_DPad_Ver");
            float horizontal = Input.GetAxisRaw("Menu_Hor") + Input.GetAxisRaw("Menu_Key_Hor") + Input.GetAxisRaw("Menu_DPad_Hor");

            if (vertical < -0.1f) {
                // The unselected colour depends on the row kind: control text, slider handle, or
                // white for buttons.
                SetColor(_loc < 4 ? _controlUnselectedColor : _loc <= 5 ? _sliderUnselectedColor : _buttonUnselectedColor);
                // The first press after the highlight was lost only re-shows the current row;
                // later presses step down, clamped to _locMax.
                if (!_seleceted) {
                    if (_selected) {
                        _loc++;
                    }
                    _loc = Mathf.Min(_loc, _locMax);
                    _canPress = false;
                }
                else {
                    _seleceted = true;
                }
                SetColor(_loc <= 5 ? _selectedColor : _buttonSelectedColor);
                _selected = true;
            }
            else if (vertical > 0.1f) {
                SetColor(_loc < 4 ? _controlUnselectedColor : _loc <= 5 ? _sliderUnselectedColor : _buttonUnselectedColor);
                if (!_seleceted) {
                    if (_selected) {
                        _loc--;
                    }
                    _loc = Mathf.Max(_loc, 0);
                    _canPress = false;
                }
                else {
                    _seleceted = true;
                }
                SetColor(_loc <= 5 ? _selectedColor : _buttonSelectedColor);
                _selected = true;
            }

            // Right cycles a control row, raises a slider by 0.05 within 0 to 1, or on the buttons
            // moves from the last index to the one before it.
            if (horizontal > 0.1f) {
                if (_loc < 4) {
                    MoveControls(false);
                }
                else if (_loc < 6) {
                    int volumeLoc = _loc - 4;
                    _volumeSliders[volumeLoc].value = Mathf.Clamp(_volumeSliders[volumeLoc].value + 0.05f, 0f, 1f);
                }
                else {
                    SetColor(_loc < 4 ? _controlUnselectedColor : _loc <= 5 ? _sliderUnselectedColor : _buttonUnselectedColor);
                    if (_loc > _locMax - 1) {
                        _loc--;
                    }
                    SetColor(_loc <= 5 ? _selectedColor : _buttonSelectedColor);
                    _selected = true;
                }
                _canPress = false;
            }
            // Left mirrors this: MoveControls(true), a lower slider value, or a step toward
            // _locMax on the buttons.
            if (horizontal < -0.1f) {
                if (_loc < 4) {
                    MoveControls(true);
                }
                else if (_loc < 6) {
                    int volumeLoc = _loc - 4;
                    _volumeSliders[volumeLoc].value = Mathf.Clamp(_volumeSliders[volumeLoc].value - 0.05f, 0f, 1f);
                }
                else {
                    SetColor(_loc < 4 ? _controlUnselectedColor : _loc <= 5 ? _sliderUnselectedColor : _buttonUnselectedColor);
                    if (_loc < _locMax) {
                        _loc++;
                    }
                    SetColor(_loc <= 5 ? _selectedColor : _buttonSelectedColor);
                    _selected = true; 
                }
                _canPress = false;
            }

            if (Input.GetAxisRaw("Menu_Select") > 0.1f) {
                // Select toggles mute on the slider rows; on the bottom buttons it opens the
                // controls screen from "Controls" and closes from "Back". The control rows ignore it.
                switch (_loc) {
                    case 4:
                        _volumeMute[0].isOn = !_volumeMute[0].isOn;
                        break;
                    case 5:
                        _volumeMute[1].isOn = !_volumeMute[1].isOn;
                        break;
                    case 6:
                    case 7:
                        if (_closeToMain && _loc == 6) {
                            ToggleControlsInfo();
                        }
                        else if (_closeToMain) {
                            // With both buttons shown, row 7 loads level 0; with only one button,
                            // row 6 closes the settings menu through the GameManager instead.
                            _gameManager.ChangeLevel(0);
                        }
                        else {
                            _gameManager.DeactivateSettingsMenu();
                        }
                        break;
                }
                _canPress = false;
            }
        }
        else {
            _timer += Time.unscaledDeltaTime;
            if (_timer >= _timeBetweenPresses) {
                _timer = 0;
                _canPress = true;
            }
        }

        // UI stuff
        for (int i = 0; i < 2; i++) {
            // For example, 0.05 gives "05%" and 1 gives "100%", because the format pads to two
            // digits.
            _volumeText[i].text = Mathf.RoundToInt(_volumeSliders[i].value * 100).ToString("00") + '%';
        }
	}

    void OnDestroy() {
        // Saves without asking the GameManager to refresh controls.
        Close(false);
    }

    public void Close(bool updateControls) {
        // Update PlayerPrefs
        PlayerPrefs.SetInt("P1Controls", (int)_playerControls[0]);
        PlayerPrefs.SetInt("P2Controls", (int)_playerControls[1]);
        PlayerPrefs.SetInt("P3Controls", (int)_playerControls[2]);
        PlayerPrefs.SetInt("P4Controls", (int)_playerControls[3]);

        PlayerPrefs.SetFloat("MusicVolume", _volumeSliders[0].value);
        PlayerPrefs.SetFloat("EffectVolume", _volumeSliders[1].value);

        

        // Bit 1 is the music mute and bit 2 the effects mute, the same layout Awake reads.
        PlayerPrefs.SetInt("VolumeMute", 
            (_volumeMute[0].isOn ? 1 : 0) | 
            (_volumeMute[1].isOn ? 2 : 0)
        );

        if (updateControls) {
            _gameManager.UpdateControls();
        }
    }

    /// <summary>
    /// Returns the first player set to keyboard, or -1 when there is none.
    /// </summary>
    int GetKeyboardPlayer() {
        for (int i = 0; i < 4; i++) {
            if (_playerControls[i] == ControlType.Keyboard) {
                return i;
            }
        }

        // Return -1 if no keyboard set. (should never happen)
        return -1;
    }

    /// <summary>
    /// Only trailing players may be disabled: player 4 at any time, and player 3 only while player
    /// 4 is disabled.
    /// </summary>
    bool CanBeDisabled() {
        return _loc == 3 || (_loc == 2 && _playerControls[3] == ControlType.Disabled);
    }

    /// <summary>
    /// Player 4 may become active only while player 3 is active, so the active players stay
    /// contiguous.
    /// </summary>
    bool CanBeEnabled() {
        return _loc < 3 || (_loc == 3 && _playerControls[2] != ControlType.Disabled);
    }

    public void MoveControls(bool left) {
        if (_loc < 4) {
            // When another player holds the keyboard, rows 0 and 1 match no branch below and stay
            // as they are.
            int keyboardPlayer = GetKeyboardPlayer();
            // Players 1 and 2 cycle only keyboard and controller; players 3 and 4 can also reach
            // Disabled.
            int count = (_loc < 2) ? 2 : 3;  // Controller list size.
            if (keyboardPlayer == -1) {
                if (CanBeEnabled()) {
                    // Get new player control.
                    int newControls = (int)_playerControls[_loc] + (left ? 1 : -1);
                    // Left adds one and right subtracts one, with wrapping: value 0 with count 2
                    // moving right gives -1, then (-1 + 2) % 2 = 1.
                    newControls = (newControls + count) % count;

                    // Adjust for disabled
                    if (!CanBeDisabled()) {
                        // When this row may not be disabled, landing on Disabled wraps to
                        // Keyboard.
                        newControls = (newControls == 2) ? 0 : newControls;
                    }

                    _playerControls[_loc] = (ControlType)newControls;
                    _controlTexts[_loc].GetComponentInChildren<Text>().text = _controlNames[(int)_playerControls[_loc]];
                }
            }
            else if (_loc == keyboardPlayer) {
                // Get new player control.
                int newControls = (int)_playerControls[_loc] + (left ? 1 : -1);
                newControls = (newControls + count) % count;

                // Skip.
                if (!CanBeDisabled() && newControls == 2) {
                    // Disabled is stepped over in the direction of travel when the row may not be
                    // disabled. For example, player 3 on keyboard moving right goes from 0 to 2
                    // and then to 1.
                    newControls += (left ? 1 : -1);
                    newControls = (newControls + count) % count;
                }

                _playerControls[_loc] = (ControlType)newControls;
                _controlTexts[_loc].GetComponentInChildren<Text>().text = _controlNames[(int)_playerControls[_loc]];
            }
            else if (_loc >= 2 && CanBeEnabled()) {
                // Set to 0 = keyboard or 1 = controller.
                int newControls = (int)_playerControls[_loc] + (left ? 1 : -1);
                newControls = (newControls + count) % count;

                // Keyboard is skipped so only the existing keyboard player holds it: from Disabled
                // (2), moving left gives 0, then 1.
                if (newControls == 0) {
                    newControls += (left ? 1 : -1);
                    newControls = (newControls + count) % count;
                }

                if (!CanBeDisabled()) {
                    // If this row may not be disabled, controller is the only choice left.
                    newControls = 1;
                }

                _playerControls[_loc] = (ControlType)newControls;
                _controlTexts[_loc].GetComponentInChildren<Text>().text = _controlNames[(int)_playerControls[_loc]];
            }
        }
    }

    /// <summary>
    /// When the first bottom button is hidden, row 6 maps to image 1, the remaining button.
    /// </summary>
    void SetColor(Color col) {
        if(_loc < 4) {
            _controlTexts[_loc].color = col;
        }
        else if(_loc > 5) {
            if (_closeToMain) {
                _bottomButtonImages[_loc - 6].color = col;
            }
            else {
                _bottomButtonImages[_loc - 5].color = col;
            }
        }
        else {
            int volumeLoc = _loc - 4;
            _volumeSliderHandle[volumeLoc].color = col;
        }
    }

    public void MouseHoverOver(int buttonID) {
        SetColor(_loc < 4 ? _controlUnselectedColor : _loc <= 5 ? _sliderUnselectedColor : _buttonUnselectedColor);
        // Without the main-menu button, ids past _locMax shift down by one: with _locMax 6, id 7
        // becomes row 6.
        _loc = _closeToMain ? buttonID : buttonID > _locMax ? buttonID - 1 : buttonID;
        SetColor(_loc <= 5 ? _selectedColor : _buttonSelectedColor);
        _selected = true;
    }

    public void MouseHoverExit() {
        SetColor(_loc < 4 ? _controlUnselectedColor : _loc <= 5 ? _sliderUnselectedColor : _buttonUnselectedColor);
        _selected = false;
    }

    public void ToggleControlsInfo() {
        if (_closeToMain) {
            // Does nothing when the first bottom button is hidden.
            _gameManager.ChangeLevel(controlsLevelId);
        }
    }

    public void SetMusic() {
        // Saves the music level at once instead of waiting for Close.
        PlayerPrefs.SetFloat("MusicVolume", _volumeSliders[0].value);
    }

    public void SetFx() {
        PlayerPrefs.SetFloat("EffectVolume", _volumeSliders[1].value);
        // Saves first, then plays _fxAudio.
        _fxAudio.Play();
    }

    public void SetMute() {
        // Set PlayerPrefs data
        PlayerPrefs.SetInt("VolumeMute",
            (_volumeMute[0].isOn ? 1 : 0) |
            (_volumeMute[1].isOn ? 2 : 0)
        );
    }
}
