/*
 * Loads the player's saved environment set, coin count and gem count from PlayerPrefs when the
 * component wakes, and makes itself SharedInstance; Serialize writes the same three keys back and
 * saves them, so a later Awake reads what was last serialized.
 */
using UnityEngine;

/// <summary>
/// The player's saved profile, kept in PlayerPrefs.
/// </summary>
public class GameProfile : MonoBehaviour
{
    public static GameProfile SharedInstance;

    public class PlayerData
    {
        public int savedEnvSet = 1;
        public int coinCount;
        public int specialCurrencyCount;
    }

    public PlayerData Player = new PlayerData();

    void Awake()
    {
        SharedInstance = this;
        // A missing key gives 1, the same as the field's initial value.
        Player.savedEnvSet = PlayerPrefs.GetInt("savedEnvSet", 1);
        Player.coinCount = PlayerPrefs.GetInt("coinCount", 0);
        Player.specialCurrencyCount = PlayerPrefs.GetInt("specialCurrencyCount", 0);
    }

    public void Serialize()
    {
        PlayerPrefs.SetInt("savedEnvSet", Player.savedEnvSet);
        PlayerPrefs.SetInt("coinCount", Player.coinCount);
        PlayerPrefs.SetInt("specialCurrencyCount", Player.specialCurrencyCount);
        PlayerPrefs.Save();
    }
}
