// The host's part: lays out the two scenes in code, as their scene files would, and plays them,
// clicking the button named on each input line.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// These four sprites are shared by both scene builders, so the menu's managers and the reading
    /// scene's managers hold the same sprite objects, and a rebuilt scene gets these same instances
    /// again.
    /// </summary>
    static readonly Sprite background1 = new Sprite("Background1");
    static readonly Sprite background2 = new Sprite("Background2");
    static readonly Sprite background3 = new Sprite("Background3");
    static readonly Sprite cardBack = new Sprite("CardBack");

    /// <summary>
    /// Input is read until it ends. The screen is reprinted only after a click that found its
    /// button, so an unknown name prints just the message from Click.
    /// </summary>
    public static void Main()
    {
        Open();
        Console.Write(Engine.Print());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (Click(line.Trim()))
            {
                Console.Write(Engine.Print());
            }
        }
    }

    /// <summary>
    /// Registers the scenes and loads MainMenu.
    /// </summary>
    public static void Open()
    {
        // Builders are registered by name. LoadScene destroys every root object and then calls the
        // builder, so both must be registered before the first load.
        SceneManager.scenes["MainMenu"] = MainMenu;
        SceneManager.scenes["TarotReadingMainScene"] = ReadingScene;
        SceneManager.LoadScene("MainMenu");
        // LoadScene only creates objects; the new behaviours get Awake and Start here, so the menu
        // is fully set up before the first print.
        Engine.RunPending();
    }

    /// <summary>
    /// Clicks the first active button of that name; false, said on the console, when there is none.
    /// </summary>
    public static bool Click(string name)
    {
        // Find returns only active objects, so a button under an inactive parent counts as absent,
        // just as a missing one does.
        GameObject target = GameObject.Find(name);
        // An object that has the name but no Button component also counts as absent.
        Button button = target == null ? null : target.GetComponent<Button>();
        if (button == null)
        {
            Console.WriteLine("No active button named \"" + name + "\".");
            return false;
        }
        Console.WriteLine("> " + name);
        button.onClick.Invoke();
        // Listeners may create or activate behaviours, or rebuild the whole scene; RunPending
        // gives them Awake and Start before the caller prints or inspects anything.
        Engine.RunPending();
        return true;
    }

    /// <summary>
    /// The four background buttons sit under SettingsPanel, so while that panel is inactive Find
    /// cannot reach them. ReadingButton calls the SceneLoader's ReadingScene method.
    /// </summary>
    static void MainMenu()
    {
        BackgroundManager manager = Make("BackgroundManager").AddComponent<BackgroundManager>();
        manager.settingsButton = Make("SettingsButton").AddComponent<Button>();
        manager.settingsPanel = Make("SettingsPanel");
        Transform panel = manager.settingsPanel.transform;
        manager.background1Button = Make("Background1Button", panel).AddComponent<Button>();
        manager.background2Button = Make("Background2Button", panel).AddComponent<Button>();
        manager.background3Button = Make("Background3Button", panel).AddComponent<Button>();
        manager.closeButton = Make("CloseButton", panel).AddComponent<Button>();
        manager.background1 = background1;
        manager.background2 = background2;
        manager.background3 = background3;
        Wire("ReadingButton", Make("SceneLoader").AddComponent<SceneLoader>().ReadingScene);
    }

    /// <summary>
    /// DeckManager, SpreadManager and CardDrawManager each receive the same DeckArea transform, so
    /// they all work on one child list of cards.
    /// </summary>
    static void ReadingScene()
    {
        GameObject background = Make("Background");
        ReadingBackgroundManager reading = background.AddComponent<ReadingBackgroundManager>();
        reading.backgroundImage = background.AddComponent<Image>();
        reading.background1 = background1;
        reading.background2 = background2;
        reading.background3 = background3;

        SidePanelManager side = Make("SidePanelManager").AddComponent<SidePanelManager>();
        side.sidePanel = Make("SidePanel");
        side.cardNameText = Make("CardNameText", side.sidePanel.transform).AddComponent<TextMeshProUGUI>();
        side.cardMeaningText = Make("CardMeaningText", side.sidePanel.transform).AddComponent<TextMeshProUGUI>();

        Transform deckArea = Make("DeckArea").transform;
        DeckManager deck = Make("DeckManager").AddComponent<DeckManager>();
        deck.deckArea = deckArea;
        deck.deckAnimator = deckArea.gameObject.AddComponent<Animator>();
        // The templates sit under an inactive holder. They are therefore left out of the printout
        // and out of Find, and Engine never gives their CardBehaviors Awake or Start. The player
        // clicks the (Clone) copies instead.
        Transform prefabs = Make("CardPrefabs").transform;
        prefabs.gameObject.SetActive(false);
        deck.cardPrefabs = new List<GameObject>
        {
            Card("TheFool", "The Fool", "New beginnings, spontaneity, a leap of faith.",
                "Recklessness, hesitation, a risk taken blindly.", prefabs),
            Card("TheMagician", "The Magician", "Willpower, skill, ideas turned into action.",
                "Manipulation, untapped talent, scattered aims.", prefabs),
            Card("TheHighPriestess", "The High Priestess", "Intuition, inner knowledge, mystery.",
                "Secrets kept, intuition ignored, withdrawal.", prefabs),
        };

        SpreadManager spread = Make("SpreadManager").AddComponent<SpreadManager>();
        spread.deckArea = deckArea;
        // Each spread gets children Slot1 to SlotN; FiveCardSpread, for example, gets Slot1 to
        // Slot5. A card placed in a slot has the spread as its grandparent.
        spread.singleCardSpread = Spread("SingleCardSpread", 1);
        spread.fiveCardSpread = Spread("FiveCardSpread", 5);
        spread.tenCardSpread = Spread("TenCardSpread", 10);
        spread.settingsPanel = Make("SpreadSettingsPanel");
        Transform panel = spread.settingsPanel.transform;
        // These four buttons are children of SpreadSettingsPanel, so they can be clicked only
        // while that panel is active.
        Wire("SingleCardButton", spread.SetSingleCardSpread, panel);
        Wire("FiveCardButton", spread.SetFiveCardSpread, panel);
        Wire("TenCardButton", spread.SetTenCardSpread, panel);
        Wire("CloseSpreadSettingsButton", spread.CloseSettingsPanel, panel);
        Wire("SpreadSettingsButton", spread.OpenSettingsPanel);
        Wire("ResetButton", spread.ResetToDefault);
        Wire("ShuffleButton", deck.ShuffleDeck);
        Wire("ResetDeckButton", deck.ResetDeck);

        CardDrawManager draw = Make("CardDrawManager").AddComponent<CardDrawManager>();
        draw.deckArea = deckArea;
        draw.spreadArea = Make("SpreadArea").transform;
        Wire("DrawButton", draw.DrawCard);
        Wire("HomeButton", Make("SceneLoader").AddComponent<SceneLoader>().HomeScreen);
    }

    /// <summary>
    /// With a null parent the object stays at root level. The constructor has already added it to
    /// the roots, and SetParent removes it from there and adds it to the sibling list of its new
    /// parent.
    /// </summary>
    static GameObject Make(string name, Transform parent = null)
    {
        GameObject made = new GameObject(name);
        made.transform.SetParent(parent);
        return made;
    }

    /// <summary>
    /// The button object is named after the input word it answers to. The listener is the given
    /// method, already bound to its manager instance.
    /// </summary>
    static void Wire(string name, UnityAction action, Transform parent = null)
    {
        Make(name, parent).AddComponent<Button>().onClick.AddListener(action);
    }

    static Transform Spread(string name, int slots)
    {
        Transform spread = Make(name).transform;
        for (int i = 1; i <= slots; i++)
        {
            Make("Slot" + i, spread);
        }
        return spread;
    }

    /// <summary>
    /// A card prefab; its button calls its own CardBehavior, as the prefab file wires it.
    /// </summary>
    static GameObject Card(string name, string cardName, string upright, string reversed, Transform holder)
    {
        // Each card gets its own face sprite, named after the object, while all of them share the
        // one cardBack sprite.
        GameObject card = Make(name, holder);
        card.AddComponent<Image>();
        CardBehavior behavior = card.AddComponent<CardBehavior>();
        behavior.cardName = cardName;
        behavior.uprightMeaning = upright;
        behavior.reversedMeaning = reversed;
        behavior.cardBack = cardBack;
        behavior.cardFace = new Sprite(name);
        // The listener's target is this CardBehavior, so Instantiate rebinds it to the copy's own
        // CardBehavior, and clicking a clone acts on that clone.
        card.AddComponent<Button>().onClick.AddListener(behavior.OnCardClick);
        return card;
    }
}
