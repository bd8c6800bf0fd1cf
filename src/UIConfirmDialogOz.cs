/*
 * Holds a yes/no dialog as plain state: ShowConfirmDialog stores its text and button labels and
 * marks it shown. Each click handler hides the dialog before raising its static event, so
 * listeners find it closed, and clicks on any instance reach the same subscribers.
 */
using System;

/// <summary>
/// A yes/no dialog. Each button closes it and raises its event.
/// </summary>
public class UIConfirmDialogOz
{
    public static event Action onPositiveResponse;
    public static event Action onNegativeResponse;

    public bool isShown;
    public string text;
    public string negativeButtonText;
    public string positiveButtonText;

    public void ShowConfirmDialog(string text, string negativeButton, string positiveButton)
    {
        this.text = text;
        negativeButtonText = negativeButton;
        positiveButtonText = positiveButton;
        isShown = true;
    }

    public void OnPositiveButtonClick()
    {
        isShown = false;
        onPositiveResponse?.Invoke();
    }

    public void OnNegativeButtonClick()
    {
        isShown = false;
        onNegativeResponse?.Invoke();
    }
}
