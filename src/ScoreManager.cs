/*
 * Counts the current run's score, shows it as four digit images and keeps the best score in
 * PlayerPrefs under "Highscore". Start loads the digit sprites, reads or creates the stored best
 * and zeroes the score. IncreaseScore adds one per call until 9999. NewHighscoreReached compares
 * and stores the best at the end of a run, and ResetScore starts over.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour {
	public Image DigitImage;
	public Image HundredsDigitImage;
	public Image TensDigitImage;
	public Image ThousandDigitImage;

	private Sprite[] _smallNumberSpriteArray;
	private Sprite[] _largeNumberSpriteArray;

	private int _currentScore;
	private int _highscore;
	private bool _maxScoreReached;

	private static ScoreManager _instance;

	public static ScoreManager Instance {
		get {
			return _instance;
		}
	}

	public int Score {
		get {
			return _currentScore;
		}
	}

	public int Highscore {
		get {
			return _highscore;
		}
	}

	public Sprite[] SmallNumberSpriteArray {
		get {
			return _smallNumberSpriteArray;
		}
	}

	public Sprite[] LargeNumberSpriteArray {
		get {
			return _largeNumberSpriteArray;
		}
	}

	private void Awake () {
		_instance = this;
	}

	/// <summary>
	/// The sprites must load before ResetScore, because ResetScore draws the digits from the small
	/// sprite array.
	/// </summary>
	private void Start () {
		_smallNumberSpriteArray = LoadSmallScoreNumberSprites();
		_largeNumberSpriteArray = LoadLargeScoreNumberSprites();

		InitializeHighscore();
		ResetScore();
	}

	//Loads the sprite array for the small numbers for the curent score.
	private Sprite[] LoadSmallScoreNumberSprites () {
		return Resources.LoadAll<Sprite>("Sprites/ScoreNumbers/Small");
	}

	//Loads the sprite array for the large numbers for highscore view after death.
	private Sprite[] LoadLargeScoreNumberSprites () {
		return Resources.LoadAll<Sprite>("Sprites/ScoreNumbers/Large");
	}

	//Updates the images for the different digits of the current score.
	private void UpdateDisplayScore (int currentScore) {
		// Each digit is taken by dividing and taking the remainder, so 1234 gives 4, 3, 2 and 1.
		// Sprite index n is used for digit n, so the array needs ten sprites in digit order.
		DigitImage.sprite = _smallNumberSpriteArray[currentScore % 10];
		TensDigitImage.sprite = _smallNumberSpriteArray[(currentScore / 10) % 10];
		HundredsDigitImage.sprite = _smallNumberSpriteArray[(currentScore / 100) % 10];
		ThousandDigitImage.sprite = _smallNumberSpriteArray[(currentScore / 1000) % 10];
	}

	//Checks whether max score of 9999 is reached
	private bool CheckMaxScoreReached () {
		bool maxScoreReached = false;

		if (_currentScore >= 9999) {
			// Setting the shared flag makes every later IncreaseScore return at once until
			// ResetScore clears it.
			_maxScoreReached = maxScoreReached = true;
		}

		return maxScoreReached;
	}

	//Checks whether current score is higher than the highest score.
	private int CheckHighscore () {
		int returnHighscore = _highscore;

		if (_currentScore > _highscore) {
			_highscore = _currentScore;
			PlayerPrefs.SetInt("Highscore", _highscore);
		}

		return returnHighscore;
	}

	//Initializes the highscore.
	private void InitializeHighscore () {
		// On the first run the key does not exist yet, so 0 is written and later reads always find
		// a stored value.
		_highscore = 0;

		//Checks if playerprefs contain key and initializes accordingly.
		if (PlayerPrefs.HasKey("Highscore") == false) {
			PlayerPrefs.SetInt("Highscore", _highscore);
		}
		else {
			_highscore = PlayerPrefs.GetInt("Highscore");
		}
	}


	/*------------ Callable Functions from Outside ------------*/



	//Increases the current score
	public void IncreaseScore () {

		//Return if max score is reached
		if (_maxScoreReached) {
			return;
		}

		//Increase score
		++_currentScore;

		//Check if max score is reached after increment, then update textures
		CheckMaxScoreReached();
		UpdateDisplayScore(_currentScore);
	}

	//Returns whether a new highscore is reached
	public bool NewHighscoreReached () {
		// The new best is saved and copied into _highscore at once, so a second call with the same
		// score returns false.
		bool isNewHighscore = false;

		if (_currentScore > _highscore) {
			_highscore = _currentScore;
			PlayerPrefs.SetInt("Highscore", _highscore);
			isNewHighscore = true;
		}

		return isNewHighscore;
	}

	//Resets the score.
	public void ResetScore () {
		// Clearing the cap flag lets IncreaseScore count again after a run that reached 9999.
		_currentScore = 0;
		_maxScoreReached = false;

		UpdateDisplayScore(_currentScore);
	}
}
