// The host's part that Unity plays: builds the scenes "start" and "game" from the objects and
// inspector values that the scripts read, then hands the player's typed input to them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class Program
{
	/// <summary>
	/// Loads "start" and runs one frame, so that the scripts' Awake and Start have run before the
	/// first status line. Each non-blank input line is then one command, followed by exactly one
	/// frame and one status line. Blank lines advance no frame, and the loop ends when ReadLine
	/// gives null at the end of input.
	/// </summary>
	static void Main()
	{
		// LoadScene looks the builder up in PlayerLoop.scenes, so the builders must be registered
		// before the first load.
		Scenes();
		SceneManager.LoadScene("start");
		PlayerLoop.Frame();
		Show();
		for (string line; (line = Console.ReadLine()) != null;)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			Do(words);
			PlayerLoop.Frame();
			Show();
		}
	}

	/// <summary>
	/// Registers builders only: each runs on every LoadScene of its name, so every load makes fresh
	/// objects and the scripts' fields point at the new ones. It is public because the tests
	/// register the scenes the same way.
	/// </summary>
	public static void Scenes()
	{
		PlayerLoop.scenes["start"] = () =>
		{
			// A new SoundManager object is built on every load of "start"; the tests expect only
			// one to remain after a reload.
			SoundManager sounds = new GameObject("SoundManager").AddComponent<SoundManager>();
			sounds.soundS = sounds.gameObject.AddComponent<AudioSource>();
			sounds.sound = new AudioClip { name = "sound" };
			sounds.click = new AudioClip { name = "click" };
			sounds.end = new AudioClip { name = "end" };
			StartMenu menu = new GameObject("StartMenu").AddComponent<StartMenu>();
			// Panels start inactive, and GameObject.Find skips inactive objects, so typed commands
			// cannot address a panel until it is shown.
			menu.setting = Hidden("Settings");
			menu.leaderButton = new GameObject("LeaderButton");
			menu.sON = new Sprite { name = "on" };
			menu.sOFF = new Sprite { name = "off" };
			menu.soundBut = new GameObject("SoundButton").AddComponent<Image>();
			// Show prints this sprite's name, so it must be set before the first frame.
			menu.soundBut.sprite = menu.sON;
			new GameObject("Social").AddComponent<Social>();
			ButtonTween play = new GameObject("PlayButton").AddComponent<ButtonTween>();
			// Pressing the button plays the click sound, and releasing it calls startgame.
			play.EventOnPointerDown.AddListener(() => SoundManager.instance.Click());
			play.EventOnPointerUp.AddListener(menu.startgame);
		};
		PlayerLoop.scenes["game"] = () =>
		{
			GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
			game.Dropbar = new GameObject("Dropbar");
			game.ratePanel = Hidden("RatePanel");
			game.menuPanel = Hidden("MenuPanel");
			game.pausePanel = Hidden("PausePanel");
			game.adButton = Hidden("AdButton");
			// Index i lines up across the three arrays: spawn point i, block template i and ball
			// template i.
			game.spawnpoints = new GameObject[5];
			game.items = new GameObject[5];
			game.balls = new GameObject[5];
			// Each ball gets its own color, so the "next" color that Show prints tells which ball
			// comes next.
			Color[] colors = { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(1, 0, 1) };
			for (int i = 0; i < 5; i++)
			{
				game.spawnpoints[i] = new GameObject("Spawn" + i);
				// Spawn points run along y = 4 from x = -2 to 2; for example, i = 0 gives (-2, 4,
				// 0) and i = 4 gives (2, 4, 0).
				game.spawnpoints[i].transform.position = new Vector3(i - 2, 4, 0);
				// The templates stay hidden, and tag searches skip inactive objects, so only
				// active copies are counted as blocks or balls.
				game.items[i] = Hidden("Block" + i);
				game.items[i].tag = "Block";
				game.items[i].AddComponent<CircleBoost>();
				game.balls[i] = Hidden("Ball" + i);
				game.balls[i].tag = "Ball";
				game.balls[i].AddComponent<SpriteRenderer>().color = colors[i];
				game.balls[i].AddComponent<Rigidbody2D>();
			}
			game.nextBallSprite = new GameObject("NextBall").AddComponent<Image>();
			game.scoretext = new GameObject("Score").AddComponent<Text>();
			game.besttext = new GameObject("BestScore").AddComponent<Text>();
			game.finalscoreText = new GameObject("YourScore").AddComponent<Text>();
			Shooter shooter = new GameObject("Shooter").AddComponent<Shooter>();
			// A launched ball starts at the shooter, so the tests expect its y to be -4.
			shooter.transform.position = new Vector3(0, -4, 0);
			shooter.guide = new GameObject("Guide");
			particlesAutoDestroy effect = new GameObject("Effect").AddComponent<particlesAutoDestroy>();
			effect.bang = effect.gameObject.AddComponent<AudioSource>();
			effect.ballDie = new AudioClip { name = "ballDie" };
			// With the clip set, each Play prints "ballDie".
			effect.bang.clip = effect.ballDie;
		};
	}

	/// <summary>
	/// The object stays in the engine's object list while inactive, so scripts can still reach it
	/// through the fields that hold it.
	/// </summary>
	static GameObject Hidden(string name)
	{
		GameObject o = new GameObject(name);
		o.SetActive(false);
		return o;
	}

	// "<Object> <method> [true|false]", "wait <seconds>", "press|release <Object>", "focus true|false".
	static void Do(string[] words)
	{
		// The first word picks the command. The seconds are parsed with the invariant culture, so
		// "0.5" reads the same under any locale.
		if (words[0] == "wait")
			PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
		else if (words[0] == "focus")
			PlayerLoop.Focus(words[1] == "true");
		else if (words[0] == "press")
			Find(words[1])?.GetComponent<IPointerDownHandler>()?.OnPointerDown(new PointerEventData());
		else if (words[0] == "release")
			Find(words[1])?.GetComponent<IPointerUpHandler>()?.OnPointerUp(new PointerEventData());
		else if (Find(words[0]) is GameObject o)
		{
			// Takes the first MonoBehaviour whose type has a public method of that name. With only
			// one word, no component matches and "No method" is printed. Every later word is
			// parsed as a bool argument, so "GameManager pauseGame true" calls pauseGame(true).
			MonoBehaviour target = o.GetComponents<MonoBehaviour>().FirstOrDefault(c => words.Length > 1 && c.GetType().GetMethod(words[1]) != null);
			if (target == null)
				Console.WriteLine("No method " + string.Join(" ", words.Skip(1)) + " on " + o.name);
			else
				target.GetType().GetMethod(words[1]).Invoke(target, words.Skip(2).Select(w => (object)bool.Parse(w)).ToArray());
		}
	}

	/// <summary>
	/// Prints a line when nothing is found and returns null, so the callers' null-conditional calls
	/// do nothing.
	/// </summary>
	static GameObject Find(string name)
	{
		GameObject o = GameObject.Find(name);
		if (o == null)
			Console.WriteLine("No object " + name);
		return o;
	}

	/// <summary>
	/// The array holds the GameManager's own lists, not copies, in column order 0 to 4.
	/// </summary>
	public static List<int>[] Columns(GameManager game) => new[] { game.listOfBlocks, game.listOfBlocks1, game.listOfBlocks2, game.listOfBlocks3, game.listOfBlocks4 };

	/// <summary>
	/// Prints one status line per frame. In "start" it shows the settings state and the sound
	/// sprite. In "game" it shows the score text, the next color, each column as [a,b], the active
	/// balls (the hidden templates are not counted), the bar height to two decimals, the active
	/// panels, and whether Effect can still be found.
	/// </summary>
	static void Show()
	{
		if (SceneManager.GetActiveScene().name == "start")
		{
			StartMenu menu = GameObject.Find("StartMenu").GetComponent<StartMenu>();
			Console.WriteLine("[start] settings " + (menu.setting.activeSelf ? "shown" : "hidden") + " | sound button " + menu.soundBut.sprite.name);
			return;
		}
		GameManager game = GameManager.Instance;
		var shown = new[] { game.menuPanel, game.pausePanel, game.ratePanel, game.adButton }.Where(p => p.activeSelf).Select(p => p.name);
		Console.WriteLine("[game] score " + game.scoretext.text + " | next " + game.nextBallSprite.color
			+ " | columns " + string.Join(" ", Columns(game).Select(c => "[" + string.Join(",", c) + "]"))
			+ " | balls " + GameObject.FindGameObjectsWithTag("Ball").Length + " | bar " + game.Dropbar.transform.position.y.ToString("0.00", CultureInfo.InvariantCulture)
			+ " | shown " + string.Join(",", shown) + " | effect " + (GameObject.Find("Effect") != null ? "on" : "gone"));
		// The best and final scores are printed only while the menu panel is shown, which the
		// tests tie to game over.
		if (game.menuPanel.activeSelf)
			Console.WriteLine("       " + game.besttext.text + " / " + game.finalscoreText.text);
	}
}
