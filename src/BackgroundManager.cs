/*
 * Lets the player pick one of three backgrounds from a settings panel and stores the choice as an
 * integer ID in PlayerPrefs. The static GetSelectedBackground reads that ID in any scene and maps
 * it to one of the three sprites the caller passes in.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundManager : MonoBehaviour
{
    [Header("UI Elements")]
    public GameObject settingsPanel;
    public Button settingsButton;
    public Button closeButton;
    public Button background1Button;
    public Button background2Button;
    public Button background3Button;

    [Header("Background Sprites")]
    public Sprite background1;
    public Sprite background2;
    public Sprite background3;

    /// <summary>
    /// The one key that both SelectBackground and GetSelectedBackground use; its stored value is 1,
    /// 2 or 3.
    /// </summary>
    private static string selectedBackgroundKey = "SelectedBackground";

    void Start()
    {
        settingsPanel.SetActive(false);

        settingsButton.onClick.AddListener(OpenSettingsPanel);
        closeButton.onClick.AddListener(CloseSettingsPanel);

        background1Button.onClick.AddListener(() => SelectBackground(1));
        background2Button.onClick.AddListener(() => SelectBackground(2));
        background3Button.onClick.AddListener(() => SelectBackground(3));

        // Writes ID 1 only when no choice has been saved yet, so an earlier choice survives later
        // scene loads.
        if (!PlayerPrefs.HasKey(selectedBackgroundKey))
        {
            PlayerPrefs.SetInt(selectedBackgroundKey, 1);
            PlayerPrefs.Save();
        }
    }

    public void OpenSettingsPanel()
    {
        settingsPanel.SetActive(true);
    }

    public void CloseSettingsPanel()
    {
        settingsPanel.SetActive(false);
    }

    public void SelectBackground(int backgroundID)
    {
        PlayerPrefs.SetInt(selectedBackgroundKey, backgroundID);
        PlayerPrefs.Save();
        Debug.Log("Selected Background ID: " + backgroundID);
    }

    public static Sprite GetSelectedBackground(Sprite bg1, Sprite bg2, Sprite bg3)
    {
        // A missing key falls back to 1, and the switch sends any ID other than 2 or 3 to bg1; for
        // example, a stored 7 yields bg1.
        int selected = PlayerPrefs.GetInt(selectedBackgroundKey, 1); 
        switch (selected)
        {
            case 2: return bg2;
            case 3: return bg3;
            default: return bg1;
        }
    }
}
