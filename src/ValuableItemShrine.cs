/*
 * Runs a countdown shrine that, once the spawn interval passes, activates a valuable item pickup
 * with a randomly chosen type and turns on its collider, particles and spawn sound. While
 * inactive, each frame advances the timer and redraws the bar and text. While active, Update does
 * nothing until another script sets IsActive to false.
 */
using UnityEngine;
using UnityEngine.UI;

public class ValuableItemShrine : MonoBehaviour
{

    [SerializeField] private Image _timerBar;
    [SerializeField] private Text _timerText;

    [SerializeField] private float _timeBetweenSpawns = 30.0f;
    [SerializeField] private float _timeSinceLastSpawn;

    [SerializeField] private GameObject _valuableItemPickup;
    [SerializeField] private CapsuleCollider _collision;

    private bool _isActive; // A bool to check whether or not the bar should be displayed

    [SerializeField] private GameObject _particles;
    [SerializeField] private AudioSource _valuableItemSpawnAdio;


    // Update is called once per frame
    private void Update() {

        if (_isActive) { // Return

        } else if (_timeSinceLastSpawn > _timeBetweenSpawns) {
            _isActive = true;

            // Play the spawn adio source
            _valuableItemSpawnAdio.Play();

            // Chose a random type
            int size = _possibleTypesArr.Length;
            int index = 0;
            // Int Random.Range excludes its upper bound, so index stays within 0 to size-1.
            if (size > 1) {
                // Only do complex assignments if required.
                index = Random.Range(0, size);
            }
            _valuableItemPickup.GetComponent<ItemType>().ValuableType = _possibleTypesArr[index];

            _valuableItemPickup.SetActive(true);
            _collision.enabled = true;

            _timerText.text = "! Currently Active !";

            _particles.SetActive(true);
        } else {

            _timeSinceLastSpawn += Time.deltaTime;
            // Example: 30 - 12.6 = 17.4 rounds to 17 seconds shown.
            int timeLeft = (int)Mathf.Round(_timeBetweenSpawns - _timeSinceLastSpawn);

            // Fraction of the interval remaining, e.g. 17.4 / 30 = 0.58.
            float fillAmount = 
                    Mathf.Clamp((_timeBetweenSpawns - _timeSinceLastSpawn) / _timeBetweenSpawns, 0, 1);


            // A full bar has x scale 2, so 0.58 gives 1.16.
            _timerBar.transform.localScale = 
                new Vector3(fillAmount * 2, _timerBar.transform.localScale.y, _timerBar.transform.localScale.z);

            _timerText.text = "Shrine Time Left : " + timeLeft + "s";
        }
    }

    public bool IsActive {
        get => _isActive;
        set {
            _isActive = value;
            // Resetting to false restarts the countdown from zero and hides the pickup; setting
            // true only sets the flag and logs.
            if (value == false) {
                _timeSinceLastSpawn = 0;
                _valuableItemPickup.SetActive(false);
                _collision.enabled = false;
                _particles.SetActive(false);
            } else {
                Debug.Log("Why was the ValuableItemShrine enabled manually through another script?");
            }
        }
    }


    [SerializeField] 
    ValuableTypesEnum[] _possibleTypesArr = {ValuableTypesEnum.Diamond};
    /// <summary>
    /// The type is read from the pickup's ItemType; the setter ignores its value.
    /// </summary>
    public ValuableTypesEnum ValuableType {
        get => _valuableItemPickup.GetComponent<ItemType>().ValuableType;
        set {
            Debug.Log("You're trying to set the type of a shrine through Shrine. This shouldn't happen.");
        }
    }
}
