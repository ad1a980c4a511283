/*
 * Drives a controls showcase. Each frame it casts a ray from the main camera through the mouse,
 * and when the ray hits an object with a ButtonIdentifier, it presses that model, raises the
 * previously pressed one, and fills three text meshes with the key's label, action and price. A
 * press stays down while the mouse keeps hitting buttons. Once the mouse has been off every button
 * for over half a second, the last button is raised and the texts go back to the prompt.
 * Menu_Select asks the game manager to change to level 1.
 */
using UnityEngine;

public class ControlsScreen : MonoBehaviour 
{
    [SerializeField]
    private TextMesh _textAction;
    [SerializeField]
    private TextMesh _textButton;
    [SerializeField]
    private TextMesh _textPrice;

    /// <summary>
    /// This holds whatever collider the ray hit this frame, button or not.
    /// </summary>
    private GameObject _selectedButton;

    /// <summary>
    /// This is the button currently held down, or null. Only key, mouse, back and gamepad buttons
    /// are stored here, never a joystick.
    /// </summary>
    private ButtonIdentifier _lastButton;

    private Ray ray;
    private RaycastHit hit;

    [SerializeField] private GameManager _gameManager;

    /// <summary>
    /// This is how many seconds the mouse may spend off buttons before the last press is released.
    /// </summary>
    private float _holdDuration = 0.5f;
    /// <summary>
    /// It is set back to zero on every frame the ray hits a button, so it only grows while the
    /// mouse is elsewhere.
    /// </summary>
    private float _timeButtonHeld;

