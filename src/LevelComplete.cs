using UnityEngine;

// The level complete panel: its three stars and the score label.
public class LevelComplete : MonoBehaviour
{
    public static LevelComplete instance;
    public GameObject[] stars;
    public UILabel score;

    void Awake()
    {
        instance = this;
    }
}
