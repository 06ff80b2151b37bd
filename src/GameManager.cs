using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public Vector3 startPosition;

    void Awake()
    {
        instance = this;
    }

    // Puts the player's bike back at the level's start, active.
    public void GenrateNewBike()
    {
        BikeController.instance.transform.localPosition = startPosition;
        BikeController.instance.gameObject.SetActive(true);
    }
}
