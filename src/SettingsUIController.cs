/*
 * Runs the settings screen: sound and music toggle buttons that mirror the stored sound settings,
 * a credits block that scrolls up and restarts, and an endless icon strip that scrolls left.
 * Scrolling runs only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsUIController : MonoBehaviour
{
	[Header("UI References")]
	[SerializeField]
	private Image soundButton;
	[SerializeField]
	private Image musicButton;
	[SerializeField]
	private RectTransform credits;
	[SerializeField]
	private RectTransform creditsLimit;
	[SerializeField]
	private RectTransform titleCredits;
	[SerializeField]
	private RectTransform iconsScroll;
	[SerializeField]
	private RectTransform iconsLimit;

	public float scrollSpeed;

	private Vector3 initialCreditsPos;
	private Vector3 initialScrollPos;
	
	[SerializeField]
	private PlayerSoundSettings settings;
	public Sprite on_button, off_button;

	private bool _isActive;

	private int childCount, size;
	private void Start()
	{
		initialCreditsPos = credits.localPosition;
		
		initialScrollPos = iconsScroll.localPosition;

		childCount = iconsScroll.childCount - 1;
		size = 72;
		
		soundButton.sprite = (settings._sfx) ? on_button : off_button;
		
		musicButton.sprite = (settings._music) ? on_button : off_button;
	}

	private void OnEnable()
	{
		_isActive = true;
	}

	private void OnDisable()
	{
		_isActive = false;
	}

	private void Update()
	{
		if(_isActive)
		{
			credits.localPosition += Vector3.up * Time.deltaTime * scrollSpeed;
			iconsScroll.localPosition += (-Vector3.right) * Time.deltaTime * scrollSpeed;

			// When the credits' limit marker reaches the title's height, the credits snap back to
			// their starting position.
			if(creditsLimit.position.y >= titleCredits.position.y)
			{
				credits.localPosition = initialCreditsPos;
			}
			
			// Once the strip passes its limit, the first icon moves to the end and the strip
			// shifts right by size. This keeps the icons flowing without the strip drifting away.
			if(iconsScroll.localPosition.x <= iconsLimit.localPosition.x)
			{
				Transform firstIcon = iconsScroll.GetChild(0);
				var stripPosition = iconsScroll.anchoredPosition;
				stripPosition.x += size;
				
				iconsScroll.anchoredPosition = stripPosition;
				firstIcon.SetAsLastSibling();
			}
		}
	}

	public void RateButton()
	{
		Application.OpenURL("market://details?id=com.example.tabletopsoccer");
	}

	public void GameButton(int ind)
	{
	}
	
	/// <summary>
	/// Each toggle flips the stored setting first, then picks the sprite from the new value.
	/// </summary>
	public void SwitchSFX()
	{
		settings.SwitchSFX();
		soundButton.sprite = (settings._sfx) ? on_button : off_button;
	}

	public void SwitchMusic()
	{
		settings.SwitchMusic();
		musicButton.sprite = (settings._music) ? on_button : off_button;
	}
}
