/*
 * On Start, gives each card in ChapasArray the local player's level for its array index, then
 * selects the card at the player's saved selected index, which must lie inside the array.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChapaMenuController : MonoBehaviour
{
    [SerializeField]
    private GameSystem gameSys;

    public ChapaMenu[] ChapasArray;

    [SerializeField]
    private Image selection;

    // Use this for initialization
    void Start ()
    {
        UpdateChapas();
    }

    public void UpdateChapas()
    {
        for(int i = 0; i < ChapasArray.Length; i++)
        {
            ChapasArray[i].UpdateData(MultiplayerParams.Instance.localPlayer.GetChapaLevel(i), i);
        }
        
        ChapasArray[MultiplayerParams.Instance.localPlayer.GetSelectedChapa()].Select();
    }

    //ShowBuy Window
    public void ShowBuyChapaWindow()
    {

    }
}
