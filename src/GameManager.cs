/*
 * Spawns rows of block prefabs under a bar that moves up on each unpaused physics step. It also
 * tracks which prefab sits first in each of five spawn columns and picks the next ball's color
 * from those first entries. generateItems fills the column lists that MakeNextColor reads. The
 * score sets the tier that chooses prefabs, empty gaps and the delay before the next ball shows.
 * Pause and game over share the paused flag that stops FixedUpdate, and game over keeps the best
 * score and a rate-prompt counter in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Awake keeps the first instance here and destroys the GameObject of any later one.
	/// </summary>
	public static GameManager Instance;
	private int currentballs;
	int tempballcount;
	int mover;

	void Awake ()
	{
		if (Instance == null)
			Instance = this;
		else if (Instance != null)
			Destroy(gameObject);
		// With mover at 1, movestep % mover is always 0, so every unpaused physics step starts a
		// Dropbar move.
		mover = 1;
	}

	public GameObject Dropbar;
	public GameObject ratePanel;
	public GameObject[] spawnpoints;
	public GameObject[] items;
	public GameObject[] balls;
    public int bC = 0;
    public int bC1 = 0;
    public int bC2 = 0;
    public int bC3 = 0;
    public int bC4 = 0;
	/// <summary>
	/// There is one list per spawn point index, 0 to 4, holding in order the item indexes spawned
	/// there; MakeNextColor reads only entry 0.
	/// </summary>
	public List<int> listOfBlocks = new List<int>();
	public List<int> listOfBlocks1 = new List<int>();
	public List<int> listOfBlocks2 = new List<int>();
	public List<int> listOfBlocks3 = new List<int>();
	public List<int> listOfBlocks4 = new List<int>();
	public Image nextBallSprite;
    public int nextBallNum = 0;
    public List<int> listOfColors = new List<int>();

	int itemindex = 0;
	int maxballs = 1;
	public bool isgameover;
	public bool paused = false;

	int movestep;
	int lastRangeNum = 0;
	int rangeRandomNum;

	int score;
    int best;
    int move;
    /// <summary>
    /// This is the delay in seconds that ShowNextBall waits before revealing the next ball;
    /// generateItems lowers it from 1 to 0.6 as the score tier rises.
    /// </summary>
    float time = 0f;

    public Text scoretext;
    public Text besttext;
    public Text finalscoreText;
	public GameObject menuPanel;
    public GameObject pausePanel;
    public GameObject adButton;
    bool firstMove = false;
    public bool stopBall = false;
    public bool end;
    float emptyChance = 0;
    
	void Start ()
	{
        // If the lists are still empty here, MakeNextColor settles on ball 0.
        MakeNextBall();
        MakeNextColor();
		emptyChance = 0;
        Advertisements.Instance.HideBanner();
        Application.targetFrameRate = 60;
        // Score is 0 and emptyChance was just reset, so Random.Range(0, 100) >= 0 always holds and
        // every spawn point gets items[0].
        generateItems ();
		best = PlayerPrefs.GetInt("Best", 0);
		scoretext.text = score.ToString();
	}
    private void Update()
    {
        if (menuPanel.activeSelf == true)
        {
            // The ad button stays hidden once the "ads" preference equals 4, the same value
            // Gameover checks to skip ads.
            if (PlayerPrefs.GetInt("ads") != 4)
            {
                adButton.SetActive(true);
            }
            else
            {
                adButton.SetActive(false);
            }
        }

    }
    /// <summary>
    /// A white sprite and stopBall mark the gap while the color is chosen; ShowNextBall clears
    /// stopBall at its end.
    /// </summary>
    public void MakeNextBall()
	{
		nextBallSprite.color = Color.white;
		stopBall = true;
		StartCoroutine(ShowNextBall());

	}
	IEnumerator ShowNextBall()
	{
		yield return new WaitForSeconds (.1f);
		MakeNextColor ();
		// The total wait shrinks with score, e.g. 0.1 + 1 + 0.1 seconds at the lowest tier versus
		// 0.1 + 0.6 + 0.1 at 1000 or more.
		yield return new WaitForSeconds (time);
		nextBallSprite.color = balls [nextBallNum].GetComponent<SpriteRenderer> ().color;
		yield return new WaitForSeconds(.1f);
		stopBall = false;
	}
	/// <summary>
	/// Builds the candidates from the first entry of each column list and copies each one into its
	/// bC field.
	/// </summary>
	public void MakeNextColor()
	{
        listOfColors.Clear();
        if (listOfBlocks.Count > 0)
        {
            bC = listOfBlocks[0];
            listOfColors.Add(listOfBlocks[0]);
        }
        if (listOfBlocks1.Count > 0)
        {
            bC1 = listOfBlocks1[0];
            listOfColors.Add(listOfBlocks1[0]);
        }
        if (listOfBlocks2.Count > 0)
        {
            bC2 = listOfBlocks2[0];
            listOfColors.Add(listOfBlocks2[0]);
        }
        if (listOfBlocks3.Count > 0)
        {
            bC3 = listOfBlocks3[0];
            listOfColors.Add(listOfBlocks3[0]);
        }
        if (listOfBlocks4.Count > 0)
        {
            bC4 = listOfBlocks4[0];
            listOfColors.Add(listOfBlocks4[0]);
        }

        // Exactly one candidate is used as is, and none falls back to ball 0.
        if (listOfColors.Count < 2 && listOfColors.Count > 0)
        {
            nextBallNum = listOfColors[0];
        }
        else if(listOfColors.Count < 1)
        {
            nextBallNum = 0;
        }
        else
        {
            // The int upper bound is excluded, so every entry can be drawn; duplicates weight the
            // draw, e.g. first entries 2, 2 and 5 give ball 2 two chances in three.
            nextBallNum = listOfColors[Random.Range(0, listOfColors.Count)];
        }
        
    }

	public void FixedUpdate(){
		if (!paused) {
			movestep++;
			if (movestep % mover == 0) {
				// Each move raises the bar by 0.03 units over half a second.
				iTween.MoveBy (Dropbar, iTween.Hash ("y", .03f,
				 "time", .5f, "looptype", iTween.LoopType.none, "easeType", iTween.EaseType.easeOutQuad));
                firstMove = true;
				move++;
			}
		
		// Every 979 moves a new row spawns. A score below 1 is lifted to 15 for that row alone, so it
		// uses the 11 to 100 tier and the player's score stays as earned.
		if (move == 979) {
            if (score < 1)
            {
                score = 15;
                generateItems ();
                score = 0;
            }
            else
            {
                Invoke ("generateItems", -0.01f);
            }
			move = 0;
		
		}
        
		}
	}
	public void AddMore()
	{
		Invoke ("generateItems", -0.01f);
	}
	void generateItems ()
	{
		for (int i = 0; i < spawnpoints.Length; i ++)
		{

			Quaternion spawnRotation = Quaternion.Euler(new Vector3(0f,0f,0f));
            // emptyChance is a percent chance to leave this spawn point empty, e.g. 17 leaves
            // about 17 of 100 points empty. It is raised inside the branch below, so a tier change
            // only takes effect from the next spawn point.
            if (Random.Range(0, 100) >= emptyChance)
            {
                // Below 11 only items[0] is used; each higher tier widens the prefab range by one
                // and shortens time.
                if (score >= 11 && score < 100)
                {
                    time = .9f;
                    // getrandomnum excludes its upper bound, so this tier draws items[0] to
                    // items[Length - 4], and only the 1000+ tier reaches every prefab.
                    itemindex = getrandomnum(0, items.Length - 3);
                    maxballs = 2;
					emptyChance = 17;
                }
                else if (score >= 100 && score < 400)
                {
                    time = .8f;
                    itemindex = getrandomnum(0, items.Length - 2);
                    // Int Random.Range excludes the max, so this always yields 2; the next tier
                    // yields 2 or 3, and the top tier always 3.
                    maxballs = Random.Range(2, 3);
                    emptyChance = 15;
                }
                else if (score >= 400 && score < 1000)
                {
                    time = .7f;
                    itemindex = getrandomnum(0, items.Length - 1);
                    maxballs = Random.Range(2, 4);
                    emptyChance = 10;
                }
                else if (score >= 1000)
                {
                    time = .6f;
                    itemindex = getrandomnum(0, items.Length);
                    maxballs = Random.Range(3, 4);
                    emptyChance = 5;
                }
                else
                {
                    // maxballs and emptyChance keep their last values here, so at first they stay
                    // 1 and 0.
                    time = 1f;
                    itemindex = 0;
                }

                GameObject blocks = Instantiate(items[itemindex], spawnpoints[i].transform.position, spawnRotation);
                blocks.transform.SetParent(Dropbar.transform);
                

                // Spawn points past index 4 still get a block, but no list records it.
                switch (i)
                {
                    case 4:
                        listOfBlocks4.Add(itemindex);
                        break;
                    case 3:
                        listOfBlocks3.Add(itemindex);
                        break;
                    case 2:
                        listOfBlocks2.Add(itemindex);
                        break;
                    case 1:
                        listOfBlocks1.Add(itemindex);
                        break;
                    case 0:
                        listOfBlocks.Add(itemindex);
                        break;
                }
                if (blocks.GetComponent<CircleBoost>() != null)
                {
                    // The max is excluded, e.g. maxballs 2 gives a life of 30 to 47.
                    blocks.GetComponent<CircleBoost>().lifevalue = Random.Range(maxballs * 15, maxballs * 24);
                }
            }
		}
	}
	/// <summary>
	/// lastRangeNum is shared by all calls, so consecutive draws never repeat a value and the first
	/// draw is never 0. The range must hold at least two values for the loop to end.
	/// </summary>
	int getrandomnum(int min, int max)
	{

		do {
			rangeRandomNum = Random.Range (min, max);
		} while(lastRangeNum == rangeRandomNum);
		
		lastRangeNum = rangeRandomNum; 
		
		return lastRangeNum;
	}
	public void addscore()
	{
		score++;
		scoretext.text = score.ToString ();
	}

	/// <summary>
	/// Static freezes every tagged ball and Dynamic releases it; paused also halts the bar in
	/// FixedUpdate.
	/// </summary>
	public void pauseGame (bool yN)
	{

		pausePanel.SetActive(yN);
		paused = yN;

		foreach (GameObject ballend in GameObject.FindGameObjectsWithTag ("Ball")) 
		{
			if (yN) {
				ballend.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
			} else {
				ballend.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;	
			}

		}
	}
	public void continueGame()
	{
		// Reloading the active scene restarts the round from the scene's setup.
		SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
	}
	public void clickHomebutton()
	{
		SceneManager.LoadScene ("start");
	}
	void hidemenu ()
	{

		menuPanel.SetActive(false);
	}
	public void RateUs ()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.weltevel.idlecolordrum");
		// 5 is above the range Gameover counts in, so after rating the prompt stops appearing.
		PlayerPrefs.SetInt ("rater", 5);
		CloseRate ();
	}
	public void CloseRate()
	{
		ratePanel.SetActive (false);
	}
	// game over
	public void Gameover()
	{
		// end makes the body run once per round, however many callers report game over.
		if (!end )
		{
			end = true;
			foreach (GameObject ballend in GameObject.FindGameObjectsWithTag ("Ball")) 
			{
				Destroy (ballend);
				
			}
			paused = true;

			// Ads are skipped when "ads" is 4 or when this game over opens the rate panel instead.
			if (PlayerPrefs.GetInt ("ads") != 4 && PlayerPrefs.GetInt ("rater") != 4) 
			{
				Advertisements.Instance.ShowInterstitial (null);
                Advertisements.Instance.ShowBanner(BannerPosition.BOTTOM, BannerType.SmartBanner);

            }
			// "rater" rises by one per game over, 0 to 4, so on every fifth game over the panel
			// opens and the counter returns to 0.
			if (PlayerPrefs.GetInt ("rater") == 4) 
			{
				ratePanel.SetActive (true);
				PlayerPrefs.SetInt ("rater", 0);
			} else if (PlayerPrefs.GetInt ("rater") < 4) {
				PlayerPrefs.SetInt ("rater", (PlayerPrefs.GetInt ("rater") + 1));
			}
				besttext.text = ("Best Score: " + best.ToString());
				finalscoreText.text = ("Your Score: " + score.ToString());
			
				menuPanel.SetActive (true);
				isgameover = true;
			// The best text was set to the old best above and is rewritten only for a new record,
			// the sole case that saves it and submits it to the leaderboard.
			if (score > best) {	
				best = score;
                PlayerPrefs.SetInt ("Best", best);
				besttext.text = ("Best Score: " + best.ToString());
				GameServices.Instance.SubmitScore (best, LeaderboardNames.score, null);
			}
			
		}
	}
}
