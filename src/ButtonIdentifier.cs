/*
 * Tags a key or button model with its kind, action and specific key, and animates it. A press
 * moves the model down or in by a small distance, a release moves it back, and a joystick can
 * spin. Each move method records a start position, sets a flag and stores a duration; Update then
 * interpolates each frame until the elapsed time passes that duration. All motions share one
 * elapsed timer. While any motion runs, _canMove blocks MoveDown and MoveIn, but MoveUp, MoveOut
 * and RotateJoystick start regardless.
 */
using UnityEngine;

public class ButtonIdentifier : MonoBehaviour 
{
    /// <summary>
    /// ControlsScreen switches on this kind to decide whether a hovered model presses down, presses
    /// in or plays an animation.
    /// </summary>
    public enum ButtonType
    {
        Key,
        MouseButton,
        Joystick,
        BackButton,
        GpButton
    }

    public enum ButtonAction
    {
        Pause,
        Dash,
        Move,
        Throw,
        Aim
    }
    /// <summary>
    /// ControlsScreen maps each value to its label, action and price text.
    /// </summary>
    public enum ButtonUnique
    {
        W,
        A,
        S,
        D,
        Shift,
        Escape,
        Spacebar,
        UpArrow,
        LeftArrow,
        DownArrow,
        RightArrow,
        gpA,
        gpB,
        Start,
        LeftJoystick,
        RightJoystick,
        LeftBack,
        RightBack,
        LMB,
        RMB,
        Mouse
    }

    [SerializeField]
    private ButtonType _thisButtonType;
    [SerializeField]
    private ButtonUnique _thisButtonUnique;
    [SerializeField]
    private ButtonAction _thisButtonAction = ButtonAction.Move;
    private bool _canMove = true;
    [SerializeField]
    private float _moveDist = 0.02f;

    public ButtonType Type
    {
        get { return _thisButtonType; }
    }
    public ButtonAction Action
    {
        get { return _thisButtonAction; }
    }
    public ButtonUnique Unique
    {
        get { return _thisButtonUnique; }
    }

    /// <summary>
    /// These are start points of the current motion: _startPosDown is where a press (down or in)
    /// began, and _startPosUp is where a release (up or out) began.
    /// </summary>
    private Vector3 _startPosUp;
    private Vector3 _startPosDown;
    private Vector3 _posDown;
    private Vector3 _posUp;
    private Vector3 _posIn;

    private bool _isMovingDown;
    private bool _isMovingUp;
    private bool _isRotating;
    private bool _isMovingIn;
    private bool _isMovingOut;

    /// <summary>
    /// One timer serves every motion, and each motion sets it back to zero when it ends.
    /// </summary>
    private float _elapsedTime;
    private float _movementDuration;

    /// <summary>
    /// This is in degrees per second. At 3, a full turn would take 120 seconds, so unless the
    /// duration is longer, the duration ends the spin before the 360-degree cap does.
    /// </summary>
    private float _rotateSpeed = 3f;
    private float _rotateDegrees;
    
    void Start ()
    {
        // The rest position is read once, so press targets stay fixed to where the object stood at
        // start. For example, with rest y at 1.0 and _moveDist at 0.02, _posDown has y 0.98.
        _posUp = transform.position;
        _posDown = new Vector3(_posUp.x, _posUp.y - _moveDist, _posUp.z);
        _posIn = new Vector3(_posUp.x, _posUp.y, _posUp.z - _moveDist);

    }

	void Update () 
	{
        if (_isMovingDown == true)
        {
            _canMove = false;

            _elapsedTime += Time.deltaTime;
            // Halfway through a 0.1 s press, the fraction is 0.5. On the last frame it passes 1,
            // and Vector3.Lerp clamps it, so the model lands exactly on _posDown.
            transform.position = Vector3.Lerp(_startPosDown, _posDown, _elapsedTime / _movementDuration);
            if (_elapsedTime > _movementDuration)
            {
                _canMove = true;
                _isMovingDown = false;
                _elapsedTime = 0;
            }
            
        }

        if (_isMovingUp == true)
        {
            _canMove = false;

            _elapsedTime += Time.deltaTime;
            // The release runs from wherever it began back to the rest position, so a release
            // called mid-press still ends at rest.
            transform.position = Vector3.Lerp(_startPosUp, _posUp, _elapsedTime / _movementDuration);
            if (_elapsedTime > _movementDuration)
            {
                _canMove = true;
                _isMovingUp = false;
                _elapsedTime = 0;
            }
            


        }
        if (_isMovingIn == true)
        {
            _canMove = false;

            _elapsedTime += Time.deltaTime;
            // Pressing in starts from the same field MoveDown sets and moves back along z by
            // _moveDist.
            transform.position = Vector3.Lerp(_startPosDown, _posIn, _elapsedTime / _movementDuration);
            if (_elapsedTime > _movementDuration)
            {
                _canMove = true;
                _isMovingIn = false;
                _elapsedTime = 0;
            }

        }

        if (_isMovingOut == true)
        {
            _canMove = false;

            _elapsedTime += Time.deltaTime;
            // Moving out uses the same start field and target as moving up, so both kinds of
            // release end at the rest position.
            transform.position = Vector3.Lerp(_startPosUp, _posUp, _elapsedTime / _movementDuration);
            if (_elapsedTime > _movementDuration)
            {
                _canMove = true;
                _isMovingOut = false;
                _elapsedTime = 0;
            }



        }
        if (_isRotating == true)
        {
            _canMove = false;

            _elapsedTime += Time.deltaTime;
            // _rotateDegrees adds up the turn so far, and each frame turns by this frame's step
            // only, so the spin keeps its speed and stops after a full turn.
            _rotateDegrees += _rotateSpeed * Time.deltaTime;
            if (_rotateDegrees < 360)
            {
                transform.Rotate(0, _rotateSpeed * Time.deltaTime, 0);
            }
            // The spin ends by time, not by angle. Clearing the accumulated degrees lets the next
            // spin turn again.
            if (_elapsedTime > _movementDuration)
            {
                _canMove = true;
                _isRotating = false;
                _elapsedTime = 0;
                _rotateDegrees = 0;
            }
        }
    }

    /// <summary>
    /// This is ignored while a motion runs, because _canMove is false then. Otherwise it records
    /// the current position as the start and cancels any pending upward move.
    /// </summary>
    public void MoveDown(float duration)
    {
        if (_canMove == true)
        {
            _startPosDown = gameObject.transform.position;
            _isMovingDown = true;
            _isMovingUp = false;
            _movementDuration = duration;
        }
    }
    /// <summary>
    /// This is not gated by _canMove, so a release can interrupt a press in progress. It cancels
    /// the downward move and restarts from the current position.
    /// </summary>
    public void MoveUp(float duration)
    {

        _startPosUp = gameObject.transform.position;
        _isMovingUp = true;
        _isMovingDown = false;
        _movementDuration = duration;
    }

    public void MoveIn(float duration)
    {
        if (_canMove == true)
        {
            _startPosDown = gameObject.transform.position;
            _isMovingIn = true;
            _isMovingOut = false;
            _movementDuration = duration;
        }
    }
    public void MoveOut(float duration)
    {

        _startPosUp = gameObject.transform.position;
        _isMovingOut = true;
        _isMovingIn = false;
        _movementDuration = duration;
    }

    /// <summary>
    /// This starts a spin for the given seconds and is not gated by _canMove.
    /// </summary>
    public void RotateJoystick(float duration)
    {
        _isRotating = true;
        _movementDuration = duration;
    }
}
