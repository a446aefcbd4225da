/*
 * Shows the aura when asked and when shooting is allowed, toggles its rotator, and changes nothing
 * once a goal has happened.
 */
using UnityEngine;

public class SelectionAura : MonoBehaviour {

    [SerializeField]
    SpriteRenderer auraSprite;
    [SerializeField]
    SelectionRotator auraRotator;

    public void SelectionCircle(bool state) {
        if (!GlobalGameManager.goalHappened) {
            auraSprite.enabled = state && playerController.canShoot;
            auraRotator.ActivateSelectors(state);
        }

    }
}
