// One level's record, kept as JSON in PlayerPrefs "Lvl1".."Lvl45".
public class DataStore {
    public int levelNumber;
    public bool isLocked;
    public bool isCompleted;
    public int stars;

    public DataStore(int levelNumber, bool isLocked, bool isCompleted, int stars) {
        this.levelNumber = levelNumber;
        this.isLocked = isLocked;
        this.isCompleted = isCompleted;
        this.stars = stars;
    }
}
