/*
 * Holds one shared side panel that shows a card's name and meaning. The first instance becomes the
 * static Instance, and any later instance destroys its own GameObject.
 */
using UnityEngine;
using TMPro;

public class SidePanelManager : MonoBehaviour
{
    public GameObject sidePanel;
    public TextMeshProUGUI cardNameText; 
    public TextMeshProUGUI cardMeaningText;

    public static SidePanelManager Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

        }
        else
        {
            Destroy(gameObject); 
        }
    }

    private void Start()
    {
        if (sidePanel != null)
        {
            sidePanel.SetActive(false);
        }
    }

    public void DisplayCardDetails(string cardName, string cardMeaning)
    {
        // Without a panel assigned, both show and hide do nothing and the text fields are left
        // untouched.
        if (sidePanel != null)
        {
            sidePanel.SetActive(true);
            cardNameText.text = cardName;
            cardMeaningText.text = cardMeaning;
        }
    }

    public void HideSidePanel()
    {
        if (sidePanel != null)
        {
            sidePanel.SetActive(false);
            cardNameText.text = "";
            cardMeaningText.text = "";
        }
    }
}