    void Start () 
	{
        // The same prompt is restored when a hold times out.
        _textButton.text = "Hover over a key";
        _textPrice.text = string.Empty;
        _textAction.text = string.Empty;
    }
	
    
	void Update () 
	{
        // GetButtonDown fires once per press, so holding Menu_Select requests the level change
        // only on the first frame.
        if(Input.GetButtonDown("Menu_Select"))
        {
            _gameManager.ChangeLevel(1);
        } 
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // Physics.Raycast reports the nearest collider, so a button behind another collider is not
        // detected.
        if (Physics.Raycast(ray, out hit))
        {
            _selectedButton = hit.collider.gameObject;

            ButtonIdentifier selectedButtonBI = _selectedButton.GetComponent<ButtonIdentifier>();

            // A hit on an object without a ButtonIdentifier changes nothing, so the hold timer
            // keeps counting.
            if (selectedButtonBI != null)
            {
                // Hovering any button, even a joystick, keeps the held time at zero, so a press
                // cannot time out while the mouse stays on buttons.
                _timeButtonHeld = 0;
                switch (selectedButtonBI.Type)
                {
                    case ButtonIdentifier.ButtonType.Key:
                        // MoveDown is ignored while the key is still moving, so calling it on
                        // every hover frame starts only one press. Later calls just move it from
                        // the down position to the down position.
                        selectedButtonBI.MoveDown(0.1f);
                        // Moving to a different key raises the old one first. Hovering the same
                        // key again keeps it down.
                        if (_lastButton != null && _lastButton != selectedButtonBI)
                        {
                            RaiseLastButton();
                            _lastButton = null;
                        }
                        _lastButton = selectedButtonBI;

                        break;
                    case ButtonIdentifier.ButtonType.MouseButton:
                        selectedButtonBI.MoveDown(0.1f);
                        if (_lastButton != null && _lastButton != selectedButtonBI)
                        {
                            RaiseLastButton();
                            _lastButton = null;
                        }
                        _lastButton = selectedButtonBI;

                        break;
                    case ButtonIdentifier.ButtonType.Joystick:
                        // Joysticks play their own Animation instead of moving and are not stored
                        // as the last button, so they are never raised later. The hit object needs
                        // an Animation component.
                        _selectedButton.GetComponent<Animation>().Play();
                        break;
                    case ButtonIdentifier.ButtonType.BackButton:
                        // Back buttons are pushed in along z, and RaiseLastButton later moves them
                        // out.
                        selectedButtonBI.MoveIn(0.1f);
                        if (_lastButton != null && _lastButton != selectedButtonBI)
                        {
                            RaiseLastButton();
                            _lastButton = null;
                        }
                        _lastButton = selectedButtonBI;


                        break;
                    case ButtonIdentifier.ButtonType.GpButton:
                        // Gamepad buttons press down the same way keys do.
                        selectedButtonBI.MoveDown(0.1f);
                        if (_lastButton != null && _lastButton != selectedButtonBI)
                        {
                            RaiseLastButton();
                            _lastButton = null;
                        }
                        _lastButton = selectedButtonBI;

                        break;
                    default:
                        break;
                }

                // This runs for every hovered button, including joysticks. A ButtonUnique value
                // without a case here leaves the previous key's texts showing.
                switch (selectedButtonBI.Unique)
                {
                    case ButtonIdentifier.ButtonUnique.W:
                        _textButton.text = "W:";
                        _textAction.text = "Move Forward";
                        _textPrice.text = "$1.99";
                        break;
                    case ButtonIdentifier.ButtonUnique.A:
                        _textButton.text = "A:";
                        _textAction.text = "Move Left";
                        _textPrice.text = "$1.99";
                        break;
                    case ButtonIdentifier.ButtonUnique.S:
                        _textButton.text = "S:";
                        _textAction.text = "Move Back";
                        _textPrice.text = "$1.99";
                        break;
                    case ButtonIdentifier.ButtonUnique.D:
                        _textButton.text = "D:";
                        _textAction.text = "Move Right";
                        _textPrice.text = "$1.99";
                        break;
                    case ButtonIdentifier.ButtonUnique.Shift:
                        _textButton.text = "Shift:";
                        _textAction.text = "Dash Forward";
                        _textPrice.text = "$0.99";
                        break;
                    case ButtonIdentifier.ButtonUnique.Escape:
                        _textButton.text = "Escape:";
                        _textAction.text = "Pause Game";
                        _textPrice.text = "$4.50";
                        break;
                    case ButtonIdentifier.ButtonUnique.Spacebar:
                        _textButton.text = "Spacebar:";
                        _textAction.text = "Throw Item";
                        _textPrice.text = "$13.95";
                        break;
                    case ButtonIdentifier.ButtonUnique.UpArrow:
                        _textButton.text = "Up Arrow:";
                        _textAction.text = "Move Forward";
                        _textPrice.text = "$1.99";
                        break;
                    case ButtonIdentifier.ButtonUnique.LeftArrow:
                        _textButton.text = "Left Arrow:";
                        _textAction.text = "Move Left";
                        _textPrice.text = "$1.99";
                        break;
                    case ButtonIdentifier.ButtonUnique.DownArrow:
                        _textButton.text = "Down Arrow:";
                        _textAction.text = "Move Back";
                        _textPrice.text = "$1.99";
                        break;
                    case ButtonIdentifier.ButtonUnique.RightArrow:
                        _textButton.text = "Right Arrow:";
                        _textAction.text = "Move Right";
                        _textPrice.text = "$1.99";
                        break;
                    case ButtonIdentifier.ButtonUnique.gpA:
                        // The gamepad A button shares the label "A:" with the keyboard A key, but
                        // shows a different action and price.
                        _textButton.text = "A:";
                        _textAction.text = "Throw Item";
                        _textPrice.text = "$13.95";
                        break;
                    case ButtonIdentifier.ButtonUnique.gpB:
                        _textButton.text = "B:";
                        _textAction.text = "Dash Forward";
                        _textPrice.text = "$6.50";
                        break;
                    case ButtonIdentifier.ButtonUnique.Start:
                        _textButton.text = "Start:";
                        _textAction.text = "Pause Game";
                        _textPrice.text = "$1.99";
                        break;
                    case ButtonIdentifier.ButtonUnique.LeftJoystick:
                        _textButton.text = "L Joystick:";
                        _textAction.text = "Move Around";
                        _textPrice.text = "$4.50";
                        break;
                    case ButtonIdentifier.ButtonUnique.RightJoystick:
                        _textButton.text = "Right Joystick:";
                        _textAction.text = "Aim";
                        _textPrice.text = "$2.00";
                        break;
                    case ButtonIdentifier.ButtonUnique.LeftBack:
                        _textButton.text = "L Shoulder:";
                        _textAction.text = "Dash Forward";
                        _textPrice.text = "$4.50";
                        break;
                    case ButtonIdentifier.ButtonUnique.RightBack:
                        _textButton.text = "R Shoulder:";
                        _textAction.text = "Throw Item";
                        _textPrice.text = "$4.50";
                        break;
                    case ButtonIdentifier.ButtonUnique.LMB:
                        _textButton.text = "LMB:";
                        _textAction.text = "Throw Item";
                        _textPrice.text = "$1.95";
                        break;
                    case ButtonIdentifier.ButtonUnique.RMB:
                        _textButton.text = "RMB:";
                        _textAction.text = "Dash Forward";
                        _textPrice.text = "$0.99";
                        break;
                    case ButtonIdentifier.ButtonUnique.Mouse:
                        _textButton.text = "Mouse:";
                        _textAction.text = "Aim";
                        _textPrice.text = "$2.50";
                        break;
                    default:
                        break;
                }
            }

        }

        // While a button is hovered, this adds only one frame's time on top of the zero set above,
        // so it passes 0.5 only after the mouse has left buttons. At 60 frames a second, that is
        // about 30 frames.
        if (_lastButton != null)
        {
            _timeButtonHeld += Time.deltaTime;
            if (_timeButtonHeld > _holdDuration)
            {
               
                // Clearing the timer and the reference makes this block run once per press.
                RaiseLastButton();
                _timeButtonHeld = 0;
                _lastButton = null;

                // The texts reset only on timeout. Moving straight from one key to another just
                // overwrites them.
                _textButton.text = "Hover over a key";
                _textPrice.text = string.Empty;
                _textAction.text = string.Empty;
            }
        }

        
    }

    /// <summary>
    /// Raises the last key the way it was pressed: a back button moves out, any other key moves up.
    /// </summary>
    private void RaiseLastButton()
    {
        // MoveUp and MoveOut are not gated by the button's motion, so the release starts even if
        // the press is still moving.
        if (_lastButton.Type == ButtonIdentifier.ButtonType.BackButton)
        {
            _lastButton.MoveOut(0.2f);
        }
        else
        {
            _lastButton.MoveUp(0.2f);
        }
    }
}
