using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Character select screen. Each active player cycles hats and animals with their triggers and
/// bumpers, and choices are saved to PlayerPrefs on start. Images are laid out four per player, at
/// index player * 4 + choice.
/// </summary>
public class CharacterCustomization : MonoBehaviour 
{
	[SerializeField]
	private PlayerAppearance[] _players;
	[SerializeField]
	private int _numHats;
	[SerializeField]
	private int _numAnimals;
    private int _curController;
	private int[] _hats = new int[4];
	private int[] _animals = new int[4];
    /// <summary>
    /// Player 1 uses the keyboard and players 2 to 4 use controllers 1 to 3. Keyboard players get
    /// no axis input in Update, so they cannot cycle here.
    /// </summary>
    private Player.ControlScheme[] _controls = new Player.ControlScheme[4] { Player.ControlScheme.Keyboard, Player.ControlScheme.Controller1, Player.ControlScheme.Controller2, Player.ControlScheme.Controller3 };

    [SerializeField]
	private GameObject[] _animalImages;
	[SerializeField]
	private GameObject[] _hatImages;
	[SerializeField]
	private GameObject[] _playerUI;
	[SerializeField]
	private GameObject[] _closedSigns;
	private int _playersActive = 2;
	[SerializeField]
	private float _timeBetweenPresses = 0.3f;
	private float _timeActive;
	/// <summary>
	/// Two slots per player: even slots for hats on the bumpers, odd slots for animals on the
	/// triggers.
	/// </summary>
	private float[] _timers = new float[8];
	private bool[] _canPress = new bool[8];
    [SerializeField] private int _nextSceneId = 2;

	private void Awake()
	{
		//we can load the prefs saved previously on the customization screen if there are any
		if(PlayerPrefs.HasKey( "player1animal"))
		{
			_animals[0] = PlayerPrefs.GetInt("player1animal");
			_animals[1] = PlayerPrefs.GetInt("player2animal");
			_animals[2] = PlayerPrefs.GetInt("player3animal");
			_animals[3] = PlayerPrefs.GetInt("player4animal");

			for(int i = 0; i < 4; i++)
			{
				for(int j = 0; j <4; j++)
				{
					
					// Saved animal values are compared only against 0 to 3; a saved value of 4 or
					// more leaves every image hidden.
					if(j == _animals[i])//if the animal for each player is set load with that trhough code...
					{
						_animalImages[i * _animals.Length + j].SetActive(true );
					}
					else//otherwise hide the image of this animal for the player
                    {
                        _animalImages[i * _animals.Length + j].SetActive(false);

                    }
                        
				}
			}
		}
		else
		{//if there are no saved preferences from previous sessions then load with no animals...
			for(int i = 0; i < 4; i++)
            {//...the players corresponding value equals its player position in the ui, but for the different animals 
                    // Hides rather than shows the default animal, so players start with no animal
                    // image visible.
                    _animalImages[i * _animals.Length + i].SetActive(false );
			    _animals[i] = i;
            }
            
       }

        //we need the controls for the players after starting....
        if (PlayerPrefs.HasKey("P1Controls"))
        {
            // A controls value of 2 marks player 3 or 4 as disabled; _playerUI and _closedSigns
            // index 0 and 1 are players 3 and 4.
            if (PlayerPrefs.GetInt("P3Controls") == 2)
            {
                for (int i = 0; i < 4; i++)
                {
                    _animalImages[2 * _animals.Length + i].SetActive(false);//if the controls were saved as disabled hide this player's animals
                    
                }
                _playerUI[0].SetActive(false);
                _closedSigns[0].SetActive(true);
            }
            if (PlayerPrefs.GetInt("P4Controls") == 2)
            {
                for (int i = 0; i < 4; i++)
                {
                    _animalImages[3 * _animals.Length + i].SetActive(false);
                }
                _playerUI[1].SetActive(false);
                _closedSigns[1].SetActive(true);
            }
            
        }
        else
        {
            //if no saved controls set players and their enable status with keyboard inputs as default etc...
            PlayerPrefs.SetInt("P1Controls", 0);
            PlayerPrefs.SetInt("P2Controls", 1);
            PlayerPrefs.SetInt("P3Controls", 2);
            PlayerPrefs.SetInt("P4Controls", 2);

            _playerUI[0].SetActive(false);
            _closedSigns[0].SetActive(true);

            _playerUI[1].SetActive(false);
            _closedSigns[1].SetActive(true);
        }

        // This must come after the control prefs are written, because the count is read back from
        // them.
        ChangePlayerCount();
        
    }

