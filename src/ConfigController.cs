/*
 * Holds the settings for a two-player match setup as a Unity component with no methods of its own.
 * The public arrays, sprites, textures, materials and UI elements are serialized, so they are
 * filled in the Unity inspector. The private integers, flags and object handles are not serialized
 * and start at their defaults.
 */
using UnityEngine;
using UnityEngine.UI;
      
public class ConfigController : MonoBehaviour
{
    public AudioClip tapSfx;

    // Formations
    public string[] availableFormations;
    public string[] availableTimes;
    public Sprite[] equipement;
    public Sprite[] equipement2;
    public Sprite[] formations;
    public Image imaformation;
    public Image imaformation2;
    public Texture[] texturasequipaciones;
    public Texture[] texturasequipaciones2;
    public Material p1material;
    public Material p2material;

    public Sprite[] equi;
    public Sprite[] equi2;
    public Text p1FormationLabel;
    public Text p2FormationLabel;
    public Text gameTimeLabel;
    public Transform flechaizq;
    public Transform flechader;
    public Transform[] elementosTournament;
    /// <summary>
    /// These private counters start at zero, the C# default for int fields.
    /// </summary>
    private int p1FormationCounter;
    private int p1equipementCounter;
    private int p2equipementCounter;
    private int p2FormationCounter;
    private int timeCounter;
    private int id;
    private int max;
    private int nivel;
    public int tournamentRival;
    /// <summary>
    /// This is the only field with a non-default starting value besides buttonAnimationSpeed, which
    /// starts at 11.
    /// </summary>
    private bool canTap = true;
    private float buttonAnimationSpeed = 11f;
    private bool tournamentMode;
    private GameObject menuController;
    private GameObject menuCanvas;
    public Image equipementfootball;
    public Image equipementfootball2;
    private GameObject Player2;
    private GameObject Player2Team;
    private GameObject tournamentCanvas;
    private GameObject tournamentController;
    public Text niveltext;

}
