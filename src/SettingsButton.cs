/*
 * Shows, hides or toggles the settings panel and keeps a flag matching its active state; the panel
 * starts hidden, and Toggle chooses by that flag.
 */
using UnityEngine;

public class SettingsButton : MonoBehaviour
{
    [SerializeField] private GameObject settingsContainer;

    private bool isShown;

    private void Start()
    {
        Hide();
    }

    public void Show()
    {
        isShown = true;
        settingsContainer.SetActive(isShown);
    }

    public void Hide()
    {
        isShown = false;
        settingsContainer.SetActive(isShown);
    }

    public void Toggle()
    {
        if (isShown)
            Hide();
        else
            Show();
    }
}
