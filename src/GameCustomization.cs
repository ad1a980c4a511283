/*
 * A match-setup menu lets keyboard, gamepad or mouse move a highlight over five items and adjust
 * the round count and round length, then saves the choices. Update clamps and shows the values,
 * reads the combined menu axes when the press cooldown allows, and moves the highlight index or
 * changes a value. Each accepted input blocks further input until _timeBetweenPresses of unscaled
 * time has passed. Pointer hover handlers set the highlight directly, and the settings go to
 * PlayerPrefs when the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameCustomization : MonoBehaviour
{
    [SerializeField]
    private Toggle _events;
    [SerializeField]
    private Text _roundsText;
    [SerializeField]
    private Text _lengthText;

    [SerializeField]
    private Button _minusRounds;
    [SerializeField]
    private Button _plusRounds;
    [SerializeField]
    private Button _minusLength;
    [SerializeField]
    private Button _plusLength;
    /// <summary>
    /// When true, Update disables all four adjust buttons, which also blocks pad and keyboard
    /// changes because those check the buttons' enabled state.
    /// </summary>
    public bool started = false;

    [SerializeField]
    private EventSystem _eventSystem;

    [SerializeField]
    private Color _selectedTextColor;
    [SerializeField]
    private Color _unselectedTextColor;
    [SerializeField]
    private Color _selectedButtonColor;

    [SerializeField]
    private Button _startButton;
    [SerializeField]
    private Button _backButton;

    [SerializeField]
    private BurgerStart _burgerStart;

    [SerializeField]
    private BurgerCustom _burger;
    [SerializeField]
    private FriesCustom _fries;

    private float _timer = 0f;

    /// <summary>
    /// While false, the first navigation, adjust or select input only turns the highlight on and
    /// does not move it or change a value.
    /// </summary>
    private bool _selected = false;

    private int _rounds = 5;
    private int _length = 90;

    [SerializeField]
    private float _timeBetweenPresses = 0.3f;

    /// <summary>
    /// Highlight index shared by Select and Deselect: 0 back, 1 events toggle, 2 rounds, 3 length,
    /// 4 start.
    /// </summary>
    private int _loc = 1;
    private int _locMax = 4;

    /// <summary>
    /// Cooldown flag cleared by every accepted input and restored by the timer branch below.
    /// </summary>
    private bool _canPress = true;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        //Clamp
        _rounds = Mathf.Clamp(_rounds, 1, 10);
        // Clamping before display pulls back values pushed past range by the public Add/Remove
        // methods, e.g. length 300 + 30 = 330 shows as 300.
        _length = Mathf.Clamp(_length, 30, 300);

        _roundsText.text = _rounds.ToString();
        _lengthText.text = _length.ToString();

        //Controls
        if (_canPress)
        {
            // Summing stick, key and d-pad axes lets any of them drive the menu; only the sign
            // beyond ±0.1 matters.
            float ver = Input.GetAxisRaw("Menu_Ver") + Input.GetAxisRaw("Menu_Key_Ver") + Input.GetAxisRaw("Menu_DPad_Ver");
            float hor = Input.GetAxisRaw("Menu_Hor") + Input.GetAxisRaw("Menu_Key_Hor") + Input.GetAxisRaw("Menu_DPad_Hor");

            if (ver < -0.1f)
            {
                // Deselect must run while _loc still names the old item, otherwise that item keeps
                // its highlight after the index moves.
                Deselect();
                if (_selected)
                {
                    if (_loc < _locMax)
                    {
                        // Negative vertical input moves toward the start item, stopping at
                        // _locMax.
                        _loc++;
                    }
                }
                else
                {
                    _selected = true;
                }
                Select();
                _canPress = false;
            }
            else if (ver > 0.1f)
            {
                Deselect();
                if (_selected)
                {
                    if (_loc > 0)
                    {
                        // Positive vertical input moves toward the back item, stopping at 0.
                        _loc--;
                    }
                }
                else
                {
                    _selected = true;
                }
                Select();
                _canPress = false;
            }

            if (hor < -0.1f)
            {
                if (_selected)
                {
                    switch (_loc)
                    {
                        case 2:
                            // The enabled state comes from the previous frame's button-state
                            // block, so at a limit the change is refused: rounds at 1 leaves minus
                            // disabled.
                            if (_minusRounds.enabled)
                            {
                                _rounds--;
                                _burger.RemoveLayer();
                            }
                            break;
                        case 3:
                            if (_minusLength.enabled)
                            {
                                // Length moves in 30-second steps, e.g. 90 → 60 → 30, where minus
                                // becomes disabled.
                                _length -= 30;
                                _fries.RemoveLayer();
                            }
                            break;
                    }
                }
                else
                {
                    _selected = true;
                }
                // The cooldown starts even when nothing changed, such as a horizontal press on
                // items 0, 1 or 4.
                _canPress = false;
            }
            else if (hor > 0.1f)
            {
                if (_selected)
                {
                    switch (_loc)
                    {
                        case 2:
                            if (_plusRounds.enabled)
                            {
                                _rounds++;
                                _burger.AddLayer();
                            }
                            break;
                        case 3:
                            if (_plusLength.enabled)
                            {
                                _length += 30;
                                _fries.AddLayer();
                            }
                            break;
                    }
                }
                else
                {
                    _selected = true;
                }
                _canPress = false;

            }

            // Vertical, horizontal and select inputs are checked separately, so several can act in
            // the same frame.
            if (Input.GetAxisRaw("Menu_Select") > 0.1f)
            {
                if (_selected && _loc == 4)
                {
                    // The timer starts only while the start item is highlighted; elsewhere the
                    // press just turns on the highlight.
                    _burgerStart.StartTimer();
                }
                else
                {
                    _selected = true;
                }
                _canPress = false;
            }
        }
        else
        {
            // Unscaled time keeps the cooldown running even when Time.timeScale is 0.
            _timer += Time.unscaledDeltaTime;
            if (_timer >= _timeBetweenPresses)
            {
                _timer = 0;
                _canPress = true;
            }
        }

        //Buttons states
        if (started)
        {
            // After the match has started, all adjust buttons stay disabled, freezing both values.
            _minusRounds.enabled = false;
            _plusRounds.enabled = false;
            _minusLength.enabled = false;
            _plusLength.enabled = false;
        }
        else
        {
            //Rounds
            if (_rounds == 1)
            {
                // Exact equality is enough because the clamp above keeps values inside 1–10 and
                // 30–300.
                _minusRounds.enabled = false;
            }
            else
            {
                _minusRounds.enabled = true;
            }
            if (_rounds == 10)
            {
                _plusRounds.enabled = false;
            }
            else
            {
                _plusRounds.enabled = true;
            }
            //Length
            if (_length == 30)
            {
                _minusLength.enabled = false;
            }
            else
            {
                _minusLength.enabled = true;
            }
            if (_length == 300)
            {
                _plusLength.enabled = false;
            }
            else
            {
                _plusLength.enabled = true;
            }
        }
    }

    private void OnDestroy()
    {
        PlayerPrefs.SetInt("Rounds", _rounds);
        PlayerPrefs.SetInt("RoundLength", _length);
        // The toggle is stored as 1 for on and 0 for off.
        PlayerPrefs.SetInt("Events", _events.isOn ? 1 : 0);
    }

    /// <summary>
    /// Unlike pad input, these button handlers change no burger or fries layers; range is enforced
    /// by the next Update's clamp.
    /// </summary>
    public void AddRound()
    {
        _rounds++;
    }

    public void AddLength()
    {
        _length += 30;
    }

    public void RemoveRound()
    {
        _rounds--;
    }

    public void RemoveLength()
    {
        _length -= 30;
    }

    /// <summary>
    /// buttonId must use the same 0–4 numbering as _loc; the old item is cleared before the index
    /// changes.
    /// </summary>
    public void HoverOver(int buttonId)
    {
        Deselect();
        _loc = buttonId;
        _selected = true;
        Select();
    }

    /// <summary>
    /// After the pointer leaves, the next key or pad input only restores the highlight at the
    /// current _loc.
    /// </summary>
    public void MouseHoverExit()
    {
        _selected = false;
        Deselect();
    }

    /// <summary>
    /// Items 0 and 1 use EventSystem selection, with the back button also recoloured; items 2 and 3
    /// recolour their text and item 4 its button image.
    /// </summary>
    private void Select()
    {
        switch (_loc)
        {
            case 0:
                _eventSystem.SetSelectedGameObject(_backButton.gameObject);
                _backButton.image.color = _selectedButtonColor;
                break;
            case 1:
                _eventSystem.SetSelectedGameObject(_events.gameObject);
                break;
            case 2:
                _roundsText.color = _selectedTextColor;
                break;
            case 3:
                _lengthText.color = _selectedTextColor;
                break;
            case 4:
                _startButton.image.color = _selectedButtonColor;
                break;
        }
    }

    /// <summary>
    /// Mirrors Select for the same index, returning colours to white or the unselected text colour
    /// and clearing EventSystem selection.
    /// </summary>
    private void Deselect()
    {
        switch (_loc)
        {
            case 0:
                _eventSystem.SetSelectedGameObject(null);
                _backButton.image.color = Color.white;
                break;
            case 1:
                _eventSystem.SetSelectedGameObject(null);
                break;
            case 2:
                _roundsText.color = _unselectedTextColor;
                break;
            case 3:
                _lengthText.color = _unselectedTextColor;
                break;
            case 4:
                _startButton.image.color = Color.white;
                break;
        }
    }
}
