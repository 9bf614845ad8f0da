/*
 * Saves game progress, shop items, player stats and a rated flag as JSON text files in Unity's
 * persistent data folder, and restores them into the game's managers. Each Save method gathers
 * values, serializes them with JsonUtility and overwrites a fixed-name file. Each Load method
 * reads that file if it exists and otherwise applies new-game defaults. The paths come from
 * dataPath, which is set in Awake.
 */
using System;
using ZalviZo;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class SaveData {
    public int highScore;
    public int highestLevel;
    public int highestEnduranceLevel;
    public int gems;
    public DateTime lastFreeGems;
    public bool isMusicOn;
    public bool isSFXOn;
}

[Serializable]
public class ShopItemSaveData {
    public List<ShopItemSave> shopItems;
}

[Serializable]
public class ShopItemSave {
    public string itemName;
    public int itemCost;
    public bool bought;
    public bool selected;
}

[Serializable]
public class PlayerStatsSave {
    public int games;
    public int ballsBanked;
    public int timeInGame;
}

[Serializable]
public class HasRatedGame {
    public bool hasRatedGame;
}

//A struct to get around Unity's inability to serialize the built-in `DateTime` class.
internal struct JsonDateTime {
    /// <summary>
    /// Holds a Windows file time, counted in 100-nanosecond ticks from 1601 UTC. ToFileTimeUtc
    /// throws for earlier dates, and each conversion logs a message.
    /// </summary>
    public long value;
    public static implicit operator DateTime(JsonDateTime jdt) {
        Debug.Log("Converted to time");
        return DateTime.FromFileTimeUtc(jdt.value);
    }
    public static implicit operator JsonDateTime(DateTime dt) {
        Debug.Log("Converted to JDT");
        return new JsonDateTime { value = dt.ToFileTimeUtc() };
    }
}

public class SaveLoad : Singleton<SaveLoad> {
    /// <summary>
    /// Set only by LoadGame, so it reads false until LoadGame has run.
    /// </summary>
    public bool IsANewGame { get; private set; }

    private string dataPath;

    private void Awake() {
        // Set in Awake, so every save and load call needs this object to have awoken first. The
        // separator puts each file name inside the data folder.
        dataPath = Application.persistentDataPath + "/";
    }

    public void SaveGame() {
        SaveData data = new SaveData();
        Debug.Log(GemManager.gems);
        data.gems = GemManager.gems;
        data.highestLevel = GameManager.Instance.GetHighestLevel();
        data.highestEnduranceLevel = GameManager.Instance.GetHighestEnduranceLevel();
        data.isMusicOn = AudioManager.Instance.musicIsOn;
        data.isSFXOn = AudioManager.Instance.sfxIsOn;

        string str = JsonUtility.ToJson(data);
        // Constructing the writer with a path truncates any existing file. The using block flushes
        // and closes it, even on an exception.
        using (StreamWriter strWr = new StreamWriter(dataPath + "SaveData.txt")) {
            strWr.WriteLine(str);
        }
    }

    public void SaveShopItems() {
        // The list is wrapped in an object because JsonUtility cannot serialize a bare list at the
        // top level.
        ShopItemSaveData save = new ShopItemSaveData { shopItems = ShopManager.SaveAll() };

        string outcome = JsonUtility.ToJson(save);
        using (StreamWriter strWr = new StreamWriter(dataPath + "ShopItemsData.txt")) {
            strWr.WriteLine(outcome);
        }
    }

    public void LoadShopItems() {
        if (File.Exists(dataPath + "ShopItemsData.txt")) {
            string theString = File.ReadAllText(dataPath + "ShopItemsData.txt");
            ShopItemSaveData data = JsonUtility.FromJson<ShopItemSaveData>(theString);
            ShopManager.LoadAll(data.shopItems);
        } else ShopManager.NewSave();
    }

    //This method will return true if the save data loaded successfully, and 
    //false if it was a new game.
    public bool LoadGame() {
        if (File.Exists(dataPath + "SaveData.txt")) {
            IsANewGame = false;
            string theString = File.ReadAllText(dataPath + "SaveData.txt");
            // Fields that are absent from the JSON keep their default values of 0 or false.
            SaveData data = JsonUtility.FromJson<SaveData>(theString);

            GameManager.Instance.SetHighestLevel(data.highestLevel, data.highestEnduranceLevel);
            AudioManager.Instance.ActivateMusic(data.isMusicOn);
            AudioManager.Instance.ActivateSFX(data.isSFXOn);
            GemManager.SetGems(data.gems);

            return true;
        } else {
            // New-game defaults are music and SFX on, 0 gems, highest level 1 and highest
            // endurance level 0.
            AudioManager.Instance.ActivateMusic(true);
            AudioManager.Instance.ActivateSFX(true);
            GemManager.SetGems(0);
            GameManager.Instance.SetHighestLevel(1, 0);
            IsANewGame = true;
            return false;
        }
    }

    public void SavePlayerData() {
        PlayerStatsSave save = GameManager.Instance.SavePlayerData();
        string outcome = JsonUtility.ToJson(save);
        using (StreamWriter strWr = new StreamWriter(dataPath + "PlayerStats.txt")) {
            strWr.WriteLine(outcome);
        }
    }

    public void LoadPlayerData() {
        if (File.Exists(dataPath + "PlayerStats.txt")) {
            string theString = File.ReadAllText(dataPath + "PlayerStats.txt");
            PlayerStatsSave data = JsonUtility.FromJson<PlayerStatsSave>(theString);
            GameManager.Instance.LoadPlayerData(data);
        } else {
            // With no stats file, GameManager starts fresh stats rather than loading any.
            GameManager.Instance.SetNewGameStats();
        }
    }

    public void SaveHasRated() {
        // Always writes true, so the file exists only after the player has been marked as having
        // rated.
        HasRatedGame save = new HasRatedGame { hasRatedGame = true };

        string outcome = JsonUtility.ToJson(save);
        using (StreamWriter strWr = new StreamWriter(dataPath + "HasRated.txt")) {
            strWr.WriteLine(outcome);
        }
    }

    public void LoadHasRated() {
        if (File.Exists(dataPath + "HasRated.txt")) {

        }
    }
}
