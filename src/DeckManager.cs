/*
 * Spawns a set number of card instances from prefabs into the deck area and keeps its own list of
 * them. ResetDeck first sends spread cards back through SpreadManager, then destroys and respawns
 * every listed card and hides the side panel. ShuffleDeck permutes the list and copies the new
 * order into the hierarchy.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeckManager : MonoBehaviour
{
    public List<GameObject> cardPrefabs;
    public Transform deckArea;

    public int numberOfCardsToSpawn = 5;
    private List<GameObject> instantiatedCards = new List<GameObject>();

    public Animator deckAnimator;

    private void Start()
    {
        PopulateDeck();
    }

    void PopulateDeck()
    {
        if (cardPrefabs.Count == 0)
        {
            Debug.LogWarning("Card prefabs list is empty. Please populate it in the editor.");
            return;
        }

        for (int i = 0; i < numberOfCardsToSpawn; i++)
        {
            // Cycles through the prefabs, so 5 cards from 3 prefabs use indices 0, 1, 2, 0, 1; the
            // empty-list check above keeps this modulo from dividing by zero.
            int cardIndex = i % cardPrefabs.Count; 
            GameObject card = Instantiate(cardPrefabs[cardIndex], deckArea);
            card.transform.localPosition = Vector3.zero;
            card.transform.localRotation = Quaternion.identity;
            instantiatedCards.Add(card); 
        }
    }

    public void ResetDeck()
    {
        // Cards in the spread go back to the deck first, so its slots are free for the new cards.
        SpreadManager spreadManager = FindObjectOfType<SpreadManager>();
        if (spreadManager != null)
        {
            spreadManager.ResetToDefault();
        }

        foreach (var card in instantiatedCards)
        {
            if (card != null)
            {
                Destroy(card);
            }
        }

        instantiatedCards.Clear();

        PopulateDeck();

        if (SidePanelManager.Instance != null)
        {
            SidePanelManager.Instance.HideSidePanel();
        }

        Debug.Log("Deck reset and side panel closed.");
    }

    public void ShuffleDeck()
    {
        // The animation trigger fires even when the deck then turns out to be empty.
        if (deckAnimator != null)
        {
            deckAnimator.SetTrigger("Shuffle");
        }

        if (instantiatedCards.Count == 0)
        {
            Debug.LogWarning("No cards to shuffle. The deck is empty.");
            return;
        }

        // This is a Fisher–Yates shuffle, and Random.Range with int bounds excludes the upper
        // bound, so randomIndex is 0..i. For example, [A, B, C] with i = 2 and randomIndex 0
        // becomes [C, B, A].
        for (int i = instantiatedCards.Count - 1; i > 0; i--)
        {
            int randomIndex = Random.Range(0, i + 1);
            var temp = instantiatedCards[i];
            instantiatedCards[i] = instantiatedCards[randomIndex];
            instantiatedCards[randomIndex] = temp;
        }

        for (int i = 0; i < instantiatedCards.Count; i++)
        {
            // Puts each card at its list position among its parent's children.
            instantiatedCards[i].transform.SetSiblingIndex(i);
        }

        Debug.Log("Deck shuffled.");
    }
}
