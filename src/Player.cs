/*
 * Controls one shopper: each frame it reads one of five input schemes, moves a CharacterController
 * relative to the camera, and runs the timers for stun, invulnerability, dash, dash cooldown,
 * enlargement and throw spacing. Items enter the inventory through trigger contacts (pickups,
 * shelves, the player's own returning boomerang). They leave through checkouts, which award points
 * via GameManager and spawn items at the Checkout, through ThrowItem, which spawns thrown prefabs,
 * and through GetHit, which spills pickups around the player. _itemCount is kept alongside the
 * per-type _itemCountArr, _valuableItemCount alongside _valuableCountArr, and the cart models
 * follow _itemCount. OnTriggerEnter and OnTriggerExit set the checkout and shrine state that
 * Update then works through frame by frame.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Keyboard aims with the mouse through a raycast onto the floor; each controller value reads
    /// input axes whose names start with that value's name.
    /// </summary>
    public enum ControlScheme
    {
        Keyboard,
        Controller1,
        Controller2,
        Controller3,
        Controller4
    }

    /// <summary>
    /// Chooses which axis names Update and ThrowItem read; it can be changed at runtime through
    /// UsedControlScheme.
    /// </summary>
    [SerializeField]
    private ControlScheme _controlScheme;

    /// <summary>
    /// Passed to GameManager.AddPoints and stamped on thrown items as their owner, so a player's
    /// own throws don't hit them.
    /// </summary>
    [SerializeField]
    private int _playerNumber = 1;

	// Manager stuff
	[SerializeField]
	private GameManager _gameManager;
    [SerializeField]
    private AudioSource _audioSource;

    // Movement and controlling
    [SerializeField]
    private CharacterController _controller;
    private Transform _transform;

    [SerializeField]
    private float _movementSpeed = 5f;
    [SerializeField]
    private float _speedMultiplier = 1.5f;
    /// <summary>
    /// Stays at 1 except in the overpowered mode, where each GiantPill hit multiplies it by 0.75
    /// (two hits give 0.5625); enlargement expiry sets it back to 1.
    /// </summary>
    private float _itemSpeedMultiplier = 1f;
    /// <summary>
    /// Holds _movementSpeed normally and _dashSpeed while the dash block in Update is running.
    /// </summary>
    private float _speed;
    private Vector3 _moveVector;

    /// <summary>
    /// Captured once in Start; enlargement scales from it and expiry restores it, so repeated hits
    /// never compound the scale.
    /// </summary>
    private Vector3 _defaultScale;

	// Pickup and thrown items
	[SerializeField]
	private GameObject _thrownItemPrefab;
	[SerializeField]
	private GameObject _pickupPrefab;

    /// <summary>
    /// Per-type counts indexed by the int value of ItemTypesEnum. It stays empty until Start sizes
    /// it, so no counting path may run before Start.
    /// </summary>
    private int[] _itemCountArr = new int[0];
    /// <summary>
    /// Indexed by the int value of ValuableTypesEnum. Checkout and spills drain index 0
    /// (GoldenBurger) before index 1 (Diamond).
    /// </summary>
    private int[] _valuableCountArr = new int[0];

    /// <summary>
    /// One cart model per three items: the 3rd, 6th, 9th... item turns on the next model, and a
    /// removal hides one when _itemCount / 3 drops below _currentCartItems (6 items show 2;
    /// dropping to 5 gives 5 / 3 = 1, so model 1 is hidden).
    /// </summary>
    private int _cartItemMultiplier = 3;

    // Other
    [SerializeField]
    private Transform _cam;

    [SerializeField]
    private float _pickupHeight = 1.5f;

    [SerializeField]
    private float _invulDuration = 1.5f;
    [SerializeField]
    private float _stunDuration = 1f;

    [SerializeField]
    private float _enlargeDuration = 5f;

    /// <summary>
    /// Both countdowns are set by GetHit and only decremented while _isInvulnerable is true.
    /// </summary>
    private float _timeUntilUnstunned;
    private float _timeUntilVulnerable;

    /// <summary>
    /// While invulnerable, GetHit does nothing and the charge and throw input is ignored; while
    /// stunned, Update applies only gravity.
    /// </summary>
    private bool _isInvulnerable;
    private bool _isStunned;

    private bool _isEnlarged;
    /// <summary>
    /// Counts up from 0 on each GiantPill hit until it reaches _enlargeDuration.
    /// </summary>
    private float _enlargeTime;

	// Items What a rip off I hate this
	[SerializeField]
	private GameObject[] _cartItemsArr;

    // Item counting
    private int _itemCount;
    private int _valuableItemCount;
    /// <summary>
    /// Only AddItem and RemoveItem touch this list.
    /// </summary>
    private List<GameObject> _items;
    /// <summary>
    /// Number of active entries at the front of _cartItemsArr; pickups never raise it past 10.
    /// </summary>
    private int _currentCartItems = 0;

    // Checkout stuff
    [SerializeField]
    private float _timeBetweenCheckouts = 0.3f;

    /// <summary>
    /// Set when a Checkout trigger is entered; cleared on exit or once the player has nothing left
    /// to sell.
    /// </summary>
    private bool _isCheckingOut;
    private float _timeSinceCheckout;
    /// <summary>
    /// The Checkout being sold to; it is null whenever _isCheckingOut is false.
    /// </summary>
    private Checkout _checkoutScript;

    // Shrine stuff
    [SerializeField]
    private float _timeToTakeFromShrine = 3f;

    /// <summary>
    /// Seconds spent on an active shrine; reset on entry, when the shrine goes inactive, on
    /// completion and when hit.
    /// </summary>
    private float _timeOnShrine;
    private bool _isOnShrine;
    private bool _isShrineActive;
    /// <summary>
    /// Set on entry and read every frame while _isOnShrine, so it must refer to a live shrine until
    /// the player exits.
    /// </summary>
    private ValuableItemShrine _shrinePlayerIsOn;

    // Thrown item stuff
    [SerializeField]
    private float _thrownItemHeight = 1.5f;
    [SerializeField]
    private float _timeBetweenThrows = 0.25f;
	/// <summary>
	/// Counts up until it reaches _timeBetweenThrows and then stops; ThrowItem resets it to 0 after
	/// spawning.
	/// </summary>
	private float _timeSinceLastThrow;
	/// <summary>
	/// When true, items go along the player's facing; when false, the mouse or right stick sets the
	/// throw direction.
	/// </summary>
	[SerializeField]
	private bool _isUsingSimpleThrowing = true;

    /// <summary>
    /// The overpowered mode changes which item index is sold or thrown first and strengthens the
    /// Softball and GiantPill hits.
    /// </summary>
    [SerializeField]
    private bool _isOverpoweredItemsGame;

    // Debug variable
    public bool _isInverted;

    // Cool Item Stuff
    // Trail stuff
    public bool _isHighSpeed;

    // charge stuff
    [SerializeField]
    private float _dashTime = 0.25f;

    [SerializeField]
    private float _dashSpeed = 10f;

    /// <summary>
    /// Counts up from 0 while dashing and is reset when it reaches _dashTime.
    /// </summary>
    private float _dashTimer;

    private bool _isDashing;
    

    // charge Cool down
    [SerializeField]
    private float _coolDownTime = 10f;

    /// <summary>
    /// Starts on the same frame as the dash, so a new charge waits _coolDownTime seconds from the
    /// start of the last one, not from its end.
    /// </summary>
    private float _coolDownTimer;

    private bool _isCoolingDown;
    

    /// <summary>
    /// -1 when _isInverted is set; it mirrors horizontal movement and facing.
    /// </summary>
    private int _direction = 1;
	
	// indicator stuff
	[SerializeField]
	private GameObject _directionArrow;
	/// <summary>
	/// The angle last applied to the direction arrow. Each new aim rotates by the difference from
	/// this value, so the arrow's rotation does not pile up across frames.
	/// </summary>
	private float _currThrowAngle;

	// leader item stuff
	[SerializeField]
	private GameObject _crown;

	// Stun stars stuff
	[SerializeField]
	private GameObject _stunStars;
    // Radial stuff
    [SerializeField]
    private Image _radialProgressImage;
    [SerializeField]
    private Image _arrowImage;

    // Use this for initialization
    void Start()
    {
        // Cached because Update and ThrowItem read the transform many times a frame.
        _transform = transform;

        _items = new List<GameObject>();

        int numItemTypes = System.Enum.GetNames(typeof(ItemTypesEnum)).Length;
        // The array has three fewer slots than ItemTypesEnum has names. Items are indexed by their
        // cast enum value, so a type whose value is at or beyond this size cannot be counted.
        _itemCountArr = new int[numItemTypes - 3];

        int numValuableTypes = System.Enum.GetNames(typeof(ValuableTypesEnum)).Length;
        // One fewer slot than ValuableTypesEnum has names; values are indexed by their cast enum
        // value.
        _valuableCountArr = new int[numValuableTypes - 1];

        // Stuff for movement
        _speed = _movementSpeed;

        // Read after any scale the prefab or scene gives the player, so enlargement is relative to
        // that scale.
        _defaultScale = _transform.localScale;
    }

    // Update is called once per frame
    void Update()
    {
        // Skips all movement, timers and input on frames with zero delta time, such as when the
        // time scale is 0; the billboard lines at the end of Update still run.
        if (Time.deltaTime > 0f)
        {
            if (_isStunned)
            {
                // Stunned players still fall, but they do no checkout, shrine or input work; the
                // timers after this branch keep running.
                _controller.Move(Physics.gravity * Time.deltaTime);
            }
            else
            {

                // Go to Checkouts and Shrines

                if (_isCheckingOut)
                {
                    // Checkout sells at most one item per frame, once the interval has built up.
                    _timeSinceCheckout += Time.deltaTime;

                    if (_timeSinceCheckout >= _timeBetweenCheckouts)
                    {
                        // Subtracting the interval keeps any leftover time, so selling keeps a
                        // steady 0.3 s rhythm instead of drifting with the frame rate.
                        _timeSinceCheckout -= _timeBetweenCheckouts;

                        // Valuables are sold first at 25 points each; regular items follow at 5
                        // points each.
                        if (_valuableItemCount > 0)
                        {
                            _valuableItemCount--;

                            if (_valuableCountArr[0] > 0)
                            {
                                _valuableCountArr[0]--;
                                _checkoutScript.SpawnItem(ValuableTypesEnum.GoldenBurger);
                            }
                            else if (_valuableCountArr[1] > 0)
                            {
                                _valuableCountArr[1]--;
                                _checkoutScript.SpawnItem(ValuableTypesEnum.Diamond);
                            }
                            _gameManager.AddPoints(_playerNumber, 25);

                            _audioSource.Play();


                        }
                        else if (_itemCount > 0)
                        {
                            // In the overpowered mode, index-0 items sell first while any remain;
                            // otherwise FindRandomItemType picks a type weighted by its count.
                            int itemType = _isOverpoweredItemsGame && _itemCountArr[0] > 0 ? 0 : FindRandomItemType();

                            _itemCount -= 1;
                            _itemCountArr[itemType]--;

                            // Hides the highest cart model when the remaining count no longer
                            // supports it, e.g. 9 to 8 items: 8 / 3 = 2 < 3, so model 2 is hidden.
                            if (_itemCount / _cartItemMultiplier < _currentCartItems)
                            {
                                _currentCartItems--;
                                _cartItemsArr[_currentCartItems].SetActive(false);
                            }


                            _gameManager.AddPoints(_playerNumber, 5);

                            _audioSource.Play();

                            _checkoutScript.SpawnItem((ItemTypesEnum)itemType);

                        }
                        else
                        {
                            // With nothing left, selling stops; the player must leave and re-enter
                            // the trigger to start again.
                            _isCheckingOut = false;
                            _checkoutScript = null;
                        }
                    }
                }
                else if (_isOnShrine)
                {

                    // Progress only builds while the shrine stays active; an inactive shrine
                    // resets the timer, so holding must be unbroken.
                    _isShrineActive = _shrinePlayerIsOn.IsActive;
                    if (_isShrineActive)
                    {
                        // Each step compares progress before and after this frame's delta. The
                        // fill moves in eighths, one step per frame at most, and a fast frame that
                        // skips past several marks only shows the first of them. Completion is
                        // checked on its own, so such a frame still awards the valuable.
                        float previousProgress = _timeOnShrine / _timeToTakeFromShrine;
                        // For example, with _timeToTakeFromShrine at 3, a 0.4 s first frame goes
                        // from 0 to 0.133 and sets the fill to 0.125.
                        float timeToCheck = (_timeOnShrine + Time.deltaTime) / _timeToTakeFromShrine;

                        _timeOnShrine += Time.deltaTime;

                        if (previousProgress < 0.125f && timeToCheck >= 0.125f)
                        {
                            _radialProgressImage.fillAmount = .125f;
                        }
                        else if (previousProgress < .25f && timeToCheck >= 0.25f)
                        {
                            _radialProgressImage.fillAmount = .25f;
                        }
                        else if (previousProgress < .375f && timeToCheck >= 0.375f)
                        {
                            _radialProgressImage.fillAmount = .375f;
                        }
                        else if (previousProgress < .5f && timeToCheck >= 0.5f)
                        {
                            _radialProgressImage.fillAmount = .5f;
                        }
                        else if (previousProgress < .625f && timeToCheck >= 0.625f)
                        {
                            _radialProgressImage.fillAmount = .625f;
                        }
                        else if (previousProgress < .75f && timeToCheck >= 0.75f)
                        {
                            _radialProgressImage.fillAmount = .75f;
                        }
                        else if (previousProgress < .875f && timeToCheck >= 0.875f)
                        {
                            _radialProgressImage.fillAmount = .875f;
                        }
                        if (previousProgress < 1 && timeToCheck >= 1)
                        {
                            // The reward type comes from the shrine; the shrine is then switched
                            // off, so the next frame's IsActive read takes the reset branch.
                            ValuableTypesEnum typeToAdd = _shrinePlayerIsOn.ValuableType;
                            _valuableCountArr[(int)typeToAdd]++;
                            _radialProgressImage.fillAmount = 1;
                            _valuableItemCount++;

                            _shrinePlayerIsOn.IsActive = false;
                            _timeOnShrine = 0;
                        }

                    }
                    else
                    {
                        _timeOnShrine = 0;
                    }
                }

                // Handle player input
                Vector3 directionVector = Vector3.zero;


                // In every scheme, a charge starts only if the player is not invulnerable and not
                // cooling down, and it starts the dash and the cooldown together. The throw branch
                // is checked only when no charge started that frame.
                switch (_controlScheme)
                {
                    case ControlScheme.Keyboard:
                        {
                            // Main movement stuff

                            // Charging
                            if (!_isInvulnerable)
                            {
                                if (Input.GetButton("Keyboard_Charge") && !_isCoolingDown)
                                {
                                    _isDashing = true;
                                    _isCoolingDown = true;
                                    _arrowImage.color = Color.white;
                                }
                                // Item throwing stuff
                                else if (Input.GetButtonDown("Keyboard_Throw") && _itemCount > 0)
                                {
                                    // Keyboard throws need a fresh press. Controller triggers held
                                    // past 0.5 try to throw every frame, but ThrowItem's spacing
                                    // check limits them to one throw per _timeBetweenThrows.
                                    ThrowItem();
                                }
                            }

                            // Movement is relative to the camera. The keyboard vertical axis is
                            // added, while the controller sticks below subtract theirs, which
                            // gives the opposite sign on the stick's vertical axis.
                            directionVector += _cam.forward * Input.GetAxis("Keyboard_Vertical");
                            directionVector += _cam.right * Input.GetAxis("Keyboard_Horizontal");
                        }
                        break;

                    case ControlScheme.Controller1:
                        {
                            // Main movement stuff
                            // Charging
                            if (!_isInvulnerable)
                            {
                                if ((Input.GetButton("Controller1_Charge") || Input.GetAxis("Controller1_ChargeTrigger") > 0.5) && !_isCoolingDown)
                                {
                                    _isDashing = true;
                                    _isCoolingDown = true;
                                    _arrowImage.color = Color.white;
                                }
                                // Item throwing stuff
                                else if (Input.GetButtonDown("Controller1_Throw") || Input.GetAxis("Controller1_ThrowTrigger") > 0.5)
                                {
                                    if (_itemCount > 0)
                                    {
                                        ThrowItem();
                                    }
                                }
                            }

                            directionVector -= _cam.forward * Input.GetAxisRaw("Controller1_LeftStickVertical");
                            directionVector += _cam.right * Input.GetAxisRaw("Controller1_LeftStickHorizontal");
                        }
                        break;

                    case ControlScheme.Controller2:
                        {
                            // Main movement stuff
                            // Charging
                            if (!_isInvulnerable)
                            {
                                if ((Input.GetButton("Controller2_Charge") || Input.GetAxis("Controller2_ChargeTrigger") > 0.5) && !_isCoolingDown)
                                {
                                    _isDashing = true;
                                    _isCoolingDown = true;
                                    _arrowImage.color = Color.white;
                                }
                                // Item throwing stuff
                                else if (Input.GetButtonDown("Controller2_Throw") || Input.GetAxis("Controller2_ThrowTrigger") > 0.5)
                                {
                                    if (_itemCount > 0)
                                    {
                                        ThrowItem();
                                    }
                                }
                            }

                            directionVector -= _cam.forward * Input.GetAxisRaw("Controller2_LeftStickVertical");
                            directionVector += _cam.right * Input.GetAxisRaw("Controller2_LeftStickHorizontal");
                        }
                        break;

                    case ControlScheme.Controller3:
                        {
                            // Main movement stuff

                            // Charging
                            if (!_isInvulnerable)
                            {
                                if ((Input.GetButton("Controller3_Charge") || Input.GetAxis("Controller3_ChargeTrigger") > 0.5) && !_isCoolingDown)
                                {
                                    _isDashing = true;
                                    _isCoolingDown = true;
                                    _arrowImage.color = Color.white;
                                }
                                // Item throwing stuff
                                else if (Input.GetButtonDown("Controller3_Throw") || Input.GetAxis("Controller3_ThrowTrigger") > 0.5)
                                {
                                    if (_itemCount > 0)
                                    {
                                        ThrowItem();
                                    }
                                }
                            }

                            directionVector -= _cam.forward * Input.GetAxisRaw("Controller3_LeftStickVertical");
                            directionVector += _cam.right * Input.GetAxisRaw("Controller3_LeftStickHorizontal");
                        }
                        break;

                    case ControlScheme.Controller4:
                        {
                            // Main movement stuff

                            // Charging
                            if (!_isInvulnerable)
                            {
                                if ((Input.GetButton("Controller4_Charge") || Input.GetAxis("Controller4_ChargeTrigger") > 0.5) && !_isCoolingDown)
                                {
                                    _isDashing = true;
                                    _isCoolingDown = true;
                                    _arrowImage.color = Color.white;
                                }
                                // Item throwing stuff
                                else if (Input.GetButtonDown("Controller4_Throw") || Input.GetAxis("Controller4_ThrowTrigger") > 0.5)
                                {
                                    if (_itemCount > 0)
                                    {
                                        ThrowItem();
                                    }
                                }
                            }

                            directionVector -= _cam.forward * Input.GetAxisRaw("Controller4_LeftStickVertical");
                            directionVector += _cam.right * Input.GetAxisRaw("Controller4_LeftStickHorizontal");
                        }
                        break;

                    default:
                        Debug.Log("Not sure how you managed this, but the _controlScheme enum isn't initialized to the possible values with player: " + _playerNumber);
                        break;
                }



                // The move vector is rebuilt only on the ground. In the air it keeps its last
                // horizontal value and gravity keeps adding to it each frame.
                if (_controller.isGrounded)
                {
                    _moveVector = Vector3.zero;

                    // Normalizes only at length 1 or more, so a diagonal keyboard input of (1,1),
                    // length about 1.41, becomes 1, while a half-tilted stick still moves at half
                    // speed. Epsilon lets a length of exactly 1 pass despite rounding.
                    if (directionVector.sqrMagnitude + Mathf.Epsilon >= 1f)
                    {
                        directionVector.Normalize();
                    }


                    if (_isDashing == true)
                    {
                        // The dash follows the current facing and ignores input. _speed becomes
                        // _dashSpeed only in the dash block later in Update, so the first dash
                        // frame moves at normal speed.
                        _moveVector = gameObject.transform.forward * _speed * _itemSpeedMultiplier;
                        // The high-speed branch leaves the trail as it was; only the dash and
                        // normal branches switch it.
                        transform.FindChild("Trail").GetComponent<TrailRenderer>().enabled = true;
                    }
                    else if (_isHighSpeed)
                    {
                        _moveVector = directionVector * _speed * _speedMultiplier * _itemSpeedMultiplier;
                    }

                    else
                    {
                        _moveVector = directionVector * _speed * _itemSpeedMultiplier;
                        transform.FindChild("Trail").GetComponent<TrailRenderer>().enabled = false;
                    }

                }

                // Gravity is added once per frame to a vector that is later multiplied by delta
                // time, so in the air the fall speed grows frame by frame.
                _moveVector += Physics.gravity * Time.deltaTime;


                // Player direction
                if (_isInverted)
                {
                    _direction = -1;
                }
                else
                {
                    _direction = 1;
                }

                // Inversion flips only x and z, so gravity still pulls down.
                Vector3 controlDirection = new Vector3(_direction * _moveVector.x, _moveVector.y, _direction * _moveVector.z);

                // Move player
                _controller.Move(controlDirection * Time.deltaTime);

                _transform.LookAt(_transform.position + _direction * directionVector);
            }

            // Stun is only cleared inside this block, so a stun has to end no later than its
            // invulnerability. With the default 1 s stun and 1.5 s invulnerability, every hit type
            // in GetHit keeps that order.
            if (_isInvulnerable)
            {
                _timeUntilUnstunned -= Time.deltaTime;
                _timeUntilVulnerable -= Time.deltaTime;

                if (_isStunned && _timeUntilUnstunned <= 0f)
                {
                    _isStunned = false;
                    _stunStars.SetActive(false);
                }

                if (_timeUntilVulnerable <= 0f)
                {
                    _isInvulnerable = false;
                }
            }

            // Stops counting once the spacing is reached, so the value never grows past about one
            // frame beyond it.
            if (_timeBetweenThrows > _timeSinceLastThrow)
            {
                _timeSinceLastThrow += Time.deltaTime;
            }

            if (_isEnlarged)
            {
                _enlargeTime += Time.deltaTime;
                if (_enlargeTime >= _enlargeDuration)
                {
                    _isEnlarged = false;
                    _enlargeTime = 0f;

                    // The hit is the only place that changes the multiplier, so every 0.75 it
                    // applied is undone by going back to 1.
                    _itemSpeedMultiplier = 1f;

                    _transform.localScale = _defaultScale;
                }
            }

            //charging

            if (_isDashing)
            {
                _dashTimer += Time.deltaTime;
                // Reapplied every dashing frame; it returns to _movementSpeed on the frame the
                // dash ends.
                _speed = _dashSpeed;

                if (_dashTimer >= _dashTime)
                {
                    _isDashing = false;
                    _dashTimer = 0;
                    _speed = _movementSpeed;
                }

            }


            if (_isCoolingDown)
            {
                _coolDownTimer += Time.deltaTime;
                if (_coolDownTimer >= _coolDownTime)
                {
                    _isCoolingDown = false;
                    _coolDownTimer = 0;
                }
            }
            // The charge icon fills with the cooldown, e.g. 4 s into a 10 s cooldown gives 0.4. A
            // value of 0 only occurs when no cooldown is running, so it is shown full and red as
            // the ready state until the next charge turns it white.
            float maxVal = Mathf.Clamp((_coolDownTimer / _coolDownTime), 0f, 1f);
            _arrowImage.fillAmount = maxVal;
            if (maxVal == 0) {
                _arrowImage.fillAmount = 1;
                _arrowImage.color = Color.red;
            }



            // direction arrow handling
            // Handle player input
            Vector3 inputVector = new Vector3();


            // The direction arrow is re-aimed every frame: by the mouse's floor hit on keyboard,
            // or by the right stick on controllers.
            if (_controlScheme == ControlScheme.Keyboard)
            {
                Ray mousePosRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // If the mouse ray misses the Floor layer, the arrow keeps its last angle.
                if (Physics.Raycast(mousePosRay, out hit, Mathf.Infinity, LayerMask.GetMask("Floor")))
                {
                    inputVector = hit.point - _transform.position;

                    // X is negated to fit the Atan2 angle to Unity's clockwise yaw; both paths
                    // then subtract 90 degrees to line up with the arrow's rest pose.
                    Vector3 distanceVec = new Vector3(-inputVector.x, 0f, inputVector.z).normalized;

                    // The angle is turned into degrees relative to the player's yaw, so it stays
                    // correct as the player turns.
                    float tempAngle = Mathf.Atan2(distanceVec.z, distanceVec.x);
                    tempAngle *= Mathf.Rad2Deg;
                    tempAngle -= _transform.localEulerAngles.y;
                    tempAngle -= 90;

                    // Rotates by the change from the last applied angle, so repeated frames with
                    // the same aim leave the arrow still.
                    _directionArrow.transform.RotateAround(_transform.position, Vector3.up, tempAngle - _currThrowAngle);
                    _currThrowAngle = tempAngle;

                }
            }
            else
            {
                float horizontalThrowDirVal = 0f;
                float verticalThrowDirVal = 0f;

                switch (_controlScheme)
                {
                    case ControlScheme.Controller1:
                        {
                            horizontalThrowDirVal = Input.GetAxis("Controller1_RightStickHorizontal");
                            verticalThrowDirVal = Input.GetAxis("Controller1_RightStickVertical");
                        }
                        break;

                    case ControlScheme.Controller2:
                        {
                            horizontalThrowDirVal = Input.GetAxis("Controller2_RightStickHorizontal");
                            verticalThrowDirVal = Input.GetAxis("Controller2_RightStickVertical");
                        }
                        break;

                    case ControlScheme.Controller3:
                        {
                            horizontalThrowDirVal = Input.GetAxis("Controller3_RightStickHorizontal");
                            verticalThrowDirVal = Input.GetAxis("Controller3_RightStickVertical");
                        }
                        break;

                    case ControlScheme.Controller4:
                        {
                            horizontalThrowDirVal = Input.GetAxis("Controller4_RightStickHorizontal");
                            verticalThrowDirVal = Input.GetAxis("Controller4_RightStickVertical");
                        }
                        break;


                    default:
                        Debug.Log("Not sure how you managed this, but the _controlScheme enum isn't initialized to the possible values with player: " + _playerNumber);
                        break;
                }

                // A centred right stick rotates the arrow back by its whole stored angle, which
                // puts it back at rest.
                if (horizontalThrowDirVal == 0 && verticalThrowDirVal == 0)
                {
                    // Dude. You just rotate it back to forward. What don't you understand
                    _directionArrow.transform.RotateAround(_transform.position, Vector3.up, -_currThrowAngle);
                    _currThrowAngle = 0;
                }
                else
                {


                    Vector3 directionHorizontal = horizontalThrowDirVal * _cam.right;
                    Vector3 directionVertical = verticalThrowDirVal * _cam.forward;

                    inputVector = directionHorizontal + directionVertical;

                    // Unlike the mouse path, z is negated here too, which matches the controllers'
                    // opposite vertical-axis sign.
                    Vector3 distanceVec = new Vector3(-inputVector.x, 0f, -inputVector.z).normalized;
                    float tempAngle = Mathf.Atan2(distanceVec.z, distanceVec.x);
                    tempAngle *= Mathf.Rad2Deg;
                    tempAngle -= _transform.localEulerAngles.y;
                    tempAngle -= 90;

                    _directionArrow.transform.RotateAround(_transform.position, Vector3.up, tempAngle - _currThrowAngle);
                    _currThrowAngle = tempAngle;
                }
            }
        }


	// all UI elements will face the camera
	_crown.transform.rotation = Quaternion.LookRotation(Camera.main.transform.forward);
    // These billboard lines sit outside the delta-time check, so they run even while the game is
    // paused.
    _radialProgressImage.transform.rotation = Quaternion.LookRotation(Camera.main.transform.forward);
		_stunStars.transform.rotation = Quaternion.LookRotation(Camera.main.transform.forward);
		// Time.time makes the stars spin one full turn per second, on top of facing the camera.
		_stunStars.transform.Rotate(Vector3.up, 360 * Time.time);

    }

    /// <summary>
    /// Callers only reach here with _itemCount above zero. Nothing happens until the throw spacing
    /// has elapsed or when an obstacle lies within 2 units along the throw; otherwise one item is
    /// taken out of the inventory and spawned as a thrown item.
    /// </summary>
    private void ThrowItem()
    {
        if (_timeSinceLastThrow >= _timeBetweenThrows)
        {

			Vector3 throwDir = Vector3.zero;

			// THROW THE FUCKING ITEM YOU OWE ME
			if (_isUsingSimpleThrowing)
			{
				throwDir = _transform.forward;
			}
			else
			{
				if (_controlScheme == ControlScheme.Keyboard)
				{

					Ray mousePosRay = Camera.main.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
					if (Physics.Raycast(mousePosRay, out hit, Mathf.Infinity, LayerMask.GetMask("Floor")))
					{
						// If the mouse ray misses the floor, throwDir stays zero.
						throwDir = hit.point - _transform.position;
					}
				}
				else
				{
					float horizontalThrowDirVal = 0f;
					float verticalThrowDirVal = 0f;

					switch (_controlScheme)
					{
						case ControlScheme.Controller1:
							{
								horizontalThrowDirVal = Input.GetAxis("Controller1_RightStickHorizontal");
								verticalThrowDirVal = Input.GetAxis("Controller1_RightStickVertical");
							}
							break;

						case ControlScheme.Controller2:
							{
								horizontalThrowDirVal = Input.GetAxis("Controller2_RightStickHorizontal");
								verticalThrowDirVal = Input.GetAxis("Controller2_RightStickVertical");
							}
							break;

						case ControlScheme.Controller3:
							{
								horizontalThrowDirVal = Input.GetAxis("Controller3_RightStickHorizontal");
								verticalThrowDirVal = Input.GetAxis("Controller3_RightStickVertical");
							}
							break;

						case ControlScheme.Controller4:
							{
								horizontalThrowDirVal = Input.GetAxis("Controller4_RightStickHorizontal");
								verticalThrowDirVal = Input.GetAxis("Controller4_RightStickVertical");
							}
							break;


						default:
							Debug.Log("Not sure how you managed this, but the _controlScheme enum isn't initialized to the possible values with player: " + _playerNumber);
							break;
					}

					if (Mathf.Abs(horizontalThrowDirVal) < float.Epsilon &&
						Mathf.Abs(verticalThrowDirVal) < float.Epsilon)
					{
						// Dude. You literally aren't holding down those sticks. Why? Why would you even
						throwDir = _transform.forward;
					}
					else
					{

						// You're not using the keyboard which means you're using controller and FOR THAT WE MUST USE AXIS

						Vector3 directionHorizontal = horizontalThrowDirVal * _cam.right;
						// The vertical stick is negated to match the movement and arrow code.
						Vector3 directionVertical = -verticalThrowDirVal * _cam.forward;

						throwDir = directionHorizontal + directionVertical;
					}
				}
			}


			// The direction is flattened before normalizing, so camera tilt does not shorten the
			// horizontal throw.
			throwDir = new Vector3(throwDir.x, 0, throwDir.z);
			throwDir.Normalize();

            // Items spawn at a fixed world height, not relative to the player's y.
            Vector3 throwPos = new Vector3(_transform.position.x, _thrownItemHeight, _transform.position.z);
			// The spawn point sits 0.8 units behind the player, so the 2-unit obstacle check
			// starts from there.
			throwPos -= _transform.forward * 0.8f;  // Shift where the ball is thrown away to accommodate
			// for jank obstacle detection

			// Check if we're right against an obstacle, if so don't throw an item
			if (!Physics.Raycast(throwPos, throwDir, 2f, LayerMask.GetMask("Obstacle")))
			{
				// So we've reached the point where we know we can throw the item
				// as while loop, it's random chance to find a random item in their list that
				// is above 0. Probably a better way to do this but I'm a bit low on time rn



				bool foundItemType = false;
				int foundItemIndex = 0;
				// In the overpowered mode, items outside index 0 are thrown first, picked by
				// weight. For example, with counts [2,1,0,3] and 6 items, the pick is 1..4;
				// running totals from index 1 are 1, 1, 4, so 1 gives index 1 and 2 to 4 give
				// index 3. With only index-0 items left, FindRandomItemType can only return 0.
				if (_isOverpoweredItemsGame && _itemCount > _itemCountArr[0])
				{
					foundItemType = true;
					// The pick lies between 1 and the count of the non-zero-index items, both included.
					int chooseRandom = UnityEngine.Random.Range(1, _itemCount - _itemCountArr[0] + 1);

					bool done = false;
					int currentCheck = 1;
					int currentCount = 0;
					while (!done)
					{
						currentCount += _itemCountArr[currentCheck];
						if (currentCount >= chooseRandom)
						{
							done = true;
						}
						else
						{
							currentCheck++;
						}
					}

					foundItemIndex = currentCheck;
				}

				if (!foundItemType)
				{
					foundItemIndex = FindRandomItemType();
				}




				_itemCount -= 1;
				_itemCountArr[foundItemIndex]--;

				// Same cart-model rule as checkout.
				if (_itemCount / _cartItemMultiplier < _currentCartItems)
				{
					_currentCartItems--;
					_cartItemsArr[_currentCartItems].SetActive(false);
				}

				// Index 7 spawns five SmallPill thrown items in a spread instead of one item of
				// that type, while using up only one item from the inventory.
				if (foundItemIndex == 7)
				{
					for (int i = 0; i < 5; i++)
					{

						// The random offset is at most 3.5 times the x scale, added to a point 15
						// units along the throw. At normal scale, each pill lands within about
						// 13.5 degrees of the aim; enlarged players spread wider.
						float range = 3.5f * transform.localScale.x;

						Vector3 randomOffset = UnityEngine.Random.insideUnitSphere * range;
                        Vector3 finalPosForAngle = throwDir * 15 + randomOffset;
                        finalPosForAngle.y = 0;
                        finalPosForAngle.Normalize();

                        // Each item spawns one unit out from the throw point along its own
                        // direction.
                        Vector3 finalThrowDir = new Vector3(throwPos.x + finalPosForAngle.x, _thrownItemHeight, throwPos.z + finalPosForAngle.z);

                        GameObject thrownItem = Instantiate(_thrownItemPrefab, finalThrowDir, _transform.rotation);

						ThrownItem thrownItemScript = thrownItem.GetComponent<ThrownItem>();
						thrownItemScript.Direction = finalPosForAngle;
						thrownItemScript.OwnerPlayerNumber = _playerNumber;
						thrownItemScript.ThrownItemType = ItemTypesEnum.SmallPill;
						thrownItemScript.OverpoweredGame = _isOverpoweredItemsGame;

						_timeSinceLastThrow = 0f;
					}
				}
				else
				{
                    // The single item spawns one unit out along throwDir, keeps the player's
                    // rotation, and carries its type from the chosen index.
                    Vector3 finalThrowDir = new Vector3(throwPos.x + throwDir.x, _thrownItemHeight, throwPos.z + throwDir.z);

					GameObject thrownItem = Instantiate(_thrownItemPrefab, finalThrowDir, _transform.rotation);

					ThrownItem thrownItemScript = thrownItem.GetComponent<ThrownItem>();
					thrownItemScript.Direction = throwDir;
					thrownItemScript.OwnerPlayerNumber = _playerNumber;
					thrownItemScript.ThrownItemType = (ItemTypesEnum)foundItemIndex;
					thrownItemScript.OverpoweredGame = _isOverpoweredItemsGame;

					_timeSinceLastThrow = 0f;
				}

			}
        }
    }

    /// <summary>
    /// Weighted random pick. It draws r from 1 to _itemCount and walks the running totals of
    /// _itemCountArr until they reach r, so each type is chosen with probability count /
    /// _itemCount. For example, with counts [2,0,3], r of 1 or 2 gives 0, and r of 3 to 5 skips
    /// index 1 (total still 2) and gives 2. _itemCount must be at least 1 and must not exceed the
    /// array's sum, or the walk runs off the end.
    /// </summary>
    private int FindRandomItemType()
    {
        bool isDone = false;
        int currentCheck = 0;
        int currentCount = 0;
        // The pick lies in 1 .. _itemCount, both included.
        int randomVal = UnityEngine.Random.Range(1, _itemCount + 1);

        while (!isDone)
        {
            currentCount += _itemCountArr[currentCheck];
            if (currentCount >= randomVal)
            {
                isDone = true;
            }
            else
            {
                currentCheck++;
            }
        }

        return currentCheck;

    }

    /// <summary>
    /// Ignored while invulnerable. Otherwise it sets stun and invulnerability by hit type, clears
    /// shrine progress and spills part of the inventory as pickups. The default argument is used
    /// for contact with a dashing player.
    /// </summary>
    public void GetHit(ItemTypesEnum hitType = ItemTypesEnum.Default)
    {
        if (!_isInvulnerable)
        {

            if (_isOnShrine)
            {
                _timeOnShrine = 0f;
                _radialProgressImage.fillAmount = 0f;
            }

            float stunMultiplier = 1f;
            float invulMultiplier = 1f;
            // Base spill fraction of 0.7. For example, 5 items and 1 valuable drop ceil(6 × 0.7) =
            // ceil(4.2) = 5 pickups; a SmallPill halves the fraction to 0.35, giving ceil(2.1) =
            // 3.
            float percentLostToPlayers = 0.35f * 2;

            switch (hitType)
            {
                case ItemTypesEnum.Default:
                    {

                    }
                    break;

                case ItemTypesEnum.Softball:
                    {
                        if (_isOverpoweredItemsGame)
                        {
                            stunMultiplier = 2f;
                            invulMultiplier = 2f;
                        }
                        else
                        {
                            stunMultiplier = 0.8f;
                        }
                    }
                    break;

                case ItemTypesEnum.Rocket:
                    {

                    }
                    break;

                case ItemTypesEnum.GiantPill:
                    {
                        // GiantPill keeps the default stun and invulnerability lengths; its extra
                        // effect is the enlargement that Update undoes after _enlargeDuration.
                        _isEnlarged = true;
                        // The enlargement timer restarts on every GiantPill hit. In the overpowered
                        // mode each hit slows by another 0.75 until expiry restores full speed.
                        _enlargeTime = 0f;
                        
                        if (_isOverpoweredItemsGame)
                        {
                            _transform.localScale = _defaultScale * 1.5f;
                            _itemSpeedMultiplier *= 0.75f;
                        }
                        else
                        {
                            _transform.localScale = _defaultScale * 1.25f;
                        }
                       
                    }
                    break;

                case ItemTypesEnum.SmallPill:
                    {
                        stunMultiplier = 0.5f;
                        invulMultiplier = 0.5f;

                        percentLostToPlayers *= stunMultiplier;
                    }
                    break;

                case ItemTypesEnum.Valuable:
                    {
                        // Something has gone errrrrrr wrong
                        Debug.LogError("Player " + _playerNumber + " was somehow hit by a thrown Valuable Item. Look into this.");
                    }
                    break;

                default:
                    break;
            }


            // With defaults, an overpowered Softball stuns for 2 s and protects for 3 s, and a
            // SmallPill stuns for 0.5 s and protects for 0.75 s.
            _timeUntilUnstunned = stunMultiplier * _stunDuration;
            _timeUntilVulnerable = invulMultiplier * _invulDuration;

            _isInvulnerable = true;
            _isStunned = true;

            _stunStars.SetActive(true);

			// Drop random items and valuables
			int numItemsToSpill = Mathf.CeilToInt((_itemCount + _valuableItemCount) * percentLostToPlayers);
            // Each drop draws again over what is left, so items and valuables are chosen in
            // proportion to their current counts.
            for (int i = 0; i < numItemsToSpill; i++)
            {
                // Get a random number numbeer from 1 to _itemCount + _valueItemCount
                int randomNum = UnityEngine.Random.Range(1, _itemCount + _valuableItemCount + 1);

                ItemTypesEnum itemTypeToDrop;
                ValuableTypesEnum valuableItemTypeToDrop = ValuableTypesEnum.None;
                // A draw of _itemCount or less picks a regular item; higher draws pick a valuable.
                if (randomNum <= _itemCount)
                {
                    // If this number is less than _itemCount then we know it's a regular item, so we want to
                    // use the same functionality as we did when checking out

					int itemType = FindRandomItemType();

					_itemCount--;
					_itemCountArr[itemType]--;

					if (_itemCount / _cartItemMultiplier < _currentCartItems)
					{
						_currentCartItems--;
						_cartItemsArr[_currentCartItems].SetActive(false);
					}

					itemTypeToDrop = (ItemTypesEnum)itemType;
				}
				else
				{
					// So it's a high value item. Figure out which one and then drop it
					if (_valuableCountArr[0] > 0)
					{
						_valuableCountArr[0]--;
						valuableItemTypeToDrop = ValuableTypesEnum.GoldenBurger;
					}
					else if (_valuableCountArr[1] > 0)
					{
						_valuableCountArr[1]--;
						valuableItemTypeToDrop = ValuableTypesEnum.Diamond;
					}
					
					_valuableItemCount--;
					itemTypeToDrop = ItemTypesEnum.Valuable;

				}

				Vector3 itemFinalPos = Vector3.zero;
				bool foundValidPlacement = false;
				int numIterations = 0;

				// Tries up to 100 random spots 2 to 4 units away on the ground plane, rejecting
				// any within 1 unit of an Obstacle. After 100 rejections it keeps the last spot
				// anyway.
				while(!foundValidPlacement)
				{
					Vector3 itemSpawnPos = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f)).normalized;
					itemSpawnPos *= UnityEngine.Random.Range(2f, 4f);
					itemFinalPos = new Vector3(itemSpawnPos.x + _transform.position.x, _pickupHeight, itemSpawnPos.z + _transform.position.z);

					Collider[] colliders = Physics.OverlapSphere(itemFinalPos, 1f, LayerMask.GetMask("Obstacle"));

					if(colliders.Length == 0)
					{
						foundValidPlacement = true;
					}
					else
					{
						numIterations++;
					}

					if(numIterations >= 100)
					{
						Debug.Log("Infinite loop prevention. Could not find a position in 100 attempts that's not inside an object. Player name: " + (gameObject.name));
						foundValidPlacement = true;
					}

				}

				// Valuable pickups carry both their valuable type and the Valuable item type, so
				// OnTriggerEnter can sort them back into the valuable counters.
				GameObject pickup = Instantiate(_pickupPrefab, itemFinalPos, Quaternion.identity);

				if(itemTypeToDrop == ItemTypesEnum.Valuable)
				{
					pickup.GetComponent<ItemType>().ValuableType = valuableItemTypeToDrop;
					pickup.GetComponent<ItemType>().PickupItemType = ItemTypesEnum.Valuable;
				}
				else
				{
					pickup.GetComponent<ItemType>().PickupItemType = itemTypeToDrop;
				}
            }

        }
    }

    public int PlayerNumber
    {
        get
        {
            return _playerNumber;
        }
    }

    // Collisions for other stuff
    void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("Player"))
        {
            // Touching a dashing player counts as a Default hit on this player; GetHit ignores it
            // while invulnerable.
            if (other.GetComponent<Player>()._isDashing)
            {
                GetHit();
            }
            
        }
        else if (other.CompareTag("ItemPickup"))
        {

			ItemTypesEnum otherType = other.gameObject.GetComponent<ItemType>().PickupItemType;

			// Regular pickups add to their type's slot and may show a cart model; valuables add to
			// the valuable counters and do not affect the cart. The pickup is destroyed either
			// way.
			if (otherType != ItemTypesEnum.Valuable)
			{
				_itemCount++;
				_itemCountArr[(int)otherType]++;

				// A cart model appears on each multiple of 3 items until 10 are shown, e.g.
				// picking up the 9th item shows the third model.
				if (_itemCount % _cartItemMultiplier == 0 && _currentCartItems < 10)
				{
					_cartItemsArr[_currentCartItems].SetActive(true);
					_currentCartItems++;
				}
			}
			else
			{
				ValuableTypesEnum valuableType = other.gameObject.GetComponent<ItemType>().ValuableType;
				_valuableCountArr[(int)valuableType]++;
				_valuableItemCount++;
			}

            Destroy(other.gameObject);
        }
        else if (other.CompareTag("ThrownItem"))
        {
            ThrownItem throwScript = other.GetComponent<ThrownItem>();

            // Another player's thrown item is destroyed and its type is passed to GetHit. The
            // owner's own throws are only handled in the two cases below and otherwise pass
            // through.
            if (throwScript.OwnerPlayerNumber != _playerNumber)
            {
                Destroy(other.gameObject);
                GetHit(throwScript.ThrownItemType);
            }
            else if (throwScript.ThrownItemType == ItemTypesEnum.Boomerang &&
                     other.GetComponent<ThrownItem>().OwnerPlayerNumber == _playerNumber &&
					other.GetComponent<ThrownItem>().BoomerangMultiplier <= 0.75f)
			{
				Destroy(other.gameObject);

				_itemCount++;
				_itemCountArr[4]++;

				if(_itemCount % _cartItemMultiplier == 0 && _currentCartItems < 10)
				{
					_cartItemsArr[_currentCartItems].SetActive(true);
					_currentCartItems++;
				}

            }
            else if (throwScript.ThrownItemType == ItemTypesEnum.WatermelonChunk &&
                     throwScript.OwnerPlayerNumber == _playerNumber)
            {
                Destroy(other.gameObject);
            }
            
        }
        else if (other.CompareTag("Checkout"))
        {
            // The timer starts at 0, so the first item sells one full interval after entering.
            _checkoutScript = other.gameObject.GetComponent<Checkout>();
            _isCheckingOut = true;
            _timeSinceCheckout = 0f;
        }
        else if (other.CompareTag("Shrine"))
        {
            // Progress starts over on each entry, and the progress ring is shown empty.
            _timeOnShrine = 0f;
            _isOnShrine = true;
            _shrinePlayerIsOn = other.GetComponent<ValuableItemShrine>();
            _isShrineActive = _shrinePlayerIsOn.IsActive;
            _radialProgressImage.fillAmount = 0;
           _radialProgressImage.gameObject.SetActive(true);

            

        }

        else if (other.CompareTag("Shelf"))
        {
            Shelf shelf = other.GetComponent<Shelf>();

            if(shelf.HasItem)
            {
                ItemTypesEnum shelfItemType = shelf.ItemType;
                _itemCount++;
                _itemCountArr[(int)shelfItemType]++;

                if (_itemCount % _cartItemMultiplier == 0 && _currentCartItems < 10)
                {
                    _cartItemsArr[_currentCartItems].SetActive(true);
                    _currentCartItems++;
                }

                shelf.HasItem = false;
            }

        }

    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Checkout"))
        {
            // Leaving stops selling straight away; any unsold items stay in the inventory.
            _isCheckingOut = false;
            _checkoutScript = null;
        }
        else if (other.CompareTag("Shrine"))
        {
            // Only the ring is hidden here; _timeOnShrine is reset on the next entry.
            _isOnShrine = false;
            _radialProgressImage.gameObject.SetActive(false);

        
        }
    }

    // Add an item to the players inventory
    public void AddItem(GameObject item)
    {
        // Only _itemCount and the list change here; the per-type array and cart models are left as
        // they are.
        _itemCount++;
        _items.Add(item);

        // Parents the item to the player and hides it at the player's position until RemoveItem.
        item.transform.parent = _transform;
        item.transform.localPosition = Vector3.zero;
        item.SetActive(false); // Might be pointless since it makes em' parent and then makes the child
                               // setActive(false), but I can adapt it to make a "transparent" item but not disable
                               // the actual child object. Had an idea.
    }

    public void RemoveItem(GameObject item)
    {
        // Unparents and shows the item again; no counters are changed here.
        _items.Remove(item);
        item.transform.parent = null;
        item.SetActive(true);
    }
    public ControlScheme UsedControlScheme
    {
        get
        {
            return _controlScheme;
        }
        set
        {
            _controlScheme = value;
        }
    }

	/// <summary>
	/// Set-only; it shows or hides the crown above the player.
	/// </summary>
	public bool IsLeader
	{
		set
		{
			_crown.SetActive(value);
		}
	}
}
