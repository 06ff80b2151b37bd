using UnityEngine;

// On each level button: its lock and its three stars.
public class LevelEditor : MonoBehaviour
{
    public GameObject levelLock;
    public GameObject[] stars;
}
