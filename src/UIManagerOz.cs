using UnityEngine;

/// <summary>
/// Holds the game's views. No renderer is here: each view keeps what it shows in plain fields.
/// </summary>
public class UIManagerOz : MonoBehaviour
{
    public static UIManagerOz SharedInstance;

    public UIInGameViewControllerOz inGameVC = new UIInGameViewControllerOz();
    public UIConfirmDialogOz confirmDialog = new UIConfirmDialogOz();
    public UIPaperViewControllerOz PaperVC = new UIPaperViewControllerOz();
    public UIOkayDialogOz okayDialog = new UIOkayDialogOz();

    void Awake()
    {
        SharedInstance = this;
    }
}

public class UIInGameViewControllerOz
{
    public UIResurrectMenuOz resurrectMenu2 = new UIResurrectMenuOz();
}

/// <summary>
/// Shown when the player dies; OnResurrect closes it and the run goes on.
/// </summary>
public class UIResurrectMenuOz
{
    public bool isShown;

    public void OnResurrect()
    {
        isShown = false;
    }
}

/// <summary>
/// Shows the player's coins and gems.
/// </summary>
public class UIPaperViewControllerOz
{
    public int coinCount;
    public int gemCount;

    public void UpdateCurrency()
    {
        coinCount = GameProfile.SharedInstance.Player.coinCount;
        gemCount = GameProfile.SharedInstance.Player.specialCurrencyCount;
    }
}

public class UIOkayDialogOz
{
    public bool isShown;
    public string text;
    public string buttonText;

    public void ShowOkayDialog(string text, string button)
    {
        this.text = text;
        buttonText = button;
        isShown = true;
    }
}
