public class DataManager {
    public static DataStore ds;
    public static string data;

    public DataManager() {
    }

    //on Levelclick
    public static void OnStart(int currentLevel) {
        // Only OnLevelComplete writes this key, so until a level is finished every call takes the
        // else branch and rewrites all 45 records.
        if (UnityEngine.PlayerPrefs.HasKey("LevelCompleted")) {
            int cnt;
            for (cnt = 1; cnt <= currentLevel - 1; cnt++) {
                int stars = UnityEngine.PlayerPrefs.GetInt("" + cnt);
                UIManager.instance.Levels[cnt - 1].GetComponent<LevelEditor>().levelLock.SetActive(false);
                for (int i = 0; i < stars; i++) {
                    UIManager.instance.Levels[cnt - 1].GetComponent<LevelEditor>().stars[i].SetActive(true);
                }
            }
            // After the loop cnt equals currentLevel, so this unlocks the current level itself.
            // For example, currentLevel 3 unlocks index 2. Level 45 is the last button, so after
            // it is completed (currentLevel 46) nothing extra is unlocked.
            if (currentLevel <= 45) {
                UIManager.instance.Levels[cnt - 1].GetComponent<LevelEditor>().levelLock.SetActive(false);
            }
        }
        else {
            ds = new DataStore(1, false, false, 0);
            data = JsonFx.Json.JsonWriter.Serialize(ds);
            UnityEngine.PlayerPrefs.SetString("Lvl1", data);
            UIManager.instance.Levels[0].GetComponent<LevelEditor>().levelLock.SetActive(false);
            for (int cnt = 2; cnt <= 45; cnt++) {
                ds = new DataStore(cnt, true, false, 0);
                data = JsonFx.Json.JsonWriter.Serialize(ds);
                UnityEngine.PlayerPrefs.SetString("Lvl" + cnt, data);
            }
        }
    }

    //on Level Complete
    public static int OnLevelComplete(int currentLevel, string currentLevelName, int starsCollected) {
        // Drops the first five characters, so "Level7" becomes "7" and the key becomes "Lvl7".
        currentLevelName = "Lvl" + currentLevelName.Substring(5); // remove 'Level'
        string record = UnityEngine.PlayerPrefs.GetString(currentLevelName);
        // Replaying an earlier level or getting fewer stars keeps the best progress.
        UnityEngine.PlayerPrefs.SetInt("LevelCompleted", System.Math.Max(UnityEngine.PlayerPrefs.GetInt("LevelCompleted"), currentLevel));
        UnityEngine.PlayerPrefs.SetInt("" + currentLevel, System.Math.Max(UnityEngine.PlayerPrefs.GetInt("" + currentLevel), starsCollected));
        return currentLevel;
    }
}
