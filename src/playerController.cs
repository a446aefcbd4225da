using System.Collections;
using UnityEngine;

/// <summary>
/// A cap a human plays: InputManager drags it, it aims the arrow, and on release it is flicked away
/// from the drag point. A cap that ends a turn inside a goal is queued for a reset.
/// </summary>
public class playerController : MonoBehaviour {

    public static bool canShoot;

    /// <summary>
    /// The cap's index in its team (PlayerAI.FetchUnits); online it names the cap in the shot RPC.
    /// </summary>
    internal int unitIndex;

    /// <summary>
    /// Impulse per unit of drag distance, before the attack factor: a full drag of maxDistance (3)
    /// with attack factor 1.1 to 1.3 gives about 23 to 27.
    /// </summary>
    internal const float shotForce = 7f;
    private float totalResetTime = 0.5f;
    private float chapaRadius;

    private Rigidbody _rb;
    private UnitStatLoader unitStat;
    private SelectionAura aura;
    private Transform helperBegin;
    private ArrowRotation arrow;
    private GlobalGameManager gm;
    private TurnManager turnManager;
    private UnitResetter resetter;
    private MultiplayerLevelManager mp;

    void Awake() {
        _rb = GetComponent<Rigidbody>();
        unitStat = GetComponent<UnitStatLoader>();
        aura = GetComponentInChildren<SelectionAura>();
    }

    void Start() {
        // The world-space radius, so the reset point leaves room for the scaled cap.
        chapaRadius = GetComponent<SphereCollider>().radius * transform.lossyScale.x;
        helperBegin = GameObject.Find("mouseHelperBegin").transform;
        arrow = GameObject.FindGameObjectWithTag("helperArrow").GetComponent<ArrowRotation>();
        gm = GameObject.Find("_GameController").GetComponent<GlobalGameManager>();
        turnManager = GameObject.Find("LevelHelpers").GetComponent<TurnManager>();
        resetter = GameObject.Find("LevelHelpers").GetComponent<UnitResetter>();
        if (GlobalGameManager.gameMode == MultiplayerParams.GameMode.Master) {
            mp = GameObject.Find("MP").GetComponent<MultiplayerLevelManager>();
        }
    }

    /// <summary>
    /// Called every frame while the cap is held. The shot points from the drag point through the
    /// cap, and its strength grows with the distance up to maxDistance.
    /// </summary>
    public void Dragging(bool value) {
        if (!CanShootNow()) {
            return;
        }
        Vector3 pull = GetPull();
        float safeDistance = Mathf.Min(pull.magnitude, GlobalGameManager.maxDistance);

        ManageAura(!value);
        // The arrow is given the drag direction: it turns its pivot so that it shows the opposite
        // one, the way the cap will go. Intensity 0..2 follows the distance.
        arrow.ManageArrowTransform(-pull.normalized, transform.position, safeDistance / GlobalGameManager.maxDistance * 2f, unitStat.GetAttack());

        if (GlobalGameManager.gameMode == MultiplayerParams.GameMode.Tutorial) {
            gm.GetTuto().SetGroupAlpha(safeDistance);
        }
    }

    /// <summary>
    /// Fires the cap. The turn flags are cleared at once so the turn timer stops while the shot
    /// rolls; TurnManager passes the turn once the table is still.
    /// </summary>
    public void TouchUp() {
        if (!CanShootNow()) {
            return;
        }
        Vector3 pull = GetPull();
        float safeDistance = Mathf.Min(pull.magnitude, GlobalGameManager.maxDistance);

        canShoot = false;
        GlobalGameManager.playersTurn = false;
        GlobalGameManager.opponentsTurn = false;

        Vector3 outPower = pull.normalized * safeDistance * shotForce * unitStat.GetAttackFactor();
        _rb.AddForce(outPower, ForceMode.Impulse);
        turnManager.PollRigidbodies();

        if (GlobalGameManager.gameMode == MultiplayerParams.GameMode.Master) {
            mp.SendShootInfo(outPower, unitIndex);
        }
    }

    /// <summary>
    /// Shows or hides the cap's selection ring; it only shows on this cap's turn.
    /// </summary>
    public void ManageAura(bool value) {
        aura.SelectionCircle(value && IsMyTurn());
    }

    /// <summary>
    /// Coroutine. Moves the cap in 0.5 s to a free point on the goal line of its own half, with
    /// collisions off on the way.
    /// </summary>
    public IEnumerator Reset() {
        // Collisions go off first, so the search for a free point does not meet this cap.
        _rb.detectCollisions = false;
        Vector2 newPoint = resetter.GetRandomPoint(transform.position.x < 0, chapaRadius);
        Vector3 origin = transform.position;
        Vector3 posToReset = new Vector3(newPoint.x, newPoint.y, origin.z);
        float timeReset = Time.time;
        float lerp = 0f;

        while (lerp < 1f) {
            lerp = Mathf.Clamp01((Time.time - timeReset) / totalResetTime);
            transform.position = Vector3.Lerp(origin, posToReset, lerp);
            yield return new WaitForEndOfFrame();
        }
        _rb.detectCollisions = true;
    }

    /// <summary>
    /// From the drag point (mouseHelperBegin) to the cap, in the plane of the table.
    /// </summary>
    Vector3 GetPull() {
        Vector3 pull = transform.position - helperBegin.position;
        return new Vector3(pull.x, pull.y, 0f);
    }

    bool CanShootNow() {
        return canShoot && !GlobalGameManager.goalHappened && GlobalGameManager.canBeginGame && IsMyTurn();
    }

    /// <summary>
    /// Offline P1 plays on playersTurn and a friend's P2 on opponentsTurn; online each client only
    /// plays its own side.
    /// </summary>
    bool IsMyTurn() {
        if (CompareTag("Player")) {
            return GlobalGameManager.playersTurn;
        }
        if (CompareTag("Player_2")) {
            return GlobalGameManager.opponentsTurn;
        }
        if (CompareTag("MasterPlayer")) {
            return GlobalGameManager.playersTurn && PhotonNetwork.isMasterClient;
        }
        if (CompareTag("HostedPlayer")) {
            return GlobalGameManager.opponentsTurn && !PhotonNetwork.isMasterClient;
        }
        return false;
    }

    /// <summary>
    /// The cap is queued with the turn manager, and taken off the queue if it leaves the goal
    /// before the turn ends.
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        if (other.CompareTag("playerGoalTrigger") || other.CompareTag("opponentGoalTrigger")) {
            turnManager.AddUnitToReset(this);
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.CompareTag("playerGoalTrigger") || other.CompareTag("opponentGoalTrigger")) {
            turnManager.RemoveUnitToReset(this);
        }
    }
}
