/*
 * Holds a reference to the player object and a missions-enabled flag.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public GameObject Player;
    public bool missionsEnabled;
}
