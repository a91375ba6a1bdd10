/*
 * Holds the single shared instance with the score and a game clock in minutes that advances two
 * minutes per real second. At hour 21 it stops the clock, frees the cursor, disables the player
 * and shows the result screen.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

    public static GameManager instance;
    public float score;
    public float timer;
    public float time_day;
    public int time_hour;
    public int time_min;
    public bool isShowResult = false;
    public bool isRunningTimer = true;

	// Use this for initialization
	void Awake () {
	    if(GameManager.instance == null)
        {
            GameManager.instance = this;
        }
        else
        {
            // Destroy(this) removes only this duplicate component, not its GameObject.
            Destroy(this);
        }
	}
    void Start()
    {
        // Starts at minute 539 (08:59), with time_day about 0.374.
        timer = 500 + 40;
        timer--;
        time_hour = Mathf.FloorToInt(timer / 60);
        time_min = Mathf.FloorToInt(timer % 60);
        time_day = timer / 1440;
        GameUI.instance.gmaeUI.gameObject.SetActive(true);
        GameUI.instance.result.gameObject.SetActive(false);
    }
	void OnDestroy()
	{
        if(GameManager.instance == this)
        {
            GameManager.instance = null;
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (isRunningTimer)
        {
            timer += Time.deltaTime * 2f;
            time_hour = Mathf.FloorToInt(timer / 60);
            time_min = Mathf.FloorToInt(timer % 60);
            time_day = timer / 1440f;
            if (time_day >= 1f)
            {
                time_day = 0;
            }
            // Going from minute 539 to 1260 takes about 360 real seconds.
            if (time_hour >= 21)
            {
                GamePlayer.instance.freeLook = false;
                GamePlayer.instance.enabled = false;
                Screen.lockCursor = false;
                isRunningTimer = false;
                isShowResult = true;
                GameUI.instance.ShowResult();
            }
        }
	}
}
