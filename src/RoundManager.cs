/*
 * At scene start, ranks the four players by their last-round scores from PlayerPrefs, adds
 * placement points to the persisted overall totals and saves them. It then ranks the players by
 * those totals and fills the four podium images and score texts. ResetRanking zeroes the saved
 * totals and the round counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoundManager : MonoBehaviour {

	[SerializeField]
	private Image _first;
	[SerializeField]
	private Image _second;
	[SerializeField]
	private Image _third;
	[SerializeField]
	private Image _forth;

	[SerializeField]
	private Text _firstScore;
	[SerializeField]
	private Text _secondScore;
	[SerializeField]
	private Text _thirdScore;
	[SerializeField]
	private Text _forthScore;

	[SerializeField] 
	private Sprite[] _Images;


	private int[] _overallRanking = new int[4];
	private int[] _overallScore = new int[4];
	private int[] _tempOverallScore = new int[4];
	private int[] _overallScoreRanked = new int[4];

	private int[] _ranking = new int[4];
	private int[] _scores = new int[4];
	private int[] _tempScore = new int[4];

	private int _prevPlayerScore;
	private int _currentPlayerId;

	void Start () {

		for (int i = 0; i < _overallScore.Length; i++) {
			_overallScore [i] = PlayerPrefs.GetInt ("OverallScore" + i);
		}

		for (int i = 0; i < _scores.Length; i++) {
			_scores [i] = PlayerPrefs.GetInt ("ScorePlayer" + (i + 1));
		}

		//Move Scores Into a temp array to use it for comaparison
		for (int i = 0; i < _scores.Length; i++) {
			_tempScore [i] = _scores [i];
		}

		//Create a Ranking list
		for (int i = 0; i < _ranking.Length; i++) {

			// Selection by repeated maximum: starting at -1 lets any non-negative score win, ties
			// keep the lower index because only a strictly greater value replaces the current
			// pick, and the picked slot is set to -1 so it is not chosen again.
			_prevPlayerScore = -1;
			//Find Greates Value of score and save its index
			for (int j = 0; j < _tempScore.Length; j++) {
				if (_tempScore [j] > _prevPlayerScore) {
					_prevPlayerScore = _tempScore [j];
					_currentPlayerId = j;	
				}
			}
			//Set this value to - 1
			_tempScore[_currentPlayerId] = -1;

			//Add it to the Ranking
			_ranking [i] = _currentPlayerId;
		}


		for (int i = 0; i < _ranking.Length; i++) {

			if (_scores [_ranking [i]] == 0) {
				_overallScore [_ranking [i]] += 0;
			} else {
				// Places one to four earn 3, 2, 1 and 0 points, but a player who scored 0 this
				// round gets nothing whatever their place. Scores {5,0,9,2} rank as {2,0,3,1},
				// adding 3 to player 2, 2 to player 0, 1 to player 3 and 0 to player 1.
				_overallScore [_ranking[i]] += (_ranking.Length - (i+1));
			}

		}


		for (int i = 0; i < _overallScore.Length; i++) {
			PlayerPrefs.SetInt ("OverallScore" + i, _overallScore [i]);
		}
			

		for (int i = 0; i < _overallScore.Length; i++) {
			_tempOverallScore [i] = _overallScore [i];
		}


		//Create a Ranking list
		for (int i = 0; i < _overallRanking.Length; i++) {

			_prevPlayerScore = -1;
			//Find Greates Value of score and save its index
			for (int j = 0; j < _tempOverallScore.Length; j++) {
				if (_tempOverallScore [j] > _prevPlayerScore) {
					_prevPlayerScore = _tempOverallScore [j];
					_currentPlayerId = j;	
				}
			}
			//Set this value to - 1
			_tempOverallScore [_currentPlayerId] = -1;

			//Add it to the Ranking
			_overallRanking [i] = _currentPlayerId;

		}

		for (int i = 0; i < _overallScoreRanked.Length; i++) {
			_overallScoreRanked [i] = _overallScore [_overallRanking [i]];
		}
		// _Images is indexed by player id, so each podium slot shows the sprite of the player
		// ranked there.
		_first.sprite = _Images [_overallRanking [0]];
		_second.sprite = _Images [_overallRanking [1]];
		_third.sprite = _Images [_overallRanking [2]];
		_forth.sprite = _Images [_overallRanking [3]];

		_firstScore.text = "" + _overallScoreRanked [0];
		_secondScore.text = "" + _overallScoreRanked [1];
		_thirdScore.text = "" + _overallScoreRanked [2];
		_forthScore.text = "" + _overallScoreRanked [3];

	}


	public void ResetRanking() {

		for (int i = 0; i < _overallScore.Length; i++) {
			PlayerPrefs.SetInt ("OverallScore" + i, 0);
		}

		PlayerPrefs.SetInt ("RoundNumber", 0);
			
	}


}
