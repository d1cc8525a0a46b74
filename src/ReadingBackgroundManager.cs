/*
 * Shows the background chosen through BackgroundManager by passing this scene's three sprites to
 * its stored-ID lookup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReadingBackgroundManager : MonoBehaviour
{
    public Image backgroundImage; 

    public Sprite background1;
    public Sprite background2;
    public Sprite background3;

    void Start()
    {
        backgroundImage.sprite = BackgroundManager.GetSelectedBackground(background1, background2, background3);
    }
}
