/*
 * When the game manager allows it, launches a ball along this object's up direction, choosing the
 * prefab by the manager's next-ball index before calling MakeNextBall, and hides the aiming guide.
 */
using UnityEngine;

public class Shooter : MonoBehaviour {

    public GameObject shooter;
    public GameObject spawnSprite;
    public GameObject guide;

    public float delayTimer = 0.6f;

    float timer;
    bool canlaunch;

    int ballcount;
    
	// Use this for initialization
	void Start () {

        timer = delayTimer;

	}

    public  void launchBall()
    {
        if (GameManager.Instance.stopBall == false)
        {
            // Jitters x by up to 0.2 either way, so a shooter at x=1 spawns balls between 0.8 and
            // 1.2.
            float ballPosX = Random.Range(this.transform.position.x - 0.2f, this.transform.position.x + 0.2f);

            GameObject ball = Instantiate(GameManager.Instance.balls[GameManager.Instance.nextBallNum]);

            ball.transform.position = new Vector3(ballPosX, transform.position.y, 0);

            ball.GetComponent<Rigidbody2D>().AddForce(transform.up * 600);

            GameManager.Instance.MakeNextBall();

            guide.SetActive(false);
        }
    }



}
