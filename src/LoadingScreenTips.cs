/*
 * Shows one randomly chosen gameplay tip in a text field when the loading screen starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreenTips : MonoBehaviour
{
	[SerializeField]
	private Text tipsText;
	private void Start()
	{
		GenerateTip();
	}

	public void GenerateTip()
	{
		// The integer Random.Range excludes its upper bound, so tipIndex runs from 0 to 9. Index 6
		// has no case and reaches default, which shows the same text as case 0, so that tip comes
		// up for two of the ten values.
		int tipIndex = Random.Range(0, 10);
		string tip = string.Empty;
		
		switch(tipIndex)
		{
			case 0:
				tip = "Tip: Try to use two fingers to shoot when near the edges!";
				break;
			case 1:
				tip = "Tip: Units' attack will improve aiming and shoot power.";
				break;
			case 2:
				tip = "Tip: A unit with high deffense will be hard to move from an opponent's shoot.";
				break;
			case 3:
				tip = "Tip: The more the effect the more the ball will bounce from walls!";
				break;
			case 4:
				tip = "Tip: When you upgrade a plate, it will level up and improve its stats!";
				break;
			case 5:
				tip = "Tip: If you're having troubles winning, try to experiment with other line-ups";
				break;
			case 7:
				tip = "Tip: Tournaments are a good and fun way to earn some extra coins.";
				break;
			case 8:
				tip = "Tip: Unlock better tournament rewards by completing challenges!";
				break;
			case 9:
				tip = "Tip: Each 10 challenges completed will increase the tournament reward!";
				break;
			
			default:
				tip = "Tip: Try to use two fingers to shoot when near the edges!";
				break;
				
		}
		
		tipsText.text = tip;
	}
}
