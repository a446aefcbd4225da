/*
 * Bridges matchmaking events to MultiplayerParams by filling its P1 and P2 slots with chapa
 * attributes, sprites and formations. Chapa data comes from chapasContainer.ChapasArray at the
 * given index. The local methods use the local player's selected chapa and pass 0 to
 * GetChapaAttributes; the opponent methods use the received index and chapaLevel. Other members
 * refresh the versus window, leave Photon or set menu animator triggers.
 */
using UnityEngine;

public class MultiplayerManager : MonoBehaviour {

    [SerializeField]
    private VSWindow vswindow;

    [SerializeField]
    private ChapaMenuController chapasContainer;

    [SerializeField]
    private Animator canvasmain, topBar;
    
    public void OpponentHasConnected()
    {
        // The opponent is loaded before the window is redrawn.
        vswindow.LoadOpponent();
        vswindow.UpdateWindow();
    }

    internal void RoomCreated()
    {
        // GetSelectedChapa is used directly as an array index, so it must lie within ChapasArray.
        int index = MultiplayerParams.Instance.localPlayer.GetSelectedChapa();
        // RoomCreated fills only the P1 chapa and design, not the formation that SetLocalChapaAsP1
        // also sets.
        ChapaMenu c = chapasContainer.ChapasArray[index];

        MultiplayerParams.Instance.SetChapaP1(c.GetChapaAttributes(0));
        MultiplayerParams.Instance.SetDesignP1(c._Base.sprite, c._Design.sprite, c._Design2.sprite);
    }

    public void CancelSearchOpponent()
    {
        PhotonConnection.Instance.LeaveRoom();
        PhotonConnection.Instance.Disconnect();
    }

    internal void SetLocalChapaAsP1()
    {
        int index = MultiplayerParams.Instance.localPlayer.GetSelectedChapa();
        ChapaMenu curr = chapasContainer.ChapasArray[index];
        
        // The formation is the local player's selected one; the opponent variants receive theirs
        // as formationIndex.
        MultiplayerParams.Instance.SetFormationP1(MultiplayerParams.Instance.localPlayer.GetSelectedFormation());
        MultiplayerParams.Instance.SetChapaP1(curr.GetChapaAttributes(0));
        MultiplayerParams.Instance.SetDesignP1(curr._Base.sprite, curr._Design.sprite, curr._Design2.sprite);
        Debug.Log("LOCAL CHAPA AS P1");
    }

    internal void SetLocalChapaAsP2()
    {
        int index = MultiplayerParams.Instance.localPlayer.GetSelectedChapa();
        ChapaMenu curr = chapasContainer.ChapasArray[index];
        MultiplayerParams.Instance.SetFormationP2(MultiplayerParams.Instance.localPlayer.GetSelectedFormation());
        MultiplayerParams.Instance.SetChapaP2(curr.GetChapaAttributes(0));
        MultiplayerParams.Instance.SetDesignP2(curr._Base.sprite, curr._Design.sprite, curr._Design2.sprite);
        Debug.Log("LOCAL CHAPA AS P2");
    }

    /// <summary>
    /// The index must be valid in ChapasArray; a received index outside it throws.
    /// </summary>
    internal void SetOpponentChapaAsP2(int index, string opponentName, int chapaLevel, int formationIndex)
    {
        MultiplayerParams.Instance.SetOpponentName(opponentName);
        ChapaMenu curr = chapasContainer.ChapasArray[index];
        MultiplayerParams.Instance.SetOpponentChapa(index);
        MultiplayerParams.Instance.SetFormationP2(formationIndex);
        MultiplayerParams.Instance.SetChapaP2(curr.GetChapaAttributes(chapaLevel));
        MultiplayerParams.Instance.SetDesignP2(curr._Base.sprite, curr._Design.sprite, curr._Design2.sprite);
        Debug.Log("OPP CHAPA AS P2");
    }

    internal void SetOpponentChapaAsP1(int index, string opponentName, int chapaLevel, int formationIndex)
    {
        MultiplayerParams.Instance.SetOpponentName(opponentName);
        ChapaMenu curr = chapasContainer.ChapasArray[index];
        MultiplayerParams.Instance.SetOpponentChapa(index);
        MultiplayerParams.Instance.SetFormationP1(formationIndex);
        MultiplayerParams.Instance.SetChapaP1(curr.GetChapaAttributes(chapaLevel));
        MultiplayerParams.Instance.SetDesignP1(curr._Base.sprite, curr._Design.sprite, curr._Design2.sprite);
        Debug.Log("OPP CHAPA AS P1");
    }

    internal void BackFromOnline()
    {
        canvasmain.SetTrigger("BackFromOnline");
        topBar.SetTrigger("HideTopBar");
    }
}
