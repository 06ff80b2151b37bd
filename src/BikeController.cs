/*
 * Holds the run's score and coin count as statics, plus the most recently awakened bike.
 */
using UnityEngine;

public class BikeController : MonoBehaviour
{
    public static int score;
    public static int coinsCollected;
    public static BikeController instance;
    public GameObject characterRagdoll;

    void Awake()
    {
        instance = this;
    }
}