    /// <summary>
    /// Maps a saved control type, 0 for keyboard or 1 for controller, to a scheme; controllers are
    /// picked by _curController. Other values fall back to the keyboard.
    /// </summary>
    private Player.ControlScheme GetControlScheme(int type)
    {
        if (type == 0)
        {
            return Player.ControlScheme.Keyboard;
        }
        if(type == 1)
        {
            switch(_curController)
            {
                case 0:
                    return Player.ControlScheme.Controller1;
                   
                case 1:
                    return Player.ControlScheme.Controller2;
                   
                case 2:
                    return Player.ControlScheme.Controller3;
                    
                case 3:
                default:
                    return Player.ControlScheme.Controller4;
                    
            }
        }
        return Player.ControlScheme.Keyboard;
        
    }

    void Update () 
	{
		_timeActive += Time.deltaTime;

		for (int i = 0; i < _playersActive; i++)
		{
			int canPressArrInd = i * 2;

            float bumperInput = 0;
            float triggerInput = 0;

            switch (_controls[i])
            {
                    //here the inputs are added for the controllers...
                case Player.ControlScheme.Controller1:
                    triggerInput = Input.GetAxisRaw("Controller1_Triggers");
                    bumperInput = Input.GetAxisRaw("Controller1_Bumpers");
                    break;
                case Player.ControlScheme.Controller2:
                    triggerInput = Input.GetAxisRaw("Controller2_Triggers");
                    bumperInput = Input.GetAxisRaw("Controller2_Bumpers");
                    break;
                case Player.ControlScheme.Controller3:
                    triggerInput = Input.GetAxisRaw("Controller3_Triggers");
                    bumperInput = Input.GetAxisRaw("Controller3_Bumpers");
                    break;
                case Player.ControlScheme.Controller4:
                    triggerInput = Input.GetAxisRaw("Controller4_Triggers");
                    bumperInput = Input.GetAxisRaw("Controller4_Bumpers");
                    break;
                    //otherwise key press == default
                case Player.ControlScheme.Keyboard:
                    break;
                default:
                    Debug.Log("Not sure how you managed this, but the _controls enum array isn't initialized to the possible values");
                    break;
            }

			//this allows for players to hold down buttons instead of single press, repeating after a fixed unscaled time (no dependancy on FPS)
			if(Mathf.Abs(bumperInput) < Mathf.Epsilon)
			{
				_canPress [canPressArrInd] = true;
			}
			if(Mathf.Abs(triggerInput) < Mathf.Epsilon)
			{
				_canPress[canPressArrInd + 1] = true;
			}
			if(_canPress[canPressArrInd])
			{
				// The ±0.1 dead zone stops small stick drift from changing a choice.
				if(bumperInput < -0.1f)
				{
					ChangeHatL(i);//each time these methods are called we pass in the player number to let us know which player is calling
					_canPress[canPressArrInd] = false;
					_timers[canPressArrInd] = 0;
				}
				else if(bumperInput > 0.1f)
				{
					ChangeHatR(i);
					_canPress[canPressArrInd] = false;
					_timers[canPressArrInd] = 0;
				}
			}
			else
			{
				_timers[canPressArrInd]+= Time.unscaledDeltaTime;
				if(_timers[canPressArrInd] >= _timeBetweenPresses)
				{
					_timers[canPressArrInd] = 0;
					_canPress[canPressArrInd] = true;
				}
			}

			if(_canPress[canPressArrInd + 1])
			{
				if(triggerInput < -0.1f)
				{
					ChangeAnimalL(i);
					_canPress[canPressArrInd + 1] = false;
					_timers[canPressArrInd + 1] = 0;
				}
				else if(triggerInput > 0.1f)
				{
					ChangeAnimalR(i);
					_canPress[canPressArrInd + 1] = false;
					_timers[canPressArrInd + 1] = 0;
				}
			}
			else
			{
				_timers[canPressArrInd + 1] += Time.unscaledDeltaTime;
				if(_timers[canPressArrInd + 1] >= _timeBetweenPresses)
				{
					_timers[canPressArrInd + 1] = 0;
					_canPress[canPressArrInd + 1] = true;
				}
			}



		}

		// This only requests the start; StartGame ignores it during the first 5 seconds.
		if (Input.GetAxisRaw("Menu_Select") > 0.1f)
        {
            
			StartGame();
		}
	}


