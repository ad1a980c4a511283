/*
 * Shows one player's chosen animal model and hat. Awake reads the saved choice from PlayerPrefs,
 * and UpdateAppearance applies a choice at any time; each animal owns a contiguous block of
 * entries in _hats.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerAppearance : MonoBehaviour {

	[SerializeField]
	private GameObject[] _hats;

	[SerializeField]
	private GameObject[] _animals;

	[SerializeField]
	private int _playerId;

	[SerializeField] 
	private CharacterAnimation _animationScript;

	[SerializeField]
	private Animator[] _animalAnimators;



	void Awake () {
		string nameToUse = "player" + (_playerId + 1);

		UpdateAppearance (PlayerPrefs.GetInt (nameToUse + "hat", 0), PlayerPrefs.GetInt (nameToUse + "animal", 0));

	}

	public void UpdateAppearance(int hatIndex, int animalIndex) {

		_animationScript.ActiveAnimator = _animalAnimators [animalIndex];

		// Hats are grouped per animal. With 8 hats and 4 animals each animal has 2, so animal 2
		// owns _hats[4] and _hats[5]; hatIndex 0 hides both and hatIndex 2 shows _hats[5].
		int hatsPerModel = _hats.Length / _animals.Length;

		//Turn hat On/Off
		if (hatIndex == 0) {
			for (int i = 0; i < hatsPerModel; i++) {
				_hats [hatsPerModel * animalIndex + i].SetActive (false);
			}
		} else {
			for (int i = 0; i < hatsPerModel; i++) {
				if (i == hatIndex - 1) {
					_hats [hatsPerModel * animalIndex + i].SetActive (true);
				} else {
					_hats [hatsPerModel * animalIndex + i].SetActive (false);
				}
			}
		}


		//Turn Model
		for (int j = 0; j < _animals.Length; j++) {
			if (j == animalIndex) {
				_animals [j].SetActive (true);
			} else {
				_animals [j].SetActive (false);
			}
		}
	}
}
