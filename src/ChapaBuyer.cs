/*
 * Shows a purchase or upgrade dialog for one chapa and charges the local player when they confirm.
 * ShowWindowWith fills two stat cards, one for the current level and one for the next, from the
 * chapa's attributes, then opens the panel. It must run first, because BuyChapa reads the chapa it
 * stores. While the panel is active in the hierarchy, Update pulses the scale of the upgraded card
 * between 1 and 1.1. BuyChapa either spends coins and levels the chapa up, or closes the panel and
 * reports that the player lacks currency.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChapaBuyer : MonoBehaviour
{
	public GameObject buyPanel;
	public Text description;
	public Text cost;
	public Material lockedMaterial;
	public Material defaultMaterial;
	
	/// <summary>
	/// Widgets for the card at the player's current level; upgradedChapa has the same layout for
	/// the level after it.
	/// </summary>
	public ChapaInfoData currentChapa;
	
	[System.Serializable]
	public struct ChapaInfoData
	{
		public Text chapaName;
		public Text attackValue;
		public Text defValue;
		public Text effValue;
		public Text level;
		public Image design;
		public Image atkFill;
		public Image defFill;
		public Image effFill;
	}
	
	public ChapaInfoData upgradedChapa;
	
	public RectTransform upgradedChapaTransform;
	
	private Vector3 originalScale;
	private Vector3 targetScale;
	private float lerp;
	
	private ChapaMenu selectedChapa;
	
	public GameSystem gs;
	
	private bool _forward = true;
	
	/// <summary>
	/// Each time the component is enabled, the pulse restarts from normal size and grows first.
	/// </summary>
	private void OnEnable()
	{
		_forward = true;
		originalScale = Vector3.one;
		targetScale = new Vector3(1.1f, 1.1f, 1.1f);
		lerp = 0;
	}
	public void ShowWindowWith (ChapaMenu chapa)
	{
		selectedChapa = chapa;
		
		// Level 0 means the player does not own this chapa yet, so the dialog offers a purchase
		// instead of an upgrade.
		int currentLevel = MultiplayerParams.Instance.localPlayer.GetChapaLevel (chapa.index);
		
		ChapaTeam.Attributes currentAttributes = chapa.GetChapaAttributes(currentLevel);
		
		ChapaTeam.Attributes nextAttributes = chapa.GetChapaAttributes(currentLevel + 1);
		
		currentChapa.chapaName.text = upgradedChapa.chapaName.text = chapa.ChapaName;
		
		// The price shown and charged is the chapa's single price field, whatever the current
		// level.
		cost.text = chapa.price.ToString("N0");
		
		currentChapa.attackValue.text = currentAttributes.ataque.ToString();
		currentChapa.defValue.text = currentAttributes.defensa.ToString();
		currentChapa.effValue.text = currentAttributes.efecto.ToString();
		
		// Stat bars treat 20 as full, so an attack of 10 fills half the bar.
		currentChapa.atkFill.fillAmount = currentAttributes.ataque / 20f;
		currentChapa.defFill.fillAmount = currentAttributes.defensa / 20f;
		currentChapa.effFill.fillAmount = currentAttributes.efecto / 20f;
		
		currentChapa.level.text = currentLevel.ToString();
		currentChapa.design.sprite = chapa._Design.sprite;
		if(currentLevel == 0)
		{
			description.text = "Do you wish to buy this plate?";
			currentChapa.design.material = lockedMaterial;
		}
		else
		{
			currentChapa.design.material = defaultMaterial;
			description.text = "Do you wish to upgrade this plate?";
		}
		
		//UPGRADED
		upgradedChapa.attackValue.text = nextAttributes.ataque.ToString();
		upgradedChapa.defValue.text = nextAttributes.defensa.ToString();
		upgradedChapa.effValue.text = nextAttributes.efecto.ToString();
		
		upgradedChapa.atkFill.fillAmount = nextAttributes.ataque / 20f;
		upgradedChapa.defFill.fillAmount = nextAttributes.defensa / 20f;
		upgradedChapa.effFill.fillAmount = nextAttributes.efecto / 20f;
		
		upgradedChapa.level.text = (currentLevel + 1).ToString();
		upgradedChapa.design.sprite = chapa._Design.sprite;
		
		buyPanel.SetActive(true);
	}

	public void Update()
	{
		if(buyPanel.activeInHierarchy)
		{
			AnimateImage();
		}
	}
	
	/// <summary>
	/// lerp moves 2 per second, so each half of the pulse lasts about half a second. Vector3.Lerp
	/// clamps t to 0..1, so an overshoot past either end only holds the scale there until the
	/// direction flips.
	/// </summary>
	private void AnimateImage()
	{
		if(_forward)
		{
			lerp += Time.deltaTime * 2;
			upgradedChapaTransform.localScale = Vector3.Lerp(originalScale, targetScale, lerp);
			if(lerp >=  1)
			{
				_forward = false;
			}
		}
		else
		{
			lerp -= Time.deltaTime * 2;
			upgradedChapaTransform.localScale = Vector3.Lerp(originalScale, targetScale, lerp);
			if(lerp <= 0)
			{
				_forward = true;
			}
		}
	}
	
	/// <summary>
	/// Coins are removed before the level-up. The chapa menu entry and the top bar are refreshed
	/// afterwards from the newly stored level.
	/// </summary>
	public void BuyChapa ()
	{
		// chequear presupuesto
		if(MultiplayerParams.Instance.localPlayer.GetPlayerCoins() >= selectedChapa.price)
		{
			MultiplayerParams.Instance.localPlayer.RemoveCoinsFromPlayer(selectedChapa.price);
			MultiplayerParams.Instance.localPlayer.LevelUpChapa (selectedChapa.index);
			selectedChapa.UpdateData(MultiplayerParams.Instance.localPlayer.GetChapaLevel(selectedChapa.index), selectedChapa.index);
			TopBarScript.instance.UpdateBarData();
			buyPanel.SetActive (false);
			// After a successful purchase, the rating prompt is shown if its own check allows it.
			if (DataSaver.Instance.rate.CheckShowWindow())
			{
				DataSaver.Instance.rate.ShowWindow();
			}
		}
		else
		{
			buyPanel.SetActive(false);
			gs.NotEnoughCurrency(true);
		}
	}
}