	//we need a method for each player to change their hats and animals
	public void ChangeHatL(int player)
	{
		_hatImages[player * _hats.Length + _hats[player]].SetActive(false);
		// Adding _numHats before taking the modulo keeps the index from going negative, so hat 0
		// wraps to _numHats - 1. The image index assumes at most 4 hats per player.
		_hats[player] = ((_hats[player] - 1) + _numHats) % _numHats;
		_hatImages [player * _hats.Length + _hats[player]].SetActive(true);
	}

	public void ChangeHatR(int player)
	{
		_hatImages[player * _hats.Length + _hats[player]].SetActive(false);
		_hats[player] = (_hats[player] + 1) % _numHats;
		_hatImages [player * _hats.Length + _hats[player]].SetActive(true);
	}
	
	public void ChangeAnimalL(int player)
	{
		_animalImages[player * _animals.Length + _animals[player]].SetActive(false);
		// Wraps like the hats; with 4 animals, 0 goes back to 3.
		_animals[player] = ((_animals[player] - 1) + _numAnimals) % _numAnimals;
		_animalImages [player * _animals.Length + _animals[player]].SetActive(true);
	}
	
	public void ChangeAnimalR(int player)
	{
		_animalImages[player * _animals.Length + _animals[player]].SetActive(false);
		_animals[player] = (_animals[player] + 1) % _numAnimals;
		_animalImages [player * _animals.Length + _animals[player]].SetActive(true);
	}

	public void StartGame()
	{
//		only load next scene if a few seconds have passed since loading the scene
		if(_timeActive >= 5)
		{
			PlayerPrefs.SetInt ("player1hat", _hats [0]);
			PlayerPrefs.SetInt ("player2hat", _hats [1]);
			PlayerPrefs.SetInt ("player3hat", _hats [2]);
			PlayerPrefs.SetInt ("player4hat", _hats [3]);
			
			PlayerPrefs.SetInt ("player1animal", _animals [0]);
			PlayerPrefs.SetInt ("player2animal", _animals [1]);
			PlayerPrefs.SetInt ("player3animal", _animals [2]);
            PlayerPrefs.SetInt ("player4animal", _animals [3]);
            SceneManager.LoadScene(_nextSceneId);
        }
	}

    //enables player 3 or 4 and shows their UI
    public void EnablePlayer(int player)
    {
        if (player == 3)
        {
            PlayerPrefs.SetInt("P3Controls", 1);
            _playerUI[0].SetActive(true);
            _closedSigns[0].SetActive(false);
            _animalImages[2 * _animals.Length + _animals[2]].SetActive(true);
        }
        else if (player == 4 && PlayerPrefs.GetInt("P3Controls") != 2)          //if 3 isnt taken, thats where this must start, otherwise its 4 player mode
        {
            PlayerPrefs.SetInt("P4Controls", 1);
            _playerUI[1].SetActive(true);
            _closedSigns[1].SetActive(false);

            _animalImages[3 * _animals.Length + _animals[3]].SetActive(true);
        }
        else
        {
            Debug.Log("Attempted to enable impossible player number.");
        }
    }
    //disables player 3 (only when player 4 is disabled) or player 4 and shows the closed sign
    public void DisablePlayer(int player)
    {
        // Player 3 can leave only when player 4 is already out, which keeps the enabled players
        // contiguous.
        if (player == 3 && PlayerPrefs.GetInt("P4Controls") == 2)
        {
           PlayerPrefs.SetInt("P3Controls", 2);

            _playerUI[0].SetActive(false);
            _closedSigns[0].SetActive(true);
        }
        else if (player == 4)
        {
            PlayerPrefs.SetInt("P4Controls", 2);

            _playerUI[1].SetActive(false);
            _closedSigns[1].SetActive(true);
        }
        else
        {
            Debug.Log("Attempted to disable impossible player number.");
        }
    }

    //this method assigns the player count depending on the enabled status of players 3 and 4
    public void ChangePlayerCount()
    {
        if (PlayerPrefs.GetInt("P3Controls") == 2)
        {
            _playersActive = 2;
        }
               
        else if(PlayerPrefs.GetInt("P4Controls") == 2)
        {
            _playersActive = 3;
        }
        else
        {
            _playersActive = 4;
        }
    }
}
