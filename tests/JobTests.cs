// One test a job of ../shared/JOBS.md, each from example's scenes as the program loads them.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
	/// <summary>
	/// Each Load points Console at this writer and clears it, so the output assertions see only
	/// what was printed since the last Load.
	/// </summary>
	StringWriter output = new StringWriter();

	/// <summary>
	/// Reset clears the kept flags, so that LoadScene removes even kept objects such as the
	/// SoundManager. The prefs are set before the scene is built, so scripts that read them in
	/// Awake or Start see the test's values. One Frame then runs Awake and Start.
	/// </summary>
	GameManager Load(string scene, params (string key, int value)[] prefs)
	{
		Console.SetOut(output);
		output.GetStringBuilder().Clear();
		PlayerLoop.Reset();
		PlayerPrefs.DeleteAll();
		foreach (var pref in prefs)
			PlayerPrefs.SetInt(pref.key, pref.value);
		Program.Scenes();
		SceneManager.LoadScene(scene);
		PlayerLoop.Frame();
		return GameManager.Instance;
	}

	/// <summary>
	/// If the object is inactive or absent, Find gives null and the call throws, which fails the
	/// test.
	/// </summary>
	static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
	static GameObject[] Balls() => GameObject.FindGameObjectsWithTag("Ball");
	/// <summary>
	/// Hidden templates are skipped, so only active block copies count.
	/// </summary>
	static int[] Lives() => GameObject.FindGameObjectsWithTag("Block").Select(b => b.GetComponent<CircleBoost>().lifevalue).ToArray();
	static float Bar(GameManager g) => g.Dropbar.transform.position.y;

	[Fact]
	public void NextColorComesFromTheFrontOfEachColumn()
	{
		// Built without Load or a Frame, so Awake and Start never run. With every column empty,
		// the pick goes from 4 to 0; with column 2 holding [3,1], the pick is 3, its front entry;
		// once column 4 holds [2], the 100 picks give only 2 and 3.
		GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
		game.nextBallNum = 4;
		game.MakeNextColor();
		Assert.Equal(0, game.nextBallNum);
		game.listOfBlocks2.AddRange(new[] { 3, 1 });
		game.MakeNextColor();
		Assert.Equal(3, game.nextBallNum);
		game.listOfBlocks4.Add(2);
		var picks = Enumerable.Range(0, 100).Select(i => { game.MakeNextColor(); return game.nextBallNum; });
		Assert.Equal(new[] { 2, 3 }, picks.Distinct().OrderBy(n => n));
	}

	[Fact]
	public void PlayButtonRunsItsPressAndReleaseListeners()
	{
		Load("start");
		ButtonTween play = Get<ButtonTween>("PlayButton");
		// Press alone plays the click but stays in "start"; release switches at once, because
		// LoadScene here finishes within the call.
		play.OnPointerDown(null);
		Assert.Contains("Sound: click", output.ToString());
		Assert.Equal("start", SceneManager.GetActiveScene().name);
		play.OnPointerUp(null);
		Assert.Equal("game", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void PlaySpawnsTheOpeningRowAndHoldsTheFirstBall()
	{
		Load("start");
		// startgame loads "game", and the next Frame starts it: each column holds one 0 and the
		// five blocks have lives from 15 to 23.
		Get<StartMenu>("StartMenu").startgame();
		PlayerLoop.Frame();
		GameManager game = GameManager.Instance;
		Assert.Equal("game", SceneManager.GetActiveScene().name);
		Assert.Equal(new[] { 0, 0, 0, 0, 0 }, Program.Columns(game).SelectMany(c => c));
		Assert.Equal(5, Lives().Length);
		Assert.All(Lives(), life => Assert.InRange(life, 15, 23));
		Assert.Contains("Ad: hide banner", output.ToString());
		PlayerLoop.Run(1);
		// About 1.04 s after the first load, no ball is ready: the next color is still white and
		// the launch makes nothing. Some 0.2 s later the next color matches ball 0, and a launch
		// gives one ball.
		Get<Shooter>("Shooter").launchBall();
		Assert.Equal(Color.white, game.nextBallSprite.color);
		Assert.Empty(Balls());
		PlayerLoop.Run(.2f);
		Assert.Equal(game.balls[0].GetComponent<SpriteRenderer>().color, game.nextBallSprite.color);
		Get<Shooter>("Shooter").launchBall();
		Assert.Single(Balls());
	}

	[Fact]
	public void LaunchShootsOneCopyOfTheNextBallUpFromTheShooter()
	{
		GameManager game = Load("game");
		PlayerLoop.Run(1.2f);
		Shooter shooter = Get<Shooter>("Shooter");
		shooter.launchBall();
		// The second launch adds no ball. The force comes to (0, 600) because AddForce only sums
		// and transform.up is always (0,1,0) here.
		shooter.launchBall();
		GameObject ball = Assert.Single(Balls());
		Assert.Equal(game.balls[0].GetComponent<SpriteRenderer>().color, ball.GetComponent<SpriteRenderer>().color);
		Assert.InRange(ball.transform.position.x, -.2f, .2f);
		Assert.Equal(-4, ball.transform.position.y);
		Vector3 force = ball.GetComponent<Rigidbody2D>().force;
		Assert.Equal((0f, 600f), (force.x, force.y));
		Assert.False(shooter.guide.activeSelf);
	}

	[Fact]
	public void BarRisesAndRowsComeFromTheScoreTier()
	{
		GameManager game = Load("game");
		// One frame after AddMore there are 10 blocks and the bar is at 0.06, within 0.001, which
		// fits 0.03 a frame as in the pause test.
		game.AddMore();
		PlayerLoop.Frame();
		Assert.Equal(10, Lives().Length);
		Assert.Equal(.06f, Bar(game), 3);
		// No new row for 976 frames; two frames later a row appears with lives from 30 to 47. The
		// third entries of the three-long columns lie in 0 to 1, and neighbors differ.
		PlayerLoop.Run(976 * .02f);
		Assert.Equal(10, Lives().Length);
		PlayerLoop.Run(.04f);
		Assert.NotEmpty(Lives().Skip(10));
		Assert.All(Lives().Skip(10), life => Assert.InRange(life, 30, 47));
		int[] items = Program.Columns(game).Where(c => c.Count == 3).Select(c => c[2]).ToArray();
		Assert.All(items, item => Assert.InRange(item, 0, 1));
		Assert.All(items.Zip(items.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
		game.addscore();
		Assert.Equal("1", game.scoretext.text);
	}

	[Fact]
	public void ScoreCountsAndPauseHoldsBarAndBalls()
	{
		GameManager game = Load("game");
		game.addscore();
		game.addscore();
		Assert.Equal("2", game.scoretext.text);
		PlayerLoop.Run(1.2f);
		Get<Shooter>("Shooter").launchBall();
		// While paused, five frames leave the bar in place and make the ball Static. One frame
		// after unpausing, the bar is up 0.03 and the ball is Dynamic again.
		game.pauseGame(true);
		float bar = Bar(game);
		PlayerLoop.Run(.1f);
		Assert.True(game.pausePanel.activeSelf);
		Assert.Equal(bar, Bar(game));
		Assert.Equal(RigidbodyType2D.Static, Balls()[0].GetComponent<Rigidbody2D>().bodyType);
		game.pauseGame(false);
		PlayerLoop.Frame();
		Assert.False(game.pausePanel.activeSelf);
		Assert.Equal(bar + .03f, Bar(game), 3);
		Assert.Equal(RigidbodyType2D.Dynamic, Balls()[0].GetComponent<Rigidbody2D>().bodyType);
	}

	[Fact]
	public void GameoverShowsScoresStoresTheBestAndShowsAdsOnce()
	{
		// With Best at 1 and a score of 2, game over stores 2 as Best, clears the balls, submits 2
		// and shows the interstitial and the banner. A second Gameover keeps "Your Score: 2"
		// despite the third point and sets rater to 1.
		GameManager game = Load("game", ("Best", 1));
		PlayerLoop.Run(1.2f);
		Get<Shooter>("Shooter").launchBall();
		game.addscore();
		game.addscore();
		game.Gameover();
		PlayerLoop.Frame();
		Assert.Empty(Balls());
		Assert.True(game.paused);
		Assert.True(game.menuPanel.activeSelf);
		Assert.True(game.adButton.activeSelf);
		Assert.Equal("Best Score: 2", game.besttext.text);
		Assert.Equal("Your Score: 2", game.finalscoreText.text);
		Assert.Equal(2, PlayerPrefs.GetInt("Best"));
		Assert.Contains("Leaderboard: score 2", output.ToString());
		Assert.Contains("Ad: interstitial", output.ToString());
		Assert.Contains("Ad: banner", output.ToString());
		game.addscore();
		game.Gameover();
		Assert.Equal("Your Score: 2", game.finalscoreText.text);
		Assert.Equal(1, PlayerPrefs.GetInt("rater"));

		// The new Load clears the output, so these checks cover only the second game: with Best at
		// 5 and ads at 4, there is no ad button and no interstitial.
		game = Load("game", ("Best", 5), ("ads", 4));
		game.Gameover();
		PlayerLoop.Frame();
		Assert.Equal("Best Score: 5", game.besttext.text);
		Assert.False(game.adButton.activeSelf);
		Assert.DoesNotContain("Ad: interstitial", output.ToString());
	}

	[Fact]
	public void RatePanelShowsOnTheFourthGameoverUntilRated()
	{
		// With rater at 4, game over shows the rate panel, resets rater to 0 and shows no
		// interstitial. After RateUs and a restart, the next game over gives rater 5.
		GameManager game = Load("game", ("rater", 4));
		game.Gameover();
		Assert.True(game.ratePanel.activeSelf);
		Assert.Equal(0, PlayerPrefs.GetInt("rater"));
		Assert.DoesNotContain("Ad: interstitial", output.ToString());
		game.RateUs();
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details", output.ToString());
		Assert.False(game.ratePanel.activeSelf);
		game.continueGame();
		PlayerLoop.Frame();
		GameManager.Instance.Gameover();
		Assert.Equal(5, PlayerPrefs.GetInt("rater"));
	}

	[Fact]
	public void RestartReloadsTheGameAndHomeLoadsStart()
	{
		// A restart gives a new GameManager with score "0" and one entry in each column; the home
		// button then loads "start".
		GameManager game = Load("game");
		game.addscore();
		game.continueGame();
		PlayerLoop.Frame();
		Assert.Equal("game", SceneManager.GetActiveScene().name);
		Assert.NotSame(game, GameManager.Instance);
		Assert.Equal("0", GameManager.Instance.scoretext.text);
		Assert.All(Program.Columns(GameManager.Instance), c => Assert.Single(c));
		GameManager.Instance.clickHomebutton();
		PlayerLoop.Frame();
		Assert.Equal("start", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void SettingsToggleSoundAndOneSoundManagerStays()
	{
		// A sound value of 2 means muted at load. Opening settings shows the off sprite; each
		// toggle flips both the pref (0 or 2) and the mute, and closing keeps the sprite.
		Load("start", ("sound", 2));
		StartMenu menu = Get<StartMenu>("StartMenu");
		SoundManager sounds = SoundManager.instance;
		Assert.True(sounds.soundS.mute);
		menu.SetingsOnOff(true);
		Assert.True(menu.setting.activeSelf);
		Assert.Same(menu.sOFF, menu.soundBut.sprite);
		menu.SoundOnOFF();
		Assert.Contains("Sound: click", output.ToString());
		Assert.Equal((0, false), (PlayerPrefs.GetInt("sound"), sounds.soundS.mute));
		Assert.Same(menu.sON, menu.soundBut.sprite);
		menu.SetingsOnOff(false);
		Assert.False(menu.setting.activeSelf);
		Assert.Same(menu.sON, menu.soundBut.sprite);
		menu.SoundOnOFF();
		Assert.Equal((2, true), (PlayerPrefs.GetInt("sound"), sounds.soundS.mute));
		Assert.Same(menu.sOFF, menu.soundBut.sprite);
		// After a reload and two frames, the same SoundManager remains and is the only object of
		// that name.
		SceneManager.LoadScene("start");
		PlayerLoop.Run(.04f);
		Assert.Same(sounds, SoundManager.instance);
		Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), o => o.name == "SoundManager");
		sounds.Sound();
		sounds.End();
		Assert.Contains("Sound: sound (muted)", output.ToString());
		Assert.Contains("Sound: end (muted)", output.ToString());
	}

	[Fact]
	public void SocialLinksFallBackToTheWebWhenFocusStays()
	{
		Load("start");
		Social social = Get<Social>("Social");
		// The app link opens first; the web fallback comes only about a second later. Losing focus
		// stops the fallback.
		social.Facebook();
		PlayerLoop.Run(.9f);
		Assert.Contains("OpenURL: fb://profile/", output.ToString());
		Assert.DoesNotContain("www.facebook.com", output.ToString());
		PlayerLoop.Run(.1f);
		Assert.Contains("OpenURL: https://www.facebook.com/weltevel", output.ToString());
		output.GetStringBuilder().Clear();
		social.Facebook();
		PlayerLoop.Focus(false);
		PlayerLoop.Run(1);
		Assert.DoesNotContain("www.facebook.com", output.ToString());
		social.Bowling();
		Assert.Contains("OpenURL: https://itunes.apple.com/us/app/draw-bowling", output.ToString());
	}

	[Fact]
	public void EffectIsMutedBySoundAndGoneAfterFourSeconds()
	{
		// A sound value of 2 mutes the effect's source. The effect is still found at 3.9 s and
		// gone by 4.1 s, and a Load without prefs leaves it unmuted.
		Load("game", ("sound", 2));
		Assert.True(Get<particlesAutoDestroy>("Effect").bang.mute);
		PlayerLoop.Run(3.9f);
		Assert.NotNull(GameObject.Find("Effect"));
		PlayerLoop.Run(.2f);
		Assert.Null(GameObject.Find("Effect"));
		Load("game");
		Assert.False(Get<particlesAutoDestroy>("Effect").bang.mute);
	}
}
