/*
 * Draws the aiming arrow for a shot: a sprite whose width and alpha follow the shot intensity, a
 * scrolling texture on planeMat, and a child LineRenderer extension whose length follows the
 * attack value. ManageArrowTransform places the parent just above the origin and turns it toward
 * the aim. In the multiplayer scene it takes Photon ownership of this view and the parent's when
 * needed, then sends SynchronizeArrow to the other clients, which set only position and size.
 * DeactivateArrow hides both parts and sends OpponentShootFinished so that remote copies hide too.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ArrowRotation : Photon.PunBehaviour
{
    private Transform parentTrans, _trans;
    private SpriteRenderer spriteRenderer;
    private Vector3 initialRot;
    private GameObject helperBegin;
    private PhotonView parentPhotonview;
    private bool _isMultiplayer;

    //Current Mat
    public Material planeMat;
    /// <summary>
    /// With minIntensity 1 and aspectRatio 2, intensity 1 gives alpha 0.5 and sprite width 2, and
    /// intensity 2 gives alpha 1 and width 4.
    /// </summary>
    private float aspectRatio = 2f, minIntensity = 1f;
    Vector2 currentOffset = Vector2.zero;
    private float offsetSpeed = 0.5f;
    private LineRenderer prolongacion;
    private int ataqueChapa;

    // Use this for initialization
    void Start()
    {
        _trans = transform;
        prolongacion = _trans.GetChild(0).GetComponent<LineRenderer>();
        parentTrans = _trans.parent;
        prolongacion.enabled = false;
        spriteRenderer = GetComponent<SpriteRenderer>();
        initialRot = _trans.rotation.eulerAngles;
        helperBegin = GameObject.FindGameObjectWithTag("mouseHelperBegin");
        if (SceneManager.GetActiveScene().name == "MultiplayerScene")
        {
            _isMultiplayer = true;
            parentPhotonview = parentTrans.GetComponent<PhotonView>();
        }
        else
        {
            _isMultiplayer = false;
        }
    }

    public void ManageArrowTransform(Vector3 direction, Vector3 origin, float intensity, float ataque)
    {
        Vector3 newPosition = new Vector3(origin.x, origin.y + 0.2f, -2);
        parentTrans.position = newPosition;

        spriteRenderer.enabled = true;
        prolongacion.enabled = true;

        // Unit vector from the parent to this arrow. The parent turns by the angle between its
        // negation and direction, clockwise or counter-clockwise by the sign of the cross
        // product's z. This leaves the arrow on the side opposite the aim, and because the turn is
        // relative, each call corrects only the remaining difference.
        Vector3 _targetDir = (_trans.position - parentTrans.position).normalized;
        float angle = Vector2.Angle(-_targetDir, direction);
        var rot = Mathf.Sign(Vector3.Cross(-_targetDir, direction).z);
        if (rot > 0)
        {
            parentTrans.Rotate(Vector3.forward, angle);
        }
        else
        {
            parentTrans.Rotate(-Vector3.forward, angle);
        }

        planeMat.color = new Color(1, 1, 1, intensity / (minIntensity * 2));
        spriteRenderer.size = new Vector2((intensity * aspectRatio) / minIntensity, 1f);
        // The offset keeps growing across calls, so the texture scrolls faster for stronger shots.
        currentOffset += new Vector2(Time.deltaTime * offsetSpeed * intensity, 0f);
        planeMat.SetTextureOffset("_MainTex", currentOffset);

        SetExtensionAlpha(intensity / (minIntensity * 2));

        // The extension starts 0.25 beyond the sprite's far end.
        prolongacion.transform.localPosition = new Vector3(spriteRenderer.size.x + 0.25f, 0f, 0f);

        // Attack from 1 to 20 is mapped onto 0 to the sprite width, so at attack 20 the extension
        // is as long as the sprite.
        float _mappedAtaque = Utils.MapInterval(ataque, 1f, 20f, 0, spriteRenderer.size.x);
        prolongacion.SetPosition(1, new Vector3(_mappedAtaque, 0f, 0f));

        if(_isMultiplayer)
        {
            // When another player owns the views, ownership of both this view and the parent's
            // moves to the local player before the RPC is sent.
            if (!photonView.isMine)
            {
                photonView.TransferOwnership(PhotonNetwork.player.ID);
                parentPhotonview.TransferOwnership(PhotonNetwork.player.ID);
            }
            // Only the origin's x and y and the intensity are sent; direction and attack are not.
            photonView.RPC("SynchronizeArrow", PhotonTargets.Others, origin.x, origin.y, intensity);
        }
    }

    /// <summary>
    /// colorGradient and its alphaKeys are copies, so the changed keys are set back on the line.
    /// </summary>
    private void SetExtensionAlpha(float alpha)
    {
        Gradient gradient = prolongacion.colorGradient;
        GradientAlphaKey[] alphaKeys = gradient.alphaKeys;
        for (int i = 0; i < alphaKeys.Length; i++)
        {
            // Each key gets the same alpha at time 0, so the whole extension takes that one
            // transparency.
            alphaKeys[i] = new GradientAlphaKey(alpha, 0f);
        }
        gradient.alphaKeys = alphaKeys;
        prolongacion.colorGradient = gradient;
    }

    internal void DeactivateArrow()
    {
        spriteRenderer.enabled = false;
        prolongacion.enabled = false;
        if (_isMultiplayer)
        {
            photonView.RPC("OpponentShootFinished", PhotonTargets.Others);
        }
    }

    [PunRPC]
    private void SynchronizeArrow(float x, float y, float intensity)
    {
        Vector3 newPosition = new Vector3(x, y + 0.2f, -2);
        parentTrans.position = newPosition;

        spriteRenderer.enabled = true;
        // Remote copies keep the extension off, and its end uses the full sprite width because
        // attack is not received.
        prolongacion.enabled = false;

        planeMat.color = new Color(1, 1, 1, intensity / (minIntensity * 2));
        spriteRenderer.size = new Vector2((intensity * aspectRatio) / minIntensity, 1f);
        currentOffset += new Vector2(Time.deltaTime * offsetSpeed * intensity, 0f);
        planeMat.SetTextureOffset("_MainTex", currentOffset);

        SetExtensionAlpha(intensity / (minIntensity * 2));

        prolongacion.transform.localPosition = new Vector3(spriteRenderer.size.x + 0.25f, 0f, 0f);

        prolongacion.SetPosition(1, new Vector3(spriteRenderer.size.x, 0f, 0f));
    }

    [PunRPC]
    private void OpponentShootFinished()
    {
        spriteRenderer.enabled = false;
        prolongacion.enabled = false;
    }
}
