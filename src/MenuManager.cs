using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Prime31;

/// <summary>
/// Awake stores each new instance in the static _instance, so the most recently awakened
/// MenuManager is the one that Instance returns.
/// </summary>
public class MenuManager : MonoBehaviour
{
	private const string flurryAndroidKey = "YOUR_FLURRY_ANDROID_KEY";
	private const string flurryIOSKey = "YOUR_FLURRY_IOS_KEY";
	/// <summary>
	/// The same placement name is used to create and auto-reload the interstitial and later to show
	/// it, so both uses must match.
	/// </summary>
	private const string interstitialId = "HighscoreScreen";

	public GameObject BackgroundGameObject;
	public GameObject LogoGameObject;
	public GameObject PlayButtonGameObject;
	public GameObject FacebookButtonGameObject;
	public GameObject AudioToggleGameObject;
	public GameObject HelpButtonGameObject;
	public GameObject HelpImageGameObject;


	public Image CurrentScore_ThousandsDigit;
	public Image CurrentScore_HundredsDigit;
	public Image CurrentScore_TensDigit;
	public Image CurrentScore_Digit;
	
	public Image Highscore_ThousandsDigit;
	public Image Highscore_HundredsDigit;
	public Image Highscore_TensDigit;
	public Image Highscore_Digit;
	public Image Highscore_Cup;

	/// <summary>
	/// Number of seconds the hint screen stays up before Invoke closes it automatically.
	/// </summary>
	public float HintTimer = 2f;

	/// <summary>
	/// Starts true and is cleared on the first Play press, so each instance shows the hint screen
	/// only once.
	/// </summary>
	private bool _showHint = true;
	/// <summary>
	/// Duration in seconds of every tween. All tweens in a group share it, so they finish together.
	/// </summary>
	private float _animationTime = 0.57f;
	/// <summary>
	/// Skips the interstitial on the first StartNewGame only. Every later round shows it.
	/// </summary>
	private bool _firstGame = true;
	 

	private Toggle _audioToggle;
	/// <summary>
	/// Mirrors the toggle's isOn, where true means muted, and the PlayerPrefs key "soundMuted",
	/// which is stored as 0 or 1.
	/// </summary>
	private bool _soundMuted;
	private bool _loggedIntoGameCenter;
	/// <summary>
	/// Set by ShowHighscore and read by GameOverMenuOpened to choose the sound to play.
	/// StartNewGame clears it.
	/// </summary>
	private bool _newHighscore;
	/// <summary>
	/// True only after the game-over opening animation completes and until CloseMenu runs.
	/// OnApplicationFocus acts only while it is set.
	/// </summary>
	private bool _showGameOverMenu;
	private bool _showMenu;

	private static MenuManager _instance;

	/// <summary>
	/// True while the start menu is up, or once the game-over menu has finished opening. CloseMenu
	/// clears it.
	/// </summary>
	public bool ShowMenu {
		get {
			return _showMenu;
		}
	}

	public static MenuManager Instance {
		get {
			return _instance;
		}
	}

	// Use this for initialization
	void Awake ()
	{
		_instance = this;
		// Requests 60 frames per second for the whole application.
		Application.targetFrameRate = 60;
	}

	void Start ()
	{


		// Audio comes first, so the saved mute state applies before the start menu plays any
		// sound.
		InitializeAudioSettings ();
		InitializeFlurryAnaltytics ();
		InitializeFacebook ();
		// The coroutine is started by name, so only StopCoroutine with the same string can stop
		// it.
		StartCoroutine ("Coroutine_InitializeAdvertisment");
		SpawnScript.Instance.gameObject.SetActive (false);
		// ShowStartMenu runs CloseMenu, which puts the logo at 440 and the play button at -360.
		// These are the "from" values of OpenStartMenuAnimation, so the elements glide in without
		// a jump.
		ShowStartMenu ();
		OpenStartMenuAnimation ();
	}
		
