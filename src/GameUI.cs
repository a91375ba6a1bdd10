/*
 * Game HUD singleton. Each frame it writes the GameManager clock as zero-padded HH:MM and the
 * score truncated to an integer. ShowResult only reveals the overlay. OnShowResult moves the main
 * camera to resultCamera's pose, swaps the game panel for the result panel, and adds a TweenAlpha
 * that fades the overlay from 1 to 0.
 */
using UnityEngine;

public class GameUI : MonoBehaviour
{
	public static GameUI instance;
	
	public UILabel timerLabel;
	public UILabel scoreLabel;
	
	public UIWidget result;
	public UIWidget gmaeUI;
	public UISprite overlay;
	
	public Camera resultCamera;
	
	void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}
	}
	
	void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}
	
	void Update()
	{
		if(timerLabel)
		{
			GameManager gm = GameManager.instance;
			// Values below 10 get a leading zero, so hour 7 and minute 5 display as 07:05.
			string s_hour = (gm.time_hour < 10)?("0"+gm.time_hour):(""+gm.time_hour);
			string s_min = (gm.time_min < 10)?("0"+gm.time_min):(""+gm.time_min);
			
			timerLabel.text = s_hour+":"+s_min;
		}

		if(scoreLabel)
		{
			scoreLabel.text = ""+(int)GameManager.instance.score;
		}
	}
	
	public void ShowResult()
	{
		overlay.gameObject.SetActive(true);
	}
	
	public void OnShowResult()
	{
		Camera.main.transform.position = resultCamera.transform.position;
		Camera.main.transform.rotation = resultCamera.transform.rotation;
		instance.gmaeUI.gameObject.SetActive(false);
		instance.result.gameObject.SetActive(true);

		TweenAlpha item = overlay.gameObject.AddComponent<TweenAlpha>();
		item.from = 1f;
		item.to	= 0f;
	}
}
