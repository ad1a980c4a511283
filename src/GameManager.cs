/*
 * Runs a timed multiplayer round. It counts the round clock down, flashes the clock and plays
 * ticks as time runs out, tracks up to four players' scores and the current leader, and shows the
 * win menu when time reaches zero. Each frame Update drives the clock, the pause toggle and a
 * random event scheduler, in which Event calls PickEvent to start an effect and undoes it itself
 * once a set duration has passed. Update also applies audio settings from PlayerPrefs each frame.
 * Settings, control schemes, round counts and scores pass between scenes through PlayerPrefs:
 * Start reads them, and OnDestroy and EndRound write them. When _isSimple is set, Start only sets
 * a stronger gravity and the round logic in LateUpdate and Update is skipped.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class GameManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _winMenu;
    /// <summary>
    /// Set once the clock reaches zero; while it is true, a Menu_Select axis above 0.1 calls
    /// EndRound.
    /// </summary>
    private bool _ended = false;
    [SerializeField]
    private GameObject _pauseMenu;

    //ranking stuff
    private int[] _playerScoresArr = new int[4];
    /// <summary>
    /// Score labels indexed by player number minus one, like _playerScoresArr; the labels for
    /// players 3 and 4 are shown or hidden together with those players.
    /// </summary>
    [SerializeField]
    private TextMesh[] _scoreTextArr = new TextMesh[4];
    [SerializeField]
    private Image _playersScoreImage;
    /// <summary>
    /// Index 0 is shown when the leader has zero points at the end; otherwise the index equals the
    /// winning player number 1 to 4, hence five entries.
    /// </summary>
    [SerializeField]
    private Sprite[] _playerScoreImages = new Sprite[5];

    //Round time
    private float _time;
    /// <summary>
    /// Round length in seconds. Start overwrites it with the RoundLength PlayerPrefs value when
    /// that key exists, and it is the full span of the clock pointer.
    /// </summary>
    [SerializeField]
    private float _startTime = 60;
    private int _timeScale;
    [SerializeField]
    private bool _isMainMenu;
    [SerializeField]
    private AudioSource _clockTickSource;
    [SerializeField]
    private GameObject _clockImg;
    /// <summary>
    /// Seconds left at which the clock flashing and the tick sounds begin.
    /// </summary>
    private float _warningStart = 15;
    /// <summary>
    /// Number of tick sounds played so far; it both sets when the next tick is due and raises its
    /// volume.
    /// </summary>
    private int _tickCount;
    /// <summary>
    /// Number of clock image toggles made so far; Update stops toggling at 8.
    /// </summary>
    private int _imageProcs;

    //Controll selection 
    [SerializeField]
    private bool _controlSelection;
    [SerializeField]
    private GameObject _controlSelectionUI;
    [SerializeField]
    private GameObject _inGameUI;
    [SerializeField]
    private GameObject _controlsInfoUI;
    [SerializeField]
    private Button[] _controlButtonArr;

    //Events schedule and event variables
    private float _eventTimer;
    /// <summary>
    /// Whole seconds counted by Event since the last event started; it also drives the warning
    /// signs two seconds ahead of the next event.
    /// </summary>
    private int _secSinceEvent;
    [SerializeField]
    private int _timeBetweenEvents = 30;
    private int _eventCheck;
    private enum EventType { Sales, Drunk, EnergyDrink };
    /// <summary>
    /// The type rolled for the next event; _activeEvent keeps the one that is running so Event
    /// knows what to undo.
    /// </summary>
    private EventType _eventType;
    private bool _isEventActive;
    /// <summary>
    /// Seconds the current event has run; it only advances while _isEventTimerRunning is set.
    /// </summary>
    private float _eventDurationTimer;
    [SerializeField]
    private float _eventDurationTime = 10;

    //Sales event
    private int _activeZone = -1;
    /// <summary>
    /// Spawner, zone and confetti objects 1 to 3 belong to the sales zone of the same number and
    /// are switched on and off together by PickEvent and Event.
    /// </summary>
    [SerializeField]
    private GameObject _eventSpawner1;
    [SerializeField]
    private GameObject _eventSpawner2;
    [SerializeField]
    private GameObject _eventSpawner3;
    [SerializeField]
    private Text _eventText;
    [SerializeField]
    private GameObject _zone1;
    [SerializeField]
    private GameObject _zone2;
    [SerializeField]
    private GameObject _zone3;
    [SerializeField]
    private GameObject _confetti1;
    [SerializeField]
    private GameObject _confetti2;
    [SerializeField]
    private GameObject _confetti3;

    /// <summary>
    /// Set by PickEvent when an event starts and cleared by Event when it ends.
    /// </summary>
    private bool _isEventTimerRunning;
    [SerializeField]
    private SettingsMenu _settingsMenu;
    private EventType _activeEvent;
    private bool _warning;
    /// <summary>
    /// Seconds since the pre-event warning began; the signs blink during the first half of each
    /// second for three seconds.
    /// </summary>
    private float _warningTimer;
    public GameObject _warningSigns;

    //Other
    private bool _isInInfoScreen;
    [SerializeField]
    private GameObject _eventPopup;
    [SerializeField]
    Image _imgSalesZone1;
    [SerializeField]
    Image _imgSalesZone2;
    [SerializeField]
    Image _imgSalesZone3;
    [SerializeField]
    Image _imgEnergyDrink;
    [SerializeField]
    Image _imgDrunk;

    /// <summary>
    /// Gates the pause toggle; it is false during control selection and while the controls info
    /// screen is open.
    /// </summary>
    private bool _canPressEscape;
    /// <summary>
    /// The stored RoundNumber plus one, set in Start and saved back by EndRound.
    /// </summary>
    private int _roundNumber;

    //Menu
    [SerializeField]
    int _rankingScene;
    [SerializeField]
    int _endScene;

    [SerializeField]
    GameObject _camera;
    [SerializeField]
    GameObject _timePointer;

    [SerializeField]
    bool _isSimple = true;
    /// <summary>
    /// Current leader as a player number 1 to 4, used minus one as an array index.
    /// </summary>
    private int _winningPlayer = 1;
    [SerializeField]
    private GameObject[] _playerArr = new GameObject[4];

    /// <summary>
    /// Whether new events may start; it is loaded from the Events PlayerPrefs key in Start and
    /// flipped by ToggleEvents.
    /// </summary>
    private bool _events = true;

    [SerializeField]
    AudioSource _music;
    [SerializeField]
    AudioSource _clock;
    [SerializeField]
    AudioSource _checkOut;
    [SerializeField]
    AudioSource _boozeEventAudio;
    [SerializeField]
    AudioSource _energyDrinkEventAudio;
    [SerializeField]
    AudioSource _salesEventAudio;
    [SerializeField]
    AudioSource _shrineAudio;

    #region MonoBehaviour Methods

    void Start()
    {
        // Full round setup runs only outside simple mode; simple mode just sets a stronger
        // gravity.
        if (!_isSimple)
        {
            Physics.gravity = new Vector3(0, -9.81f, 0);

            // RoundLength is read as an int, so the round length is whole seconds.
            if (PlayerPrefs.HasKey("RoundLength"))
                _startTime = PlayerPrefs.GetInt("RoundLength");

            // With control selection, the game stays frozen at time scale 0 until StartGame sets
            // it back to 1.
            if (_controlSelection)
            {
                _controlSelectionUI.SetActive(true);
                Time.timeScale = 0;
                _inGameUI.SetActive(false);
            }
            else
            {
                Time.timeScale = 1;
                _time = _startTime;
                _inGameUI.SetActive(true);
                _controlSelectionUI.SetActive(false);
                StartGame();
            }
            // _time is set after both branches, so the clock starts full whichever path ran.
            _time = _startTime;

            Color clockColor = _clockImg.GetComponent<Image>().color;
            // Sets the clock image to 35 percent opacity (alpha 0.35).
            clockColor.a = 35f / 100;
            _clockImg.GetComponent<Image>().color = clockColor;
            // Assigns each player's control scheme from PlayerPrefs and disables players whose
            // setting is neither 0 nor 1.
            UpdateControls();

            //Rounds
            _roundNumber = PlayerPrefs.GetInt("RoundNumber");
            // The stored count is of completed rounds, so this round's number is one more; GetInt
            // returns 0 for a missing key, giving round 1.
            _roundNumber++;

            // A missing Events key reads as 0, so events are off unless the key was set to a
            // non-zero value.
            if (PlayerPrefs.GetInt("Events") == 0)
                _events = false;
            else
                _events = true;
        }
        else
        {
            Physics.gravity = new Vector3(0, -20f, 0);
        }
    }

    private void LateUpdate()
    {
        if (!_isSimple)
        {
            // _hasBeenInInfoScreen only becomes true at the end of the first frame in the info
            // screen, so a Keypad0 press in the frame the screen opened is ignored and only a
            // later press closes it.
            if (_isInInfoScreen)
            {
                if (_hasBeenInInfoScreen && Input.GetKeyDown(KeyCode.Keypad0))
                    ToggleControlsInfo();
                _hasBeenInInfoScreen = true;
            }
            if (!_isInInfoScreen)
                _hasBeenInInfoScreen = false;
        }
    }

    /// <summary>
    /// True from the second frame in the info screen onward; reset as soon as the screen is closed.
    /// </summary>
    private bool _hasBeenInInfoScreen;

    void Update()
    {
        //Time check
        float delta = Time.deltaTime;

        // On the main menu, the overall scores and round number are set to zero, so a new game
        // starts from round zero with empty totals.
        if (_isMainMenu)
        {
            for (int i = 0; i < 4; i++)
            {
                PlayerPrefs.SetInt("OverallScore" + i, 0);
            }
            PlayerPrefs.SetInt("RoundNumber", 0);
        }


        if (!_isSimple)
        {

            if (Input.GetAxisRaw("Menu_Select") > 0.1f && _ended)
            {
                EndRound();
            }

            // Escape, or button 7 on any of four joysticks, toggles the pause menu.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Joystick1Button7) || Input.GetKeyDown(KeyCode.Joystick2Button7) || Input.GetKeyDown(KeyCode.Joystick3Button7) || Input.GetKeyDown(KeyCode.Joystick4Button7))
            {
                if (_canPressEscape)
                {
                    _pauseMenu.SetActive(!_pauseMenu.activeSelf);
                    if (!_pauseMenu.activeSelf)
                        _settingsMenu.Close(true); // Closes settings menu when you close pausemenu
                    // Abs(timeScale - 1) turns 1 into 0 and 0 into 1, so pausing and unpausing
                    // share one line; this relies on the scale being 0 or 1 here.
                    Time.timeScale = Mathf.Abs(Time.timeScale - 1);
                }
            }

            // The clock only runs while the game is unpaused. Once it reaches zero, the else
            // branch runs every frame, so the win menu stays up.
            if (!_pauseMenu.activeSelf && _time > 0)
                _time -= delta;
            else if (_time <= 0)
            {
                // If the leader has zero points, sprite 0 is shown instead of the leader's own
                // image; otherwise player 3, for example, maps to sprite 3.
                if (_playerScoresArr[_winningPlayer - 1] == 0)
                    _playersScoreImage.sprite = _playerScoreImages[0];
                else
                    _playersScoreImage.sprite = _playerScoreImages[_winningPlayer];
                _winMenu.gameObject.SetActive(true);
                _ended = true;
                Time.timeScale = 0;
            }

            #region Warning stuff
            // From _warningStart seconds left, the clock image toggles every half second for 8
            // toggles. With the default 15 these fall at 15, 14.5 and so on down to 11.5 seconds
            // left.
            if (_time < _warningStart)
            {
                float totalTimeOffset = _warningStart - (_imageProcs * 0.5f);
                if (_imageProcs < 8)
                {
                    // True only in the frame in which _time passed the offset, since _time + delta
                    // is the value before this frame's decrement.
                    if (_time < totalTimeOffset && _time + delta > totalTimeOffset)
                    {
                        _clockImg.SetActive(!_clockImg.activeSelf);
                        _imageProcs++;
                    }
                }
                // Tick n is due at _warningStart - (1 - 0.01675n)n seconds left, so the gaps
                // shrink: with 15, ticks come at 15, about 14.02, 13.07 and 12.15. Volume rises by
                // 0.05 per tick, starting at 0.8.
                totalTimeOffset = (float)(_warningStart - ((1 - (0.01675 * _tickCount)) * _tickCount));
                if (_time < totalTimeOffset && _time + delta > totalTimeOffset)
                {
                    _tickCount++;
                    _clockTickSource.volume = 0.75f + (0.05f * _tickCount);
                    _clockTickSource.Play();

                }
            }

            #endregion

            // The pointer turns by the fraction of time left: with 60 seconds and 30 left, 0.5
            // gives -180 degrees. The clamp keeps it within one turn.
            float angleRotation = Mathf.Clamp(_time / _startTime, 0f, 1f);
            _timePointer.transform.localEulerAngles = new Vector3(0, angleRotation * -360, 0);

            #region Events

            // Event also runs while an event is active even when events are turned off, so a
            // running event still reaches its end and is undone.
            if (_events || _isEventActive)
                Event();

            // Warning signs show from two seconds before the next event, but only if the clock
            // leaves room for the event plus two seconds. They are on for the first half of each
            // second and stop after three seconds.
            if (_secSinceEvent >= _timeBetweenEvents - 2 && _time > _eventDurationTime + 2)
            {
                _warning = true;
                if (_warning)
                {
                    _warningTimer += delta;
                    if (_warningTimer % 1f <= 0.5 && _warningTimer <= 3f)
                    {
                        _warningSigns.SetActive(true);
                    }
                    else
                    {
                        _warningSigns.SetActive(false);
                    }
                }
            }
            else
            {
                _warningSigns.SetActive(false);
                _warningTimer = 0;
            }

            #endregion
            #region Fancy stuff
            // F1 to F4 toggle camera image effects; the Drunk and EnergyDrink events switch some
            // of these same components on and off.
            if (Input.GetKeyDown(KeyCode.F1))
                _camera.GetComponent<Blur>().enabled = !_camera.GetComponent<Blur>().enabled;
            if (Input.GetKeyDown(KeyCode.F2))
                _camera.GetComponent<ScreenSpaceAmbientOcclusion>().enabled = !_camera.GetComponent<ScreenSpaceAmbientOcclusion>().enabled;
            if (Input.GetKeyDown(KeyCode.F3))
                _camera.GetComponent<MotionBlur>().enabled = !_camera.GetComponent<MotionBlur>().enabled;
            if (Input.GetKeyDown(KeyCode.F4))
                _camera.GetComponent<Fisheye>().enabled = !_camera.GetComponent<Fisheye>().enabled;

            #endregion
            #region Music and sfx mute/volume

            // VolumeMute is a bit field: bit 1 mutes the music and bit 2 mutes the clock and all
            // sound effects, so 3 mutes both.
            int checkAudio = PlayerPrefs.GetInt("VolumeMute");

            if ((checkAudio & 1) > 0)
            {
                _music.mute = true;
            }
            else
            {
                _music.mute = false;
            }

            if ((checkAudio & 2) > 0)
            {
                _clock.mute = true;
                _shrineAudio.mute = true;
                _salesEventAudio.mute = true;
                _boozeEventAudio.mute = true;
                _energyDrinkEventAudio.mute = true;
                _checkOut.mute = true;
            }
            else
            {
                _clock.mute = false;
                _shrineAudio.mute = false;
                _salesEventAudio.mute = false;
                _boozeEventAudio.mute = false;
                _energyDrinkEventAudio.mute = false;
                _checkOut.mute = false;
            }

            // Volumes are read again each frame, so changes in the settings menu take effect at
            // once.
            _music.volume = PlayerPrefs.GetFloat("MusicVolume");
            _clock.volume = PlayerPrefs.GetFloat("EffectVolume");
            _shrineAudio.volume = PlayerPrefs.GetFloat("EffectVolume");
            _salesEventAudio.volume = PlayerPrefs.GetFloat("EffectVolume");
            _boozeEventAudio.volume = PlayerPrefs.GetFloat("EffectVolume");
            _energyDrinkEventAudio.volume = PlayerPrefs.GetFloat("EffectVolume");
            _checkOut.volume = PlayerPrefs.GetFloat("EffectVolume");
            #endregion

        }
    }

    private void OnDestroy()
    {
        // Scores are saved under ScorePlayer1 to ScorePlayer4 when this object is destroyed, as
        // happens on a scene load, so the next scene can read them.
        for (int i = 0; i < _playerArr.Length; i++)
        {
            PlayerPrefs.SetInt("ScorePlayer" + (i + 1), _playerScoresArr[i]);
        }
    }

    #endregion

    #region Public Methods

    public void ChangeLevel(int newLevel)
    {
        // The time scale is reset first, since a paused or ended round leaves it at 0, and
        // Time.timeScale carries over into the loaded scene.
        Time.timeScale = 1;
        SceneManager.LoadScene(newLevel);
    }

    public void EndRound()
    {
        // Saves this round's number, then loads the end scene once it reaches the Rounds setting
        // and the ranking scene otherwise. A missing Rounds key reads as 0, so the end scene
        // loads.
        PlayerPrefs.SetInt("RoundNumber", _roundNumber);
        if (PlayerPrefs.GetInt("RoundNumber") >= PlayerPrefs.GetInt("Rounds"))
            SceneManager.LoadScene(_endScene);
        else
            SceneManager.LoadScene(_rankingScene);
    }

    /// <summary>
    /// Adds selected amount of points to selected player
    /// </summary>
    /// <param name="player">1-4</param>
    /// <param name="points">+ => gain / - => lose</param>
    public void AddPoints(int player, int points)
    {
        // Player numbers 1 to 4 are used minus one as indexes; numbers above 4 are logged and
        // ignored.
        if (player > 4)
        {
            Debug.Log("Stop trying to break the program. Array only has 4 players, you try to access the " + player + "th player");
            return;
        }

        // While the current leader has 0 points, the first player to reach a positive score
        // becomes leader, the current leader included, and the previous leader's flag is cleared.
        if (_playerScoresArr[_winningPlayer - 1] == 0 && _playerScoresArr[player - 1] + points > 0)
        {
            // With player 1 leading at 0 points and player 3 scoring 2, player 3 becomes leader
            // here.
            _playerScoresArr[player - 1] += points;
            _scoreTextArr[player - 1].text = "" + _playerScoresArr[player - 1];
            _playerArr[_winningPlayer - 1].GetComponent<Player>().IsLeader = false;
            _winningPlayer = player;
            _playerArr[_winningPlayer - 1].GetComponent<Player>().IsLeader = true;
        }
        else
        {
            _playerScoresArr[player - 1] += points;
            _scoreTextArr[player - 1].text = "" + _playerScoresArr[player - 1];

            // A leader only changes on a strictly higher score, so on a tie the current leader
            // stays. Every player is compared, so a leader who loses points hands the lead on.
            for (int i = 1; i <= 4; i++)
            {
                // Each score is compared with the leader found so far, so the final leader holds
                // the top score. If player 1 leads with 2 and players 3 and 4 reach 5, player 3
                // becomes leader and player 4 does not take over.
                if (_playerScoresArr[i - 1] > _playerScoresArr[_winningPlayer - 1])
                {
                    _playerArr[_winningPlayer - 1].GetComponent<Player>().IsLeader = false;
                    _winningPlayer = i;
                    _playerArr[_winningPlayer - 1].GetComponent<Player>().IsLeader = true;
                }
            }
        }
    }

    /// <summary>
    /// Sets _winningPlayer to the player whose score is strictly above each other score. Unlike
    /// AddPoints, it leaves the players' IsLeader flags unchanged.
    /// </summary>
    public void CheckWinner()
    {
        if (_playerScoresArr[0] > _playerScoresArr[1] && _playerScoresArr[0] > _playerScoresArr[2] && _playerScoresArr[0] > _playerScoresArr[3])
        {
            _winningPlayer = 1;
        }

        else if (_playerScoresArr[1] > _playerScoresArr[0] && _playerScoresArr[1] > _playerScoresArr[2] && _playerScoresArr[1] > _playerScoresArr[3])
        {
            _winningPlayer = 2;
        }

        else if (_playerScoresArr[2] > _playerScoresArr[1] && _playerScoresArr[2] > _playerScoresArr[0] && _playerScoresArr[2] > _playerScoresArr[3])
        {
            _winningPlayer = 3;
        }

        else if (_playerScoresArr[3] > _playerScoresArr[1] && _playerScoresArr[3] > _playerScoresArr[2] && _playerScoresArr[3] > _playerScoresArr[0])
        {
            _winningPlayer = 4;
        }

        else
        {
            // On a tie for first place no player has a strictly higher score than all the others,
            // so the current leader stays, as in AddPoints.
        }
    }

    /// <summary>
    /// Leaves control selection and starts play: time resumes, the in-game UI shows and pausing is
    /// allowed.
    /// </summary>
    public void StartGame()
    {
        _controlSelection = false;
        _controlSelectionUI.SetActive(false);
        Time.timeScale = 1;
        _inGameUI.SetActive(true);
        _canPressEscape = true;
        _settingsMenu.Close(true); // Closes settings menu when play is pressed
    }

    /// <summary>
    /// The int is cast to Player.ControlScheme by its underlying value.
    /// </summary>
    public void SetControlSchemeP1(int controlScheme)
    {
        _playerArr[0].GetComponent<Player>().UsedControlScheme = (Player.ControlScheme)controlScheme;
    }

    public void SetControlSchemeP2(int controlScheme)
    {
        _playerArr[1].GetComponent<Player>().UsedControlScheme = (Player.ControlScheme)controlScheme;
    }

    /// <summary>
    /// Players 3 and 4 are also activated, with their score labels, when they are given a scheme.
    /// </summary>
    public void SetControlSchemeP3(int controlScheme)
    {
        _playerArr[2].SetActive(true);
        _scoreTextArr[2].gameObject.SetActive(true);
        _playerArr[2].GetComponent<Player>().UsedControlScheme = (Player.ControlScheme)controlScheme;
    }

    public void SetControlSchemeP4(int controlScheme)
    {
        _playerArr[3].SetActive(true);
        _scoreTextArr[3].gameObject.SetActive(true);
        _playerArr[3].GetComponent<Player>().UsedControlScheme = (Player.ControlScheme)controlScheme;
    }

    /// <summary>
    /// Takes a zero-based player index, unlike the public methods, which use player numbers.
    /// </summary>
    private void SetControlscheme(int player, int controlScheme)
    {
        _playerArr[player].GetComponent<Player>().UsedControlScheme = (Player.ControlScheme)controlScheme;
    }

    /// <summary>
    /// Takes a player number 1 to 4 and hides that player and their score label.
    /// </summary>
    public void DisablePlayer(int player)
    {
        _playerArr[player - 1].SetActive(false);
        _scoreTextArr[player - 1].gameObject.SetActive(false);
    }

    /// <summary>
    /// Flips the info screen, the pause menu and both flags together, so two calls restore the
    /// earlier state. The two screens are expected to start in opposite states.
    /// </summary>
    public void ToggleControlsInfo()
    {
        _controlsInfoUI.SetActive(!_controlsInfoUI.activeSelf);
        _pauseMenu.SetActive(!_pauseMenu.activeSelf);
        _canPressEscape = !_canPressEscape;
        _isInInfoScreen = !_isInInfoScreen;
    }

    /// <summary>
    /// Freezes time and blocks the pause toggle until StartGame is called.
    /// </summary>
    public void OpenControlMenu()
    {
        _controlSelectionUI.SetActive(true);
        Time.timeScale = 0;
        _inGameUI.SetActive(false);
        _pauseMenu.SetActive(false);
        _canPressEscape = false;
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void Event()
    {
        // Counts whole seconds: each time _eventTimer reaches one second, _secSinceEvent rises and
        // the timer goes back to zero, dropping any remainder.
        _eventTimer += Time.deltaTime;

        if (_isEventTimerRunning)
            _eventDurationTimer += Time.deltaTime;

        if (_eventTimer >= 1f)
        {
            _secSinceEvent++;

            // A new event starts only if more than the event duration is left on the clock, so it
            // ends before the round does. With 10-second events, none starts with 10 or fewer
            // seconds left.
            if (_secSinceEvent >= _timeBetweenEvents && _time > _eventDurationTime)
            {
                _isEventActive = true;
                // Random.Range with ints excludes the upper bound, so values 0 to 2 pick one of
                // the three event types.
                _eventType = (EventType)Random.Range(0, 3);
                PickEvent();
                _secSinceEvent = 0;
            }
            _eventTimer = 0;
        }

        // Ending undoes what PickEvent switched on for _activeEvent. Player flags and trails are
        // reset for all players whatever the event was.
        if (_eventDurationTimer >= _eventDurationTime)
        {
            switch (_activeEvent)
            {
                case EventType.Sales:
                    switch (_activeZone)
                    {
                        case 1:
                            _eventPopup.SetActive(false);
                            _eventSpawner1.SetActive(false);
                            _zone1.SetActive(false);
                            _confetti1.SetActive(false);
                            break;
                        case 2:
                            _eventPopup.SetActive(false);
                            _eventSpawner2.SetActive(false);
                            _zone2.SetActive(false);
                            _confetti2.SetActive(false);
                            break;
                        case 3:
                            _eventPopup.SetActive(false);
                            _eventSpawner3.SetActive(false);
                            _zone3.SetActive(false);
                            _confetti3.SetActive(false);
                            break;
                        default:
                            break;
                    }
                    // -1 marks that no sales zone is active.
                    _activeZone = -1;
                    break;
                case EventType.Drunk:
                    _eventPopup.SetActive(false);
                    _camera.GetComponent<Fisheye>().enabled = false;
                    _camera.GetComponent<Blur>().enabled = false;
                    break;
                case EventType.EnergyDrink:
                    _eventPopup.SetActive(false);
                    _camera.GetComponent<MotionBlur>().enabled = false;
                    break;
                default:
                    break;
            }
            _eventText.text = "";
            _eventDurationTimer = 0;
            _isEventActive = false;
            _isEventTimerRunning = false;
            for (int i = 0; i < _playerArr.Length; i++)
            {
                _playerArr[i].GetComponent<Player>()._isInverted = false;
                _playerArr[i].GetComponent<Player>()._isHighSpeed = false;
                _playerArr[i].transform.FindChild("Trail").GetComponent<TrailRenderer>().enabled = false;
            }
        }
        // While Drunk is active, the fisheye strength swings 0.05 either way around 0.15. At about
        // 1.05 seconds, sin(1.57) is 1, giving 0.2.
        if (_isEventActive && _activeEvent == EventType.Drunk)
        {
            float intensity = Mathf.Sin(_eventDurationTimer * 1.5f) / 20;
            _camera.GetComponent<Fisheye>().strengthX = 0.15f + intensity;
            _camera.GetComponent<Fisheye>().strengthY = 0.15f + intensity;
        }
    }

    /// <summary>
    /// Does nothing unless _isEventActive is set, as Event does before calling it.
    /// </summary>
    public void PickEvent()
    {
        if (_isEventActive)
        {
            switch (_eventType)
            {
                case EventType.Sales:
                    _salesEventAudio.Play();
                    // The int overload yields 1, 2 or 3, matching the three zones.
                    _activeZone = Random.Range(1, 4);
                    switch (_activeZone)
                    {
                        case 1:
                            _eventPopup.GetComponent<Image>().sprite = _imgSalesZone1.sprite;
                            _eventPopup.SetActive(true);
                            _eventSpawner1.SetActive(true);
                            _zone1.SetActive(true);
                            _confetti1.SetActive(true);
                            break;
                        case 2:
                            _eventPopup.GetComponent<Image>().sprite = _imgSalesZone2.sprite;
                            _eventPopup.SetActive(true);
                            _eventSpawner2.SetActive(true);
                            _zone2.SetActive(true);
                            _confetti2.SetActive(true);
                            break;
                        case 3:
                            _eventPopup.GetComponent<Image>().sprite = _imgSalesZone3.sprite;
                            _eventPopup.SetActive(true);
                            _eventSpawner3.SetActive(true);
                            _zone3.SetActive(true);
                            _confetti3.SetActive(true);
                            break;
                        default:
                            break;
                    }
                    break;
                case EventType.Drunk:
                    _boozeEventAudio.Play();
                    _eventPopup.GetComponent<Image>().sprite = _imgDrunk.sprite;
                    _eventPopup.SetActive(true);
                    for (int i = 0; i < _playerArr.Length; i++)
                    {
                        _playerArr[i].GetComponent<Player>()._isInverted = true;
                    }
                    _camera.GetComponent<Fisheye>().enabled = true;
                    _camera.GetComponent<Blur>().enabled = true;
                    break;
                case EventType.EnergyDrink:
                    _energyDrinkEventAudio.Play();
                    _eventPopup.GetComponent<Image>().sprite = _imgEnergyDrink.sprite;
                    _eventPopup.SetActive(true);
                    for (int i = 0; i < _playerArr.Length; i++)
                    {
                        _playerArr[i].GetComponent<Player>()._isHighSpeed = true;
                        _playerArr[i].transform.FindChild("Trail").GetComponent<TrailRenderer>().enabled = true;
                    }
                    _camera.GetComponent<MotionBlur>().enabled = true;
                    break;
                default:
                    break;
            }
            // Stores the started type so Event knows which effects to switch off;
            // _isEventTimerRunning starts the duration count.
            _activeEvent = _eventType;
            _isEventTimerRunning = true;
        }
    }

    /// <summary>
    /// Affects only new events; an active event still runs to its end, because Update calls Event
    /// while _isEventActive is set.
    /// </summary>
    public void ToggleEvents()
    {
        _events = !_events;
    }

    /// <summary>
    /// Missing P1Controls to P4Controls keys get defaults 0, 1, 2 and 2 and are saved. Value 0
    /// means keyboard, 1 a controller, and any other value disables the player. Controllers are
    /// numbered in player order, so settings 1, 0, 1, 2 give player 1 Controller1 and player 3
    /// Controller2, and disable player 4.
    /// </summary>
    public void UpdateControls()
    {
        // The next controller number to hand out, post-incremented on each use.
        int nControllers = 1;
        for (int i = 1; i <= 4; i++)
        {
            string name = "P" + i.ToString() + "Controls";
            if (!PlayerPrefs.HasKey(name))
            {
                switch (i)
                {
                    case 1:
                        PlayerPrefs.SetInt(name, 0);
                        break;
                    case 2:
                        PlayerPrefs.SetInt(name, 1);
                        break;
                    case 3:
                        PlayerPrefs.SetInt(name, 2);
                        break;
                    case 4:
                        PlayerPrefs.SetInt(name, 2);
                        break;
                }
            }

            switch (PlayerPrefs.GetInt(name))
            {
                case 0:
                    // Only players 3 and 4 are activated here; players 1 and 2 are left as they
                    // are.
                    if (i == 3 || i == 4)
                    {
                        _playerArr[i - 1].SetActive(true);
                        _scoreTextArr[i - 1].gameObject.SetActive(true);
                    }
                    _playerArr[i - 1].GetComponent<Player>().UsedControlScheme = Player.ControlScheme.Keyboard;
                    break;
                case 1:
                    if (i == 3 || i == 4)
                    {
                        _playerArr[i - 1].SetActive(true);
                        _scoreTextArr[i - 1].gameObject.SetActive(true);
                    }
                    _playerArr[i - 1].GetComponent<Player>().UsedControlScheme = GetControllerControlScheme(nControllers++);
                    break;
                default:
                    DisablePlayer(i);
                    break;
            }
        }
    }

    /// <summary>
    /// Maps 1 to 4 to Controller1 to Controller4; any other number gets Controller1.
    /// </summary>
    Player.ControlScheme GetControllerControlScheme(int controller)
    {
        switch (controller)
        {
            case 1:
                return Player.ControlScheme.Controller1;
            case 2:
                return Player.ControlScheme.Controller2;
            case 3:
                return Player.ControlScheme.Controller3;
            case 4:
                return Player.ControlScheme.Controller4;
            default:
                return Player.ControlScheme.Controller1;
        }
    }

    /// <summary>
    /// Returns from settings to the pause menu, with the in-game UI shown and the pause toggle
    /// enabled again.
    /// </summary>
    public void DeactivateSettingsMenu()
    {
        _settingsMenu.gameObject.SetActive(false);
        _inGameUI.SetActive(true);
        _pauseMenu.SetActive(true);
        _canPressEscape = true;
    }
    #endregion
}
