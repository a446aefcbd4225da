/*
 * Gives each cap its attack, defense and effect stats and turns them into physics settings. Awake
 * records whether the multiplayer scene is active. Start picks the stats for the cap's side from
 * MultiplayerParams and caches the rigidbody's original mass and drag. The Set methods later
 * switch the rigidbody and collider material between base values and values scaled by defense, and
 * LoadDesign paints the cap with its side's sprites.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UnitStatLoader : MonoBehaviour {

    Rigidbody _rb;
    float originalMass;
    float originalDrag;

    public ChapaTeam.Attributes stats;
    bool _isMultiplayer;

    PhysicMaterial physics;

    [SerializeField]
    SpriteRenderer baseSprite, designSprite, design2Sprite;

    float attackFactor;
    float deffenseFactor;
    float effectFactor;

    VelocityRotator myRotator;


    private void Awake() {
        // Awake runs before any Start, so this flag is ready when Start chooses between the tag
        // rules.
        if (SceneManager.GetActiveScene().name == "MultiplayerScene") {
            _isMultiplayer = true;
        }
        else {
            _isMultiplayer = false;
        }
    }

    // Use this for initialization
    void Start () {
        physics = GetComponent<SphereCollider>().material;
        _rb = GetComponent<Rigidbody>();
        // Mass and drag scaling starts from these cached values, so repeated defense changes do
        // not compound.
        originalMass = _rb.mass;
        originalDrag = _rb.drag;

        // Online, the master's caps load P1 stats and the other client's caps P2 stats on both
        // clients. Offline, the tag picks the side.
        if (_isMultiplayer) {
            if (tag == "MasterPlayer") {
                stats = MultiplayerParams.Instance.GetChapaP1();
            }
            else {
                stats = MultiplayerParams.Instance.GetChapaP2();
            }
        }
        else {
            if (tag == "Player") {
                stats = MultiplayerParams.Instance.GetChapaP1();
            }
            else {
                stats = MultiplayerParams.Instance.GetChapaP2();
            }
        }

        // Expects a VelocityRotator on the third child.
        myRotator = transform.GetChild(2).GetComponent<VelocityRotator>();

        LoadStats();
    }

    public void ModifyRBMass() {
        // Defense is passed to Utils.MapInterval with the ranges 1..20 and 1..1.5 to get the
        // multiplier for both mass and drag. The same stat also adds to the base frictions of 0.5
        // and 0.75.
        deffenseFactor = Utils.MapInterval(stats.defensa, 1, 20, 1, 1.5f);
        _rb.mass = originalMass * deffenseFactor;
        _rb.drag = originalDrag * deffenseFactor;

        physics.dynamicFriction = 0.5f + Utils.MapInterval(stats.defensa, 1, 20, 0, 1.5f);
        physics.staticFriction = 0.75f + Utils.MapInterval(stats.defensa, 1, 20, 0, 1.25f);
    }

    void LoadStats() {
        deffenseFactor = Utils.MapInterval(stats.defensa, 1, 20, 1, 1.5f);
        attackFactor = Utils.MapInterval(stats.ataque, 1, 20, 1.1f, 1.3f);
        // effectFactor holds the raw stat, while GetEffectFactor maps it again on each call.
        effectFactor = stats.efecto;
    }

    public float GetAttack() {
        return stats.ataque;
    }

    internal float GetAttackFactor() {
        return attackFactor;
    }

    /// <summary>
    /// Maps the Effect stat 1..20 to 1..5.
    /// </summary>
    internal float GetEffectFactor() {
        return Utils.MapInterval(stats.efecto, 1, 20, 1, 5f);
    }

    public void SetAttributes(ChapaTeam.Attributes attr) {
        stats = attr;

        // The side that gets defense physics alternates by round: odd rounds change caps not
        // tagged Player, and even rounds change Player caps. The other side keeps its previous
        // deffenseFactor, which SetDeffenseRigidbody reuses.
        if (GlobalGameManager.round % 2 == 1) {
            if (!CompareTag("Player")) {
                ModifyRBMass();
            }
        }
        else {
            if (CompareTag("Player")) {
                ModifyRBMass();
            }
        }
        attackFactor = Utils.MapInterval(stats.ataque, 1, 20, 1.1f, 1.3f);
        effectFactor = stats.efecto;
    }

    internal void SetOriginalRigidbody() {
        _rb.mass = originalMass;
        // Drag returns to 1 rather than to originalDrag.
        _rb.drag = 1;
        physics.dynamicFriction = 0.5f;
        physics.staticFriction = 0.75f;
    }

    internal void SetDeffenseRigidbody() {
        _rb.mass = originalMass * deffenseFactor;
        _rb.drag = originalDrag * deffenseFactor;

        physics.dynamicFriction = 0.5f + Utils.MapInterval(stats.defensa, 1, 20, 0, 1.5f);
        physics.staticFriction = 0.75f + Utils.MapInterval(stats.defensa, 1, 20, 0, 1.25f);
    }

    internal void SetTurn() {
        myRotator.SetTurn();
    }

    internal void LoadDesign(bool isP1) {
        if (isP1) {
            baseSprite.sprite = MultiplayerParams.Instance.designP1.baseSprite;
            designSprite.sprite = MultiplayerParams.Instance.designP1.design;
            design2Sprite.sprite = MultiplayerParams.Instance.designP1.design_2;
        }
        else {
            baseSprite.sprite = MultiplayerParams.Instance.designP2.baseSprite;
            designSprite.sprite = MultiplayerParams.Instance.designP2.design;
            design2Sprite.sprite = MultiplayerParams.Instance.designP2.design_2;
        }

        // When both players picked the same cap, the opponent's side gets the alternative base.
        // That is P2 offline and on the master client, and P1 on the other client, matching the
        // stat mapping in Start.
        if (MultiplayerParams.Instance.localPlayer.GetSelectedChapa() == MultiplayerParams.Instance.GetOpponentChapa()) {
            GlobalGameManager gm = GameObject.Find("_GameController").GetComponent<GlobalGameManager>();

            if (_isMultiplayer) {
                if (PhotonNetwork.isMasterClient) {
                    if (!isP1) {
                        baseSprite.sprite = gm.alternativeBase;
                    }
                }
                else {
                    if (isP1) {
                        baseSprite.sprite = gm.alternativeBase;
                    }
                }
            }
            else {
                if (!isP1) {
                    baseSprite.sprite = gm.alternativeBase;
                }
            }

        }
    }
}
