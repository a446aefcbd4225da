/*
 * Refreshes the formation menu. Formation 0 is unlocked if needed, and item i shows the unlock
 * state of formation i, so the array order must match formation indices. The saved selection is
 * then highlighted.
 */
using UnityEngine;

public class FormationMenuController : MonoBehaviour {

    public FormationMenuScript[] FormacionesArray;

    public void UpdateFormations() {
        Debug.Log("Updating Formation Data");

        if (!MultiplayerParams.Instance.localPlayer.IsFormationUnlocked(0)) {
            MultiplayerParams.Instance.localPlayer.UnlockFormation(0);
        }
        for (int i = 0; i < FormacionesArray.Length; i++) {
            FormacionesArray[i].UpdateItem(MultiplayerParams.Instance.localPlayer.IsFormationUnlocked(i));
        }

        FormacionesArray[MultiplayerParams.Instance.localPlayer.GetSelectedFormation()].Select();
    }
}
