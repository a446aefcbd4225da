/*
 * A debug panel for reading and overriding the attack, defense and effect stats of both teams.
 * Opening it through CheatPanel first copies the stats of the first unit in each PlayerAI team
 * into the six sliders and labels. While it stays open, Update copies each slider value into its
 * label every frame. Apply turns the slider values into two attribute sets, hands them to
 * PlayerAI.ApplyChapasChanges and then closes the panel by calling CheatPanel again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChapasTuner : MonoBehaviour {

    [Header("Team P1")]
    [SerializeField]
    Text attackValueP1;
    [SerializeField]
    Text deffenseValueP1;
    [SerializeField]
    Text effectValueP1;

    [SerializeField]
    Slider atkP1;
    [SerializeField]
    Slider defP1;
    [SerializeField]
    Slider effectP1;


    [Space]
    [Header("Team P2")]
    [SerializeField]
    Text attackValueP2;
    [SerializeField]
    Text deffenseValueP2;
    [SerializeField]
    Text effectValueP2;

    [SerializeField]
    Slider atkP2;
    [SerializeField]
    Slider defP2;
    [SerializeField]
    Slider effectP2;

    [Space]

    public GameObject cheatPanel;

    /// <summary>
    /// Stats are loaded before activation, so the first visible frame already shows the current
    /// stats rather than old slider positions.
    /// </summary>
    public void CheatPanel() {
        if (cheatPanel.activeInHierarchy) {
            cheatPanel.SetActive(false);
        }
        else {
            LoadCurrentChapas();
            cheatPanel.SetActive(true);
        }
    }

    private void Update() {

        if (cheatPanel.activeInHierarchy) {
            attackValueP1.text = atkP1.value.ToString();
            deffenseValueP1.text = defP1.value.ToString();
            effectValueP1.text = effectP1.value.ToString();

            attackValueP2.text = atkP2.value.ToString();
            deffenseValueP2.text = defP2.value.ToString();
            effectValueP2.text = effectP2.value.ToString();
        }
    }

    public void Apply() {
        ChapaTeam.Attributes p1 = new ChapaTeam.Attributes();
        ChapaTeam.Attributes p2 = new ChapaTeam.Attributes();

        // The casts truncate, so a slider at 12.7 sends 12.
        p1.ataque = (int)atkP1.value;
        p1.defensa = (int)defP1.value;
        p1.efecto = (int)effectP1.value;

        p2.ataque = (int)atkP2.value;
        p2.defensa = (int)defP2.value;
        p2.efecto = (int)effectP2.value;

        PlayerAI.ApplyChapasChanges(p1, p2);
        // The panel is active at this point, so this call only hides it and does not reload stats.
        CheatPanel();
    }

    void LoadCurrentChapas() {
        ChapaTeam.Attributes p1 = new ChapaTeam.Attributes();
        ChapaTeam.Attributes p2 = new ChapaTeam.Attributes();

        // Only index 0 of each team is read, so the sliders start from that unit's values even if
        // other units in the team differ.
        p1.ataque = PlayerAI.playerTeam[0].GetComponent<UnitStatLoader>().stats.ataque;
        p1.defensa = PlayerAI.playerTeam[0].GetComponent<UnitStatLoader>().stats.defensa;
        p1.efecto = PlayerAI.playerTeam[0].GetComponent<UnitStatLoader>().stats.efecto;

        p2.ataque = PlayerAI.player2Team[0].GetComponent<UnitStatLoader>().stats.ataque;
        p2.defensa = PlayerAI.player2Team[0].GetComponent<UnitStatLoader>().stats.defensa;
        p2.efecto = PlayerAI.player2Team[0].GetComponent<UnitStatLoader>().stats.efecto;

        attackValueP1.text = p1.ataque.ToString();
        atkP1.value = p1.ataque;
        deffenseValueP1.text = p1.defensa.ToString();
        defP1.value = p1.defensa;
        effectValueP1.text = p1.efecto.ToString();
        effectP1.value = p1.efecto;

        attackValueP2.text = p2.ataque.ToString();
        atkP2.value = p2.ataque;
        deffenseValueP2.text = p2.defensa.ToString();
        defP2.value = p2.defensa;
        effectValueP2.text = p2.efecto.ToString();
        effectP2.value = p2.efecto;
    }
}
