/*
 * Keeps tournament bracket data alive across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class TournamentSaver : MonoBehaviour {

    /// <summary>
    /// Slots halve each round: 16, 8, 4, then 2.
    /// </summary>
    public int[] octavos = new int[16];
    public int[] cuartos = new int[8];
    public int[] semis = new int[4];
    public int[] final = new int[2];

    public int[] indice_player_position = new int[4];
    public List<int> indicesTorneo = new List<int>();

    // Use this for initialization
    void Start()
    {
        // The GameObject survives scene changes.
        DontDestroyOnLoad(this.gameObject);
    }
}