	void Update ()
	{
		// The back key maps to Escape on Android. Instead of quitting, the current activity is
		// moved to the background through the UnityPlayer Java class.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
			currentActivity.Call<bool>("moveTaskToBack", true);
		}
	}

	// for Facebook
	void OnApplicationFocus( bool focusStatus )
	{
		// Focus changes are ignored unless the game-over menu is fully open.
		if(!_showGameOverMenu)
			return;

		// When focus returns, the Facebook button is hidden again (offline) or placed at its
		// on-screen y of 35 (online). This matters because OpenGameOverMenuAnimation only slides
		// it in if the device was online at that time.
		if (focusStatus) {
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				// Reset_FacebookButton moves the button back to its off-screen y of -205.
				Reset_FacebookButton ();
			} else {
				RectTransform facebookRect = FacebookButtonGameObject.GetComponent<RectTransform>();
				if(facebookRect.anchoredPosition3D.y != 35f) {
					facebookRect.anchoredPosition3D = new Vector3(facebookRect.anchoredPosition3D.x, 35f, facebookRect.anchoredPosition3D.z);
				}
			}
		}
	}


	private void ShowCurrentScore ()
	{
		SetCurrentScore (ScoreManager.Instance.Score);
	}

	private void ShowHighscore ()
	{
		// Must run before SetHighscore in case ScoreManager updates the highscore while checking
		// it. The flag is later used by GameOverMenuOpened.
		_newHighscore = ScoreManager.Instance.NewHighscoreReached ();
		SetHighscore (ScoreManager.Instance.Highscore);
	}

	private void SetHighscore (int highscore)
	{
		// Shows the lowest four decimal digits, with leading zeros, one sprite per digit (index
		// 0–9). For example, 1234 gives 1,2,3,4 from thousands to ones, 57 gives 0,0,5,7, and
		// 12345 displays as 2345.
		Highscore_Digit.sprite = ScoreManager.Instance.SmallNumberSpriteArray [highscore % 10];
		Highscore_TensDigit.sprite = ScoreManager.Instance.SmallNumberSpriteArray [(highscore / 10) % 10];
		Highscore_HundredsDigit.sprite = ScoreManager.Instance.SmallNumberSpriteArray [(highscore / 100) % 10];
		Highscore_ThousandsDigit.sprite = ScoreManager.Instance.SmallNumberSpriteArray [(highscore / 1000) % 10];
	}

	private void SetCurrentScore (int currentScore)
	{
		// Uses the same four-digit split as SetHighscore but with the large sprites. For example,
		// 308 gives 0,3,0,8.
		CurrentScore_Digit.sprite = ScoreManager.Instance.LargeNumberSpriteArray [currentScore % 10];
		CurrentScore_TensDigit.sprite = ScoreManager.Instance.LargeNumberSpriteArray [(currentScore / 10) % 10];
		CurrentScore_HundredsDigit.sprite = ScoreManager.Instance.LargeNumberSpriteArray [(currentScore / 100) % 10];
		CurrentScore_ThousandsDigit.sprite = ScoreManager.Instance.LargeNumberSpriteArray [(currentScore / 1000) % 10];
	}


	// Animations

	private void OpenStartMenuAnimation ()
	{
		// Four tweens run in parallel for _animationTime: the logo y goes 440→80, the play button
		// -360→-120, the audio toggle -205→35, and the background alpha 0→1. Each "from" value
		// matches the matching Reset_ method.
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 440f,
			"to", 80f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Move_Logo"
		));

		iTween.ValueTo (gameObject, iTween.Hash (
			"from", -360f,
			"to", -120f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Move_PlayButton"
		));

		iTween.ValueTo (gameObject, iTween.Hash (
			"from", -205f,
			"to", 35f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Move_AudioToggle"
		));

		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 0f,
			"to", 1f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Fade_BackgroundImage"
		));
	}


	/// <summary>
	/// Fades out the background and the hint image together. Only the background tween carries
	/// oncomplete, so HintMenuClosed and StartNewGame run once.
	/// </summary>
	private void CloseHintMenuAnimation ()
	{

		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 1f,
			"to", 0f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Fade_BackgroundImage",
			"oncomplete", "HintMenuClosed"
		));
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 1f,
			"to", 0f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Fade_HintImage"
		));
	}
	
	/// <summary>
	/// Slides the score rows (410→90) and the highscore row (320→0) down and the buttons up. The
	/// last tween's oncomplete, GameOverMenuOpened, marks the menu as open.
	/// </summary>
	private void OpenGameOverMenuAnimation ()
	{
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 410f,
			"to", 90f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Move_CurrentScore"
		));

		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 320f,
			"to", 0f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Move_Highscore"
		));
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", -360f,
			"to", -120f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Move_PlayButton"
		));
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", -205f,
			"to", 35f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Move_AudioToggle"
		));
		// The Facebook button is animated in only if the device is online at this moment.
		// Otherwise it stays at -205 until OnApplicationFocus moves it.
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			iTween.ValueTo (gameObject, iTween.Hash (
				"from", -205f,
				"to", 35f,
				"time", _animationTime,
				"easetype", "linear",
				"onupdate", "Move_FacebookButton"
			));
		}
		// All tweens share the same duration, so this one's oncomplete fires as the whole group
		// finishes.
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 0f,
			"to", 1f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Fade_BackgroundImage",
			"oncomplete", "GameOverMenuOpened"
		));
	

	}

	/// <summary>
	/// Fades only alpha to 0 and leaves positions alone. Positions are restored by CloseMenu when
	/// GameOverMenuClosed calls StartNewGame. Only the background tween triggers the completion
	/// handler.
	/// </summary>
	private void CloseGameOverMenuAnimation ()
	{
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 1f,
			"to", 0f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Fade_BackgroundImage",
			"oncomplete", "GameOverMenuClosed"
		));
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 1f,
			"to", 0f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Fade_PlayButton"
		));
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 1f,
			"to", 0f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Fade_AudioToggle"
		));
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 1f,
			"to", 0f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Fade_FacebookButton"
		));
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 1f,
			"to", 0f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Fade_CurrentScore"
		));
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 1f,
			"to", 0f,
			"time", _animationTime,
			"easetype", "linear",
			"onupdate", "Fade_Highscore"
		));


	}

	// Handlers for oncomplete Animation

	private void HintMenuClosed ()
	{
		// Runs after the hint fade finishes. The first round starts here.
		StartNewGame ();
	}

	private void GameOverMenuOpened ()
	{
		// Disables the spawner again once the menu is fully shown, in addition to
		// ShowGameOverMenu's earlier disable.
		SpawnScript.Instance.gameObject.SetActive (false);
		if (_newHighscore) {
			AudioPlayer.GetInstance().PlaySound("NewHighscore", 1.0f);
		} else {
			AudioPlayer.GetInstance().PlaySound("NewScore", 1.0f);
		}
		// Both flags are set only now, after the animation, so focus handling waits until the menu
		// has settled.
		_showMenu = true;
		_showGameOverMenu = true;
	}

	private void GameOverMenuClosed ()
	{
		StartNewGame ();
	}


	// Set Positions of Images to start values

	private void Reset_BackgroundImage ()
	{
		// The background alone is reset to alpha 0, which is the start value of its fade-in.
		Image backgroundImage = BackgroundGameObject.GetComponent<Image> ();
		backgroundImage.color = new Color (backgroundImage.color.r, backgroundImage.color.g, backgroundImage.color.b, 0f);
	}

	private void Reset_Logo ()
	{
		// Each Reset_ method restores full opacity and the "from" value of its opening tween. For
		// the logo that is y = 440.
		Image logoImage = LogoGameObject.GetComponent<Image> ();
		logoImage.color = new Color (logoImage.color.r, logoImage.color.g, logoImage.color.b, 1f);
		RectTransform logoRect = LogoGameObject.GetComponent<RectTransform>();
		logoRect.anchoredPosition3D = new Vector3(logoRect.anchoredPosition3D.x, 440f, logoRect.anchoredPosition3D.z);
	}

	private void Reset_PlayButton ()
	{
		Image playButtonImage = PlayButtonGameObject.GetComponent<Image> ();
		playButtonImage.color = new Color (playButtonImage.color.r, playButtonImage.color.g, playButtonImage.color.b, 1f);
		RectTransform playButtonRect = PlayButtonGameObject.GetComponent<RectTransform>();
		playButtonRect.anchoredPosition3D = new Vector3(playButtonRect.anchoredPosition3D.x, -360f, playButtonRect.anchoredPosition3D.z);

		// enable Button
		Button button = PlayButtonGameObject.GetComponent<Button>();
		// Re-enables the play button that HandlePlayButtonPushed disabled to block double presses.
		button.interactable = true;
	}

	private void Reset_AudioToggle ()
	{
		// GetComponentsInChildren also returns the toggle's own Image, so every graphic of the
		// toggle becomes opaque.
		Image[] audioToggleImages = AudioToggleGameObject.GetComponentsInChildren<Image> ();
		foreach (Image image in audioToggleImages) {
			image.color = new Color (image.color.r, image.color.g, image.color.b, 1f);
		}

		RectTransform audioToggleRect = AudioToggleGameObject.GetComponent<RectTransform>();
		audioToggleRect.anchoredPosition3D = new Vector3(audioToggleRect.anchoredPosition3D.x, -205f, audioToggleRect.anchoredPosition3D.z);
	}

	private void Reset_FacebookButton ()
	{
		Image facebookButtonImage = FacebookButtonGameObject.GetComponent<Image> ();
		facebookButtonImage.color = new Color (facebookButtonImage.color.r, facebookButtonImage.color.g, facebookButtonImage.color.b, 1f);
		RectTransform facebookButtonRect = FacebookButtonGameObject.GetComponent<RectTransform>();
		facebookButtonRect.anchoredPosition3D = new Vector3(facebookButtonRect.anchoredPosition3D.x, -205f, facebookButtonRect.anchoredPosition3D.z);
	}

	private void Reset_HelpImage ()
	{
		// Only alpha is reset. Whether the hint is visible is governed by SetActive in CloseMenu
		// and ShowHintMenu.
		Image helpImageImage = HelpImageGameObject.GetComponent<Image> ();
		helpImageImage.color = new Color (helpImageImage.color.r, helpImageImage.color.g, helpImageImage.color.b, 1f);
	}

	private void Reset_CurrentScore ()
	{
		CurrentScore_ThousandsDigit.color = new Color (CurrentScore_ThousandsDigit.color.r, CurrentScore_ThousandsDigit.color.g, CurrentScore_ThousandsDigit.color.b, 1f);
		CurrentScore_HundredsDigit.color = new Color (CurrentScore_HundredsDigit.color.r, CurrentScore_HundredsDigit.color.g, CurrentScore_HundredsDigit.color.b, 1f);
		CurrentScore_TensDigit.color = new Color (CurrentScore_TensDigit.color.r, CurrentScore_TensDigit.color.g, CurrentScore_TensDigit.color.b, 1f);
		CurrentScore_Digit.color = new Color (CurrentScore_Digit.color.r, CurrentScore_Digit.color.g, CurrentScore_Digit.color.b, 1f);

		// Each digit has its own RectTransform, so all four are moved to the off-screen y of 410
		// one at a time.
		RectTransform currentScoreRect = CurrentScore_ThousandsDigit.gameObject.GetComponent<RectTransform> ();
		currentScoreRect.anchoredPosition3D = new Vector3(currentScoreRect.anchoredPosition3D.x, 410f, currentScoreRect.anchoredPosition3D.z);

		currentScoreRect = CurrentScore_HundredsDigit.gameObject.GetComponent<RectTransform>();
		currentScoreRect.anchoredPosition3D = new Vector3(currentScoreRect.anchoredPosition3D.x, 410f, currentScoreRect.anchoredPosition3D.z);

		currentScoreRect = CurrentScore_TensDigit.gameObject.GetComponent<RectTransform>();
		currentScoreRect.anchoredPosition3D = new Vector3(currentScoreRect.anchoredPosition3D.x, 410f, currentScoreRect.anchoredPosition3D.z);

		currentScoreRect = CurrentScore_Digit.gameObject.GetComponent<RectTransform>();
		currentScoreRect.anchoredPosition3D = new Vector3(currentScoreRect.anchoredPosition3D.x, 410f, currentScoreRect.anchoredPosition3D.z);
	}
	
	private void Reset_Highscore ()
	{
		Highscore_ThousandsDigit.color = new Color (Highscore_ThousandsDigit.color.r, Highscore_ThousandsDigit.color.g, Highscore_ThousandsDigit.color.b, 1f);
		Highscore_HundredsDigit.color = new Color (Highscore_HundredsDigit.color.r, Highscore_HundredsDigit.color.g, Highscore_HundredsDigit.color.b, 1f);
		Highscore_TensDigit.color = new Color (Highscore_TensDigit.color.r, Highscore_TensDigit.color.g, Highscore_TensDigit.color.b, 1f);
		Highscore_Digit.color = new Color (Highscore_Digit.color.r, Highscore_Digit.color.g, Highscore_Digit.color.b, 1f);
		// The cup image resets and moves with the highscore digits, so it fades and slides as part
		// of that row.
		Highscore_Cup.color = new Color (Highscore_Cup.color.r, Highscore_Cup.color.g, Highscore_Cup.color.b, 1f);
		
		RectTransform highscoreRect = Highscore_ThousandsDigit.gameObject.GetComponent<RectTransform> ();
		highscoreRect.anchoredPosition3D = new Vector3(highscoreRect.anchoredPosition3D.x, 320f, highscoreRect.anchoredPosition3D.z);
		
		highscoreRect = Highscore_HundredsDigit.gameObject.GetComponent<RectTransform>();
		highscoreRect.anchoredPosition3D = new Vector3(highscoreRect.anchoredPosition3D.x, 320f, highscoreRect.anchoredPosition3D.z);
		
		highscoreRect = Highscore_TensDigit.gameObject.GetComponent<RectTransform>();
		highscoreRect.anchoredPosition3D = new Vector3(highscoreRect.anchoredPosition3D.x, 320f, highscoreRect.anchoredPosition3D.z);
		
		highscoreRect = Highscore_Digit.gameObject.GetComponent<RectTransform>();
		highscoreRect.anchoredPosition3D = new Vector3(highscoreRect.anchoredPosition3D.x, 320f, highscoreRect.anchoredPosition3D.z);

		highscoreRect = Highscore_Cup.gameObject.GetComponent<RectTransform>();
		highscoreRect.anchoredPosition3D = new Vector3(highscoreRect.anchoredPosition3D.x, 320f, highscoreRect.anchoredPosition3D.z);
	}






	// FadeCallbacks for iTween

	private void Fade_BackgroundImage (float newFloat)
	{
		// Fade_ callbacks receive the value iTween interpolates (1→0 or 0→1). They keep the RGB
		// channels and replace only alpha.
		Image backgroundImage = BackgroundGameObject.GetComponent<Image> ();
		backgroundImage.color = new Color (backgroundImage.color.r, backgroundImage.color.g, backgroundImage.color.b, newFloat);
	}

	private void Fade_Logo (float newFloat)
	{
		Image logoImage = LogoGameObject.GetComponent<Image> ();
		logoImage.color = new Color (logoImage.color.r, logoImage.color.g, logoImage.color.b, newFloat);
	}

	private void Fade_PlayButton (float newFloat)
	{
		Image playButtonImage = PlayButtonGameObject.GetComponent<Image> ();
		playButtonImage.color = new Color (playButtonImage.color.r, playButtonImage.color.g, playButtonImage.color.b, newFloat);
	}

	private void Fade_AudioToggle (float newFloat)
	{
		// Children are looked up again on every tween update, so graphics added under the toggle
		// fade as well.
		Image[] audioToggleImages = AudioToggleGameObject.GetComponentsInChildren<Image> ();
		foreach (Image image in audioToggleImages) {
			image.color = new Color (image.color.r, image.color.g, image.color.b, newFloat);
		}
	}

	private void Fade_FacebookButton (float newFloat)
	{
		Image facebookButtonImage = FacebookButtonGameObject.GetComponent<Image> ();
		facebookButtonImage.color = new Color (facebookButtonImage.color.r, facebookButtonImage.color.g, facebookButtonImage.color.b, newFloat);
	}

	private void Fade_HintImage (float newFloat)
	{
		Image helpImageImage = HelpImageGameObject.GetComponent<Image> ();
		helpImageImage.color = new Color (helpImageImage.color.r, helpImageImage.color.g, helpImageImage.color.b, newFloat);
	}
	
	private void Fade_CurrentScore (float newFloat)
	{
		CurrentScore_ThousandsDigit.color = new Color (CurrentScore_ThousandsDigit.color.r, CurrentScore_ThousandsDigit.color.g, CurrentScore_ThousandsDigit.color.b, newFloat);
		CurrentScore_HundredsDigit.color = new Color (CurrentScore_HundredsDigit.color.r, CurrentScore_HundredsDigit.color.g, CurrentScore_HundredsDigit.color.b, newFloat);
		CurrentScore_TensDigit.color = new Color (CurrentScore_TensDigit.color.r, CurrentScore_TensDigit.color.g, CurrentScore_TensDigit.color.b, newFloat);
		CurrentScore_Digit.color = new Color (CurrentScore_Digit.color.r, CurrentScore_Digit.color.g, CurrentScore_Digit.color.b, newFloat);
	}
	
	private void Fade_Highscore (float newFloat)
	{
		Highscore_ThousandsDigit.color = new Color (Highscore_ThousandsDigit.color.r, Highscore_ThousandsDigit.color.g, Highscore_ThousandsDigit.color.b, newFloat);
		Highscore_HundredsDigit.color = new Color (Highscore_HundredsDigit.color.r, Highscore_HundredsDigit.color.g, Highscore_HundredsDigit.color.b, newFloat);
		Highscore_TensDigit.color = new Color (Highscore_TensDigit.color.r, Highscore_TensDigit.color.g, Highscore_TensDigit.color.b, newFloat);
		Highscore_Digit.color = new Color (Highscore_Digit.color.r, Highscore_Digit.color.g, Highscore_Digit.color.b, newFloat);
		Highscore_Cup.color = new Color (Highscore_Cup.color.r, Highscore_Cup.color.g, Highscore_Cup.color.b, newFloat);
	}

	/// <summary>
	/// Move_ callbacks set only the anchored y and keep x and z. For example, halfway through the
	/// logo tween it sits at y = 260, midway between 440 and 80.
	/// </summary>
	private void Move_Logo (float newFloat)
	{
		RectTransform logoRect = LogoGameObject.GetComponent<RectTransform>();
		logoRect.anchoredPosition3D = new Vector3(logoRect.anchoredPosition3D.x, newFloat, logoRect.anchoredPosition3D.z);
	}

	private void Move_PlayButton (float newFloat)
	{
		RectTransform playButtonRect = PlayButtonGameObject.GetComponent<RectTransform>();
		playButtonRect.anchoredPosition3D = new Vector3(playButtonRect.anchoredPosition3D.x, newFloat, playButtonRect.anchoredPosition3D.z);
	}

	private void Move_AudioToggle (float newFloat)
	{
		RectTransform audioToggleRect = AudioToggleGameObject.GetComponent<RectTransform>();
		audioToggleRect.anchoredPosition3D = new Vector3(audioToggleRect.anchoredPosition3D.x, newFloat, audioToggleRect.anchoredPosition3D.z);
	}

	private void Move_FacebookButton (float newFloat)
	{
		RectTransform facebookButtonRect = FacebookButtonGameObject.GetComponent<RectTransform>();
		facebookButtonRect.anchoredPosition3D = new Vector3(facebookButtonRect.anchoredPosition3D.x, newFloat, facebookButtonRect.anchoredPosition3D.z);
	}
	
	
	/// <summary>
	/// Moves all four current-score digits to the same y, so the row travels as a unit.
	/// </summary>
	private void Move_CurrentScore (float newFloat)
	{
		RectTransform currentScoreRect = CurrentScore_ThousandsDigit.gameObject.GetComponent<RectTransform> ();
		currentScoreRect.anchoredPosition3D = new Vector3(currentScoreRect.anchoredPosition3D.x, newFloat, currentScoreRect.anchoredPosition3D.z);
		
		currentScoreRect = CurrentScore_HundredsDigit.gameObject.GetComponent<RectTransform>();
		currentScoreRect.anchoredPosition3D = new Vector3(currentScoreRect.anchoredPosition3D.x, newFloat, currentScoreRect.anchoredPosition3D.z);
		
		currentScoreRect = CurrentScore_TensDigit.gameObject.GetComponent<RectTransform>();
		currentScoreRect.anchoredPosition3D = new Vector3(currentScoreRect.anchoredPosition3D.x, newFloat, currentScoreRect.anchoredPosition3D.z);
		
		currentScoreRect = CurrentScore_Digit.gameObject.GetComponent<RectTransform>();
		currentScoreRect.anchoredPosition3D = new Vector3(currentScoreRect.anchoredPosition3D.x, newFloat, currentScoreRect.anchoredPosition3D.z);
	}

	private void Move_Highscore (float newFloat)
	{
		RectTransform highscoreRect = Highscore_ThousandsDigit.gameObject.GetComponent<RectTransform> ();
		highscoreRect.anchoredPosition3D = new Vector3(highscoreRect.anchoredPosition3D.x, newFloat, highscoreRect.anchoredPosition3D.z);
		
		highscoreRect = Highscore_HundredsDigit.gameObject.GetComponent<RectTransform>();
		highscoreRect.anchoredPosition3D = new Vector3(highscoreRect.anchoredPosition3D.x, newFloat, highscoreRect.anchoredPosition3D.z);
		
		highscoreRect = Highscore_TensDigit.gameObject.GetComponent<RectTransform>();
		highscoreRect.anchoredPosition3D = new Vector3(highscoreRect.anchoredPosition3D.x, newFloat, highscoreRect.anchoredPosition3D.z);
		
		highscoreRect = Highscore_Digit.gameObject.GetComponent<RectTransform>();
		highscoreRect.anchoredPosition3D = new Vector3(highscoreRect.anchoredPosition3D.x, newFloat, highscoreRect.anchoredPosition3D.z);
		
		highscoreRect = Highscore_Cup.gameObject.GetComponent<RectTransform>();
		highscoreRect.anchoredPosition3D = new Vector3(highscoreRect.anchoredPosition3D.x, newFloat, highscoreRect.anchoredPosition3D.z);
	}



	/// <summary>
	/// Shows the interstitial on every StartNewGame except the first one.
	/// </summary>
	private void ShowAdvertisement ()
	{
		if (_firstGame) {
			_firstGame = false;
		} else {
			AATKitBinding.ShowPlacement(interstitialId);
		}
	}

	/// <summary>
	/// CloseMenu resets the UI first, then the ad is shown, then the spawner, cat flag, podium,
	/// background and score are reset. The spawner is reset before it is reactivated, so it resumes
	/// from a clean state.
	/// </summary>
	private void StartNewGame ()
	{
		CloseMenu ();
		ShowAdvertisement ();
		_newHighscore = false;
		SpawnScript.Instance.Reset ();
		SpawnScript.Instance.gameObject.SetActive (true);
		CatScript.IsLost = false;
		Podest.Instance.Reset ();
		BackgroundManager.Instance.Reset ();
		ScoreManager.Instance.ResetScore ();
	}

	/// <summary>
	/// When resetBackground is false, the background keeps its current alpha. ShowHintMenu uses
	/// this to keep the dimmed backdrop behind the hint.
	/// </summary>
	private void CloseMenu (bool resetBackground = true)
	{
		Reset_Logo ();
		Reset_CurrentScore ();
		Reset_Highscore ();
		Reset_PlayButton ();
		Reset_FacebookButton ();
		Reset_AudioToggle ();
		Reset_HelpImage ();
		if (resetBackground) {
			Reset_BackgroundImage ();
		}

		// be sure help menu is switched off
		HelpButtonGameObject.SetActive (false);
		HelpImageGameObject.SetActive (false);
		// Both menu flags are cleared on every close, so ShowMenu reads false during play.
		_showMenu = false;
		_showGameOverMenu = false;
	}


	// Button Handlers

	public void HandlePlayButtonPushed ()
	{
		PlayButtonPushedSound ();
		Button button = PlayButtonGameObject.GetComponent<Button> ();
		// The play button stays disabled until Reset_PlayButton runs in CloseMenu, which blocks a
		// second press during the fade.
		button.interactable = false;

		// The first press shows the hint and clears _showHint. Later presses fade out the
		// game-over menu, whose completion starts the round.
		if (_showHint) {
			ShowHintMenu ();
			_showHint = false;
		} else {
			CloseGameOverMenuAnimation ();
		}
		
	}

	public void HandleAudioTogglePushed ()
	{
		PlayButtonPushedSound ();
		// Acts only when the toggle state differs from the stored one, so repeated callbacks with
		// no change do nothing. Unmuting restarts the background music at volume 0.25.
		if (_audioToggle.isOn != _soundMuted) {
			_soundMuted = _audioToggle.isOn;
			if (_soundMuted) {
				AudioPlayer.GetInstance().DisableSounds ();
			} else {
				AudioPlayer.GetInstance ().EnableSounds ();
				AudioPlayer.GetInstance ().PlayTrack ("backgroundMusic", true, 0.25f);
			}
			// save audioToggle settings
			PlayerPrefs.SetInt("soundMuted", Convert.ToInt32(_soundMuted));
		}
	}

	public void HandleFacebookButtonPushed ()
	{
		PlayButtonPushedSound ();

		// The share text uses the score of the round just finished, for example "New Score: 42 Try
		// to beat me".
		var statusMessage = "New Score: " + ScoreManager.Instance.Score + " Try to beat me";
		var caption = "New Score";

		var parameters = new Dictionary<string,object>()
		{
			{ "link", "http://goo.gl/38oMCm" },
			{ "name", "Cat-A-Pult" },
			{ "picture", "http://www.game-studio.example/wp-content/uploads/cat-a-pult_240.png" },
			{ "caption", caption },
			{ "description", statusMessage }
		};
		// Passes the dictionary to the share dialog. Its result is not handled here.
		FacebookCombo.showFacebookShareDialog(parameters);
	}

	public void HelpButtonPushed ()
	{
		PlayButtonPushedSound ();
		Button button = HelpButtonGameObject.GetComponent<Button> ();
		button.interactable = false;
		// Cancels the pending timed close so the timer cannot start a second fade and a second
		// StartNewGame.
		CancelInvoke ("Invoke_CloseHintMenuAnimation");
		CloseHintMenuAnimation ();
	}

	/// <summary>
	/// Resets every element to its off-screen start and marks the menu as shown. No animation runs
	/// here, so callers play OpenStartMenuAnimation afterwards, as Start does.
	/// </summary>
	public void ShowStartMenu ()
	{
		CloseMenu ();
		SpawnScript.Instance.gameObject.SetActive (false);
		_showMenu = true;
	}
		
	private void ShowHintMenu ()
	{
		// Keeps the background's alpha, activates the hint and its button, and schedules the
		// automatic close after HintTimer seconds.
		CloseMenu (false);
		HelpButtonGameObject.SetActive (true);
		HelpImageGameObject.SetActive (true);
		Invoke ("Invoke_CloseHintMenuAnimation", HintTimer);
	}

	/// <summary>
	/// Writes the score digits before the slide-in, so the numbers are already correct as they move
	/// in. _showMenu is set now, and again when the animation completes.
	/// </summary>
	public void ShowGameOverMenu ()
	{
		CloseMenu ();
		SpawnScript.Instance.gameObject.SetActive (false);
		ShowCurrentScore ();
		ShowHighscore ();
		_showMenu = true;
		OpenGameOverMenuAnimation ();
	}


	// Settings at the Start

	private void InitializeAudioSettings ()
	{
		// Defaults to sound on. The toggle reference is cached for HandleAudioTogglePushed.
		_soundMuted = false;
		_audioToggle = AudioToggleGameObject.GetComponent<Toggle> ();
		// load saved setting from Settings menu
		if (PlayerPrefs.HasKey ("soundMuted")) {
			// The setting is stored as 0 or 1. Any nonzero value reads as muted.
			_soundMuted = Convert.ToBoolean (PlayerPrefs.GetInt ("soundMuted"));
			_audioToggle.isOn = _soundMuted;
			if (_soundMuted) {
				AudioPlayer.GetInstance ().DisableSounds ();
			} else {
				AudioPlayer.GetInstance ().EnableSounds ();
				AudioPlayer.GetInstance ().PlayTrack ("backgroundMusic", true, 0.25f);
			}
		} else {
			// turn on Audio if its the first game.
			_audioToggle.isOn = _soundMuted;
			// On first launch, "unmuted" (0) is saved, so later starts take the branch above.
			PlayerPrefs.SetInt ("soundMuted", Convert.ToInt32 (_soundMuted));
			AudioPlayer.GetInstance ().EnableSounds ();
			AudioPlayer.GetInstance ().PlayTrack ("backgroundMusic", true, 0.25f);
		}
	}

	private void InitializeFlurryAnaltytics ()
	{
		// Starts an analytics session with the Android key constant.
		FlurryAnalytics.startSession(flurryAndroidKey, false);
	}

	private void InitializeFacebook ()
	{
		FacebookCombo.init ();
		// Every completed graph request result is logged through Utils.logObject. The handler is
		// added on each call to this method.
		FacebookManager.graphRequestCompletedEvent += result => Utils.logObject( result );
	}

	private IEnumerator Coroutine_InitializeAdvertisment () 
	{
		// Ad setup waits until the end of the first frame. Any exception is logged instead of
		// thrown, so the menu keeps working without ads.
		yield return new WaitForEndOfFrame();

		try {
			AATKitBinding.Init(gameObject.name);
			AATKitBinding.ConfigureNetworks();
			AATKitBinding.EnablePromo();
			// Creates a fullscreen placement under interstitialId and keeps it reloading, so
			// ShowPlacement has an ad ready in later rounds.
			AATKitBinding.CreatePlacement(interstitialId, AATKitBinding.PlacementSize.Fullscreen);
			AATKitBinding.StartPlacementAutoReload(interstitialId);	
			
		} catch(Exception e) {
			Debug.LogError(e);
		}
	}

	// Timers (Invokes)

	private void Invoke_CloseHintMenuAnimation ()
	{
		// Timer target named in ShowHintMenu's Invoke and HelpButtonPushed's CancelInvoke, so
		// those strings must match this name.
		CloseHintMenuAnimation ();
	}




	#region GameCenter

	private void InitializeGameCenter ()
	{
		// Authentication is requested only if the local user is not already signed in. The result
		// arrives in ProcessAuthentication.
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate(ProcessAuthentication);
		}
	}

	/// <summary>
	/// Records whether sign-in succeeded. ReportScore reads this flag.
	/// </summary>
	private void ProcessAuthentication (bool success) {
		if (success) {
			_loggedIntoGameCenter = true;
		} else {
			_loggedIntoGameCenter = false;
		}
	}

	private void ReportScore ()
	{
		// Reports the stored highscore to the "Highscore" leaderboard, and only after a successful
		// sign-in.
		if (_loggedIntoGameCenter) {
			Social.ReportScore (ScoreManager.Instance.Highscore, "Highscore", ScoreReported);
		}
	}

	private void ScoreReported (bool success)
	{

	}



	#endregion GameCenter

	#region Facebook

	private void Facebook_CompletionHandler (string error, object result)
	{
		// A non-null error is logged as an error. Otherwise the result object is logged.
		if (error != null) {
			Debug.LogError(error);
		} else {
			Utils.logObject (result);
		}
	}

	#endregion Facebook

	// Sounds

	private void PlayButtonPushedSound ()
	{
		// Shared click sound played by every button handler at full volume.
		AudioPlayer.GetInstance ().PlaySound ("buttonPushed", 1f);
	}
}
