/*
 * Represents one tarot card that starts face down. When the card is clicked, it asks SpreadManager
 * to place it. If placement succeeds, the card shows its face with a random upright or reversed
 * turn and sends its name and matching meaning to the side panel. A static field shared by every
 * instance tracks which card was last shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardBehavior : MonoBehaviour
{
    public string cardName;    
    public string uprightMeaning; 
    public string reversedMeaning; 
    public Sprite cardBack;        
    public Sprite cardFace;        

    private Image cardImage;       
    public bool isReversed;        

    private SpreadManager spreadManager;

    private static CardBehavior currentlySelectedCard = null;

    void Start()
    {
        cardImage = GetComponent<Image>();
        cardImage.sprite = cardBack;    
        spreadManager = FindObjectOfType<SpreadManager>();
    }

    public void OnCardClick()
    {
        if (spreadManager != null)
        {
            Transform parentBefore = transform.parent;
            spreadManager.MoveCardToSpread(this.gameObject);
            // MoveCardToSpread reparents the card only when a free slot exists and the card isn't
            // already placed, so an unchanged parent means nothing was placed.
            if (transform.parent == parentBefore)
            {
                return;
            }
            // This roll replaces the one MoveCardToSpread already made, and the panel is rewritten
            // to match it.
            SetRandomOrientation();
            DisplayCardDetails();
        }
    }

    public void ResetCard()
    {
        cardImage.sprite = cardBack;
        transform.rotation = Quaternion.identity; 
    }

    public void DisplayCardDetails()
    {
        if (currentlySelectedCard != null && currentlySelectedCard != this)
        {
            currentlySelectedCard.DeselectCard();
        }

        currentlySelectedCard = this;

        string meaning = isReversed ? reversedMeaning : uprightMeaning;

        SidePanelManager.Instance.DisplayCardDetails(cardName, meaning);
    }

    public void DeselectCard()
    {
        currentlySelectedCard = null;
    }

    private void SetRandomOrientation()
    {
        // Random.value lies in [0, 1], so about half the draws come out reversed, shown as a 180°
        // turn about the z axis.
        isReversed = Random.value > 0.5f;
        cardImage.sprite = cardFace;
        transform.rotation = isReversed ? Quaternion.Euler(0f, 0f, 180f) : Quaternion.identity;
    }

    public void SetOrientation()
    {
        bool reversed = UnityEngine.Random.value > 0.5f;
        transform.rotation = reversed ? Quaternion.Euler(0f, 0f, 180f) : Quaternion.identity;
        isReversed = reversed;
    }
}
