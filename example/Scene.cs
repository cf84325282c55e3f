/*
 * Builds the game's scene in code, as the engine would load it, and plays the host's part: typed
 * commands become pointer presses, clicks, focus changes and frames.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
	private static GameObject _root;
	private static GameObject _canvas;

	/// <summary>The splash (unless left out), then the scene, built inactive and activated whole.</summary>
	public static void Build(bool splash = true)
	{
		Host.Clear();
		if (splash)
		{
			new GameObject("Splash").AddComponent<SplashDelay>();
		}
		_root = new GameObject("Scene");
		_root.SetActive(false);
		_canvas = Make("Canvas", _root, 0, 0);

		GameObject camera = Make("Main Camera", _root, 0, 0, typeof(Camera));
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		camera.GetComponent<Camera>().orthographicSize = 5;

		GameObject prefabs = Make("Prefabs", _root, 0, 0);
		prefabs.SetActive(false);
		GameObject cat = Make("Cat", prefabs, 0, 0, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(CatScript));
		cat.tag = "Cat";
		cat.GetComponent<Rigidbody2D>().mass = 5;
		cat.GetComponent<Rigidbody2D>().freezeRotation = true;
		cat.GetComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
		cat.GetComponent<CatScript>().SpriteRenderer = Sprite(Make("Sprite", cat, 0, 0), 0.6f, 0.6f);
		GameObject tile = Make("BackgroundTile", prefabs, 0, 0);
		Sprite(tile, 6, 10);

		GameObject platform = Make("Platform", camera, -2, -0.5f, typeof(BoxCollider2D), typeof(Podest));
		platform.tag = "Plattform";
		platform.layer = LayerMask.NameToLayer("Podest");
		Box(platform, 1.2f, 0.3f);
		platform.GetComponent<Podest>().MovementSmoothing = 3;
		SpawnScript spawner = Make("Spawner", platform, -2, 0, typeof(SpawnScript)).GetComponent<SpawnScript>();
		spawner.CatPrefab = cat;
		spawner.ThrowPower = 60;
		spawner.MinArrowLength = 10;
		spawner.MinMagnitude = 10;
		spawner.MaxMagnitude = 50;
		AimingArrow arrow = Make("Arrow", spawner.gameObject, -2, 0, typeof(AimingArrow)).GetComponent<AimingArrow>();
		arrow.material = new Material("Arrow");
		arrow.Length = 0.3f;
		arrow.Width = 0.1f;
		arrow.CenterOffset = 0.4f;

		GameObject podium = Make("Podium", _root, 1.5f, -1.3f, typeof(BoxCollider2D));
		podium.tag = "Podium";
		Box(podium, 1.4f, 0.4f);
		GameObject ground = Make("Ground", _root, 0, -5, typeof(BoxCollider2D));
		ground.tag = "Ground";
		Box(ground, 40, 1);

		BackgroundManager background = Make("Background", _root, 0, 0, typeof(BackgroundManager)).GetComponent<BackgroundManager>();
		background.BackgroundHeight = 10;
		background.BackgroundPrefab = tile;
		Make("Input", _root, 0, 0, typeof(InputManager));

		ScoreManager score = Make("Score", _root, 0, 0, typeof(ScoreManager)).GetComponent<ScoreManager>();
		score.ThousandDigitImage = Image("ScoreThousands", -90, 360);
		score.HundredsDigitImage = Image("ScoreHundreds", -30, 360);
		score.TensDigitImage = Image("ScoreTens", 30, 360);
		score.DigitImage = Image("ScoreDigit", 90, 360);

		MenuManager menu = Make("Menu", _root, 0, 0, typeof(MenuManager)).GetComponent<MenuManager>();
		menu.BackgroundGameObject = Image("MenuBackground", 0, 0).gameObject;
		menu.LogoGameObject = Image("Logo", 0, 440).gameObject;
		menu.PlayButtonGameObject = Button("PlayButton", 0, menu.HandlePlayButtonPushed);
		menu.FacebookButtonGameObject = Button("FacebookButton", 100, menu.HandleFacebookButtonPushed);
		menu.HelpButtonGameObject = Button("HelpButton", 0, menu.HelpButtonPushed);
		menu.HelpImageGameObject = Image("HelpImage", 0, 100).gameObject;
		GameObject toggle = UI("AudioToggle", -100, -205, typeof(Toggle));
		toggle.GetComponent<Toggle>().onValueChanged.AddListener(isOn => menu.HandleAudioTogglePushed());
		Image("AudioOn", 0, 0).transform.parent = toggle.transform;
		Image("AudioOff", 0, 0).transform.parent = toggle.transform;
		menu.AudioToggleGameObject = toggle;
		menu.CurrentScore_ThousandsDigit = Image("CurrentThousands", -90, 410);
		menu.CurrentScore_HundredsDigit = Image("CurrentHundreds", -30, 410);
		menu.CurrentScore_TensDigit = Image("CurrentTens", 30, 410);
		menu.CurrentScore_Digit = Image("CurrentDigit", 90, 410);
		menu.Highscore_Cup = Image("Cup", -100, 320);
		menu.Highscore_ThousandsDigit = Image("HighThousands", -45, 320);
		menu.Highscore_HundredsDigit = Image("HighHundreds", -15, 320);
		menu.Highscore_TensDigit = Image("HighTens", 15, 320);
		menu.Highscore_Digit = Image("HighDigit", 45, 320);

		_root.SetActive(true);
	}

	private static GameObject Make(string name, GameObject parent, float x, float y, params Type[] components)
	{
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		go.transform.parent = parent.transform;
		foreach (Type type in components)
			go.AddComponent(type);
		return go;
	}

	private static void Box(GameObject go, float width, float height)
	{
		go.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
		Sprite(go, width, height);
	}

	private static Renderer Sprite(GameObject go, float width, float height)
	{
		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		renderer.size = new Vector2(width, height);
		return renderer;
	}

	private static GameObject UI(string name, float x, float y, params Type[] components)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.parent = _canvas.transform;
		go.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(x, y, 0);
		foreach (Type type in components)
			go.AddComponent(type);
		return go;
	}

	private static Image Image(string name, float x, float y)
	{
		return UI(name, x, y, typeof(Image)).GetComponent<Image>();
	}

	private static GameObject Button(string name, float x, UnityEngine.Events.UnityAction handler)
	{
		GameObject go = UI(name, x, -205, typeof(Image), typeof(Button));
		go.GetComponent<Button>().onClick.AddListener(handler);
		return go;
	}

	/// <summary>Runs one typed command; each runs at least one frame.</summary>
	public static void Command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string verb = words.Length > 0 ? words[0] : "";
		if ((verb == "down" || verb == "move" || verb == "up") && words.Length == 3)
		{
			Host.SetPointer(Number(words[1]), Number(words[2]));
			if (verb == "down")
				Host.Press(KeyCode.Mouse0);
			if (verb == "up")
				Host.Release(KeyCode.Mouse0);
		}
		else if (verb == "click" && words.Length == 2)
		{
			GameObject target = GameObject.Find(words[1]);
			if (target == null)
				Console.WriteLine("No UI object named " + words[1]);
			else if (target.GetComponent<Button>() != null)
				target.GetComponent<Button>().Click();
			else if (target.GetComponent<Toggle>() != null)
				target.GetComponent<Toggle>().Click();
		}
		else if (verb == "back")
		{
			Host.Press(KeyCode.Escape);
			Host.Release(KeyCode.Escape);
		}
		else if (verb == "focus")
		{
			Host.Focus(true);
		}
		else if (verb == "wait" && words.Length == 2)
		{
			Host.Run(Number(words[1]) - Time.deltaTime);
		}
		else if (verb == "show")
		{
			Show();
		}
		else
		{
			Console.WriteLine("Unknown command: " + line);
			return;
		}
		Host.Frame();
	}

	private static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	private static void Show()
	{
		foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
		{
			Vector3 at = Vector3.zero;
			for (Transform t = image.transform; t is RectTransform; t = t.parent)
				at = at + ((RectTransform)t).anchoredPosition3D;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "image {0} alpha {1:0.00} at ({2:0}, {3:0}) sprite {4}", image.gameObject.name, image.color.a, at.x, at.y, image.sprite == null ? "-" : image.sprite.name));
		}
		foreach (Renderer renderer in UnityEngine.Object.FindObjectsOfType<Renderer>().Where(r => r.isVisible))
		{
			Transform parent = renderer.transform.parent;
			string name = parent == null || parent.gameObject == _root ? renderer.gameObject.name : parent.gameObject.name + "/" + renderer.gameObject.name;
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "object {0} at {1} rotation {2:0}", name, (Vector2)renderer.transform.position, renderer.transform.eulerAngles.z));
		}
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "camera height {0:0.00}", Camera.main.transform.position.y));
	}
}
