/*
 * Shows the score with a dollar sign each frame; Retry reloads the game scene.
 */
using UnityEngine;

public class ResultUI : MonoBehaviour
{
	public UILabel scoreLabel;
	
	void Update()
	{
		if(scoreLabel)
		{
			scoreLabel.text = "$"+GameManager.instance.score;
		}
	}
	
	public void Retry()
	{
		Application.LoadLevel("game");
	}
}
