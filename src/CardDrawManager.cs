/*
 * Moves cards one at a time into the spread area from a list of the deck area's children captured
 * at Start, until the spread area holds maxCardsInSpread children.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardDrawManager : MonoBehaviour
{
    public Transform deckArea; 
    public Transform spreadArea; 
    public int maxCardsInSpread = 5; 

    private List<GameObject> deckCards = new List<GameObject>(); 

    private void Start()
    {
        foreach (Transform card in deckArea)
        {
            deckCards.Add(card.gameObject);
        }
    }

    public void DrawCard()
    {
        // Cards destroyed by a deck reset leave the snapshot.
        deckCards.RemoveAll(card => card == null);
        // Takes the list's last entry. For example, with maxCardsInSpread 5 and five children
        // already under spreadArea, nothing moves.
        if (deckCards.Count > 0 && spreadArea.childCount < maxCardsInSpread)
        {
            GameObject drawnCard = deckCards[deckCards.Count - 1]; 
            deckCards.RemoveAt(deckCards.Count - 1); 

            drawnCard.transform.SetParent(spreadArea);

            drawnCard.transform.localPosition = Vector3.zero; 
            drawnCard.transform.localScale = Vector3.one;     
        }
    }
}
