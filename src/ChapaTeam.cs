/*
 * Holds one chapa's attack, defence and effect values; Range limits them to 1..20 only in the
 * Inspector.
 */
using UnityEngine;

public class ChapaTeam : MonoBehaviour {

    [System.Serializable]
    public struct Attributes
    {
        [Range(1, 20)]
        public int ataque;
        [Range(1, 20)]
        public int defensa;
        [Range(1, 20)]
        public int efecto;
    }

    public Attributes attributes;
}
