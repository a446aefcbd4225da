// Stands in for Photon PUN classic's PhotonView, Photon.MonoBehaviour and Photon.PunBehaviour.
// RPCs are recorded in PhotonNetwork.SentRPCs (the game sends them only to the other player).
public class PhotonView : Photon.MonoBehaviour
{
    internal int ownerId;   // 0: a scene view, owned by the master client

    public int viewID { get; set; }

    public bool isMine
    {
        get { return ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient); }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.SentRPCs.Add(new SentRpc { method = methodName, args = parameters });
    }

    public void TransferOwnership(int newOwnerId)
    {
        ownerId = newOwnerId;
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnDisconnectedFromPhoton() { }
    }
}
