/*
 * Places clicked cards into the slots of one of three spread layouts, chosen by an integer stored
 * in PlayerPrefs. Selecting a spread saves its card count (1, 5 or 10) and rebuilds a queue of
 * free slots from that layout's children. Each placed card fills the front slot, gets a random
 * orientation and shows its details. ResetToDefault returns placed cards to the deck and rebuilds
 * the queue from the saved choice.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpreadManager : MonoBehaviour
{
    private const string SelectedSpreadKey = "SelectedSpread";

    [Header("Deck & Spreads")]
    public Transform deckArea;
    public Transform singleCardSpread;
    public Transform fiveCardSpread;
    public Transform tenCardSpread;

    private Transform activeSpread;
    /// <summary>
    /// Free slots in hierarchy order; a slot leaves this list when a card fills it.
    /// </summary>
    private List<Transform> spreadSlots = new List<Transform>();
    /// <summary>
    /// Cards placed since the last reset, used to refuse a second placement of the same card and to
    /// return them all on reset.
    /// </summary>
    private List<GameObject> spreadCards = new List<GameObject>();

    public GameObject settingsPanel;

    void Start()
    {
        settingsPanel.SetActive(false);
        LoadSelectedSpread();
    }

    private void LoadSelectedSpread()
    {
        int selectedSpread = PlayerPrefs.GetInt(SelectedSpreadKey, 1);

        // Any stored value other than 5 or 10, including a missing key, picks the single-card
        // spread.
        switch (selectedSpread)
        {
            case 1:
                SetActiveSpread(singleCardSpread);
                break;
            case 5:
                SetActiveSpread(fiveCardSpread);
                break;
            case 10:
                SetActiveSpread(tenCardSpread);
                break;
            default:
                SetActiveSpread(singleCardSpread);
                break;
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

    public void SetSingleCardSpread()
    {
        SetSpreadAndSave(1, singleCardSpread);
    }

    public void SetFiveCardSpread()
    {
        SetSpreadAndSave(5, fiveCardSpread);
    }

    public void SetTenCardSpread()
    {
        SetSpreadAndSave(10, tenCardSpread);
    }


    private void SetSpreadAndSave(int spreadType, Transform spread)
    {
        PlayerPrefs.SetInt(SelectedSpreadKey, spreadType);
        PlayerPrefs.Save();
        SetActiveSpread(spread);
    }


    private void SetActiveSpread(Transform spread)
    {
        // A null layout leaves the previous spread and its slot list unchanged.
        if (spread == null)
        {
            Debug.LogWarning("Attempted to set a null spread.");
            return;
        }

        activeSpread = spread;
        spreadSlots.Clear();

        // Every child counts as free, even one already holding a card if the layout is switched
        // back before a reset.
        foreach (Transform slot in activeSpread)
        {
            spreadSlots.Add(slot);
        }

        Debug.Log("Active spread set to: " + spread.name);
    }

    public void MoveCardToSpread(GameObject card)
    {
        if (spreadCards.Contains(card))
        {
            return;
        }

        if (activeSpread != null && spreadSlots.Count > 0)
        {

            // Slots fill front to back. For example, with three slots the third card takes the
            // last one, and a fourth click logs the warning.
            Transform targetSlot = spreadSlots[0];
            spreadSlots.RemoveAt(0);

            card.transform.SetParent(targetSlot);
            card.transform.localPosition = Vector3.zero;
            card.transform.localScale = Vector3.one;
            spreadCards.Add(card);

            CardBehavior cardBehavior = card.GetComponent<CardBehavior>();
            if (cardBehavior != null)
            {
                cardBehavior.SetOrientation();

                string meaning = cardBehavior.isReversed ? cardBehavior.reversedMeaning : cardBehavior.uprightMeaning;

                // SidePanelManager.Instance must exist here, as it is used without a null check.
                SidePanelManager.Instance.DisplayCardDetails(cardBehavior.cardName, meaning);
            }
        }
        else
        {
            Debug.LogWarning("No active spread or no available slots!");
        }
    }

    public void ResetToDefault()
    {
        foreach (var card in spreadCards)
        {
            // Reparenting appends each card after the deck's existing children, and ResetCard then
            // turns it face down.
            card.transform.SetParent(deckArea); 
            card.transform.localPosition = Vector3.zero; 
            card.transform.localScale = Vector3.one; 
            CardBehavior cardBehavior = card.GetComponent<CardBehavior>();
            if (cardBehavior != null)
            {
                cardBehavior.ResetCard();
            }
        }

        spreadCards.Clear();
        spreadSlots.Clear();

        LoadSelectedSpread();

        Debug.Log("Application reset: Cards returned to deck, but spread selection persists.");
    }

}
