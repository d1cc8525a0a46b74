/*
 * Each test drives the host through Program.Click by button name, then checks the hierarchy, the
 * components and PlayerPrefs. Every test first calls Program.Open, directly or through
 * OpenReading. Loading MainMenu destroys every root object, so no scene objects carry over from
 * the previous test. PlayerPrefs do carry over, both in memory and in the file, so each test that
 * depends on a stored value sets it before opening. Play fails on the first missing button, and
 * OpenReading stores the spread before entering the reading scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Plays the scenes of example/ by button name, as a player would, and reads the scene after. The
/// engine's state is static: xunit runs the tests of one class one at a time.
/// </summary>
public class SceneTests
{
    /// <summary>
    /// The name is passed as the assert message, so a failure names the missing button; later names
    /// are not clicked.
    /// </summary>
    static void Play(params string[] names)
    {
        foreach (string name in names)
        {
            Assert.True(Program.Click(name), name);
        }
    }

    /// <summary>
    /// The spread is stored before the reading scene is built, so the scene starts with it. Open
    /// first returns to MainMenu so that the click can reach ReadingButton.
    /// </summary>
    static void OpenReading(int spread)
    {
        PlayerPrefs.SetInt("SelectedSpread", spread);
        Program.Open();
        Play("ReadingButton");
    }

    /// <summary>
    /// This gives a snapshot of the direct children, in order. It throws a NullReferenceException
    /// when no active object has that name.
    /// </summary>
    static List<Transform> Children(string name)
    {
        return GameObject.Find(name).transform.Cast<Transform>().ToList();
    }

    static string SpriteOf(Transform card)
    {
        return card.GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void BackgroundIsPickedAndSavedAtOnce()
    {
        Program.Open();
        Play("SettingsButton", "Background2Button");
        Assert.Equal(2, PlayerPrefs.GetInt("SelectedBackground", 0));
        // Reading the file shows that Save ran during the click, not only SetInt.
        Assert.Contains("SelectedBackground=2", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt")));
        Play("CloseButton");
        // Find skips inactive objects, so a null here means the panel is inactive or gone.
        Assert.Null(GameObject.Find("SettingsPanel"));
    }

    [Theory]
    [InlineData(3, "Background3")]
    [InlineData(7, "Background1")]
    public void ReadingSceneShowsTheChosenBackground(int stored, string shown)
    {
        // A value outside the three backgrounds, such as 7, is expected to show Background1.
        PlayerPrefs.SetInt("SelectedBackground", stored);
        OpenReading(1);
        Assert.Equal(shown, GameObject.Find("Background").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void ReadingWorksAgainAfterGoingHome()
    {
        OpenReading(5);
        Play("HomeButton");
        // DeckArea exists only in the reading scene, so its absence shows that HomeButton left
        // that scene.
        Assert.Null(GameObject.Find("DeckArea"));
        // Clicking a card after entering again checks that the rebuilt scene fills the side panel.
        Play("ReadingButton", "TheFool(Clone)");
        Assert.Equal("The Fool", GameObject.Find("CardNameText").GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void DeckIsSpawnedFromThePrefabsInTurnShowingBacks()
    {
        OpenReading(1);
        List<Transform> deck = Children("DeckArea");
        // The deck holds five cards that take the three prefabs in turn, so the fourth and fifth
        // wrap back to the first two.
        Assert.Equal(new[] { "TheFool(Clone)", "TheMagician(Clone)", "TheHighPriestess(Clone)", "TheFool(Clone)", "TheMagician(Clone)" },
            deck.Select(card => card.name));
        Assert.All(deck, card => Assert.Equal("CardBack", SpriteOf(card)));
    }

    [Fact]
    public void ShuffleTriggersTheAnimatorAndReordersTheSameCards()
    {
        OpenReading(1);
        List<Transform> before = Children("DeckArea");
        StringWriter console = new StringWriter();
        // The console is captured so that the stub Animator's log line can be checked.
        Console.SetOut(console);
        bool reordered = false;
        // A shuffle is random and may keep the order, so it is retried up to 20 times until the
        // order differs.
        for (int i = 0; i < 20 && !reordered; i++)
        {
            Play("ShuffleButton");
            reordered = !Children("DeckArea").SequenceEqual(before);
        }
        Assert.True(reordered);
        // The same card objects remain, only reordered; no card was replaced or lost.
        Assert.True(before.ToHashSet().SetEquals(Children("DeckArea")));
        Assert.Contains("trigger Shuffle", console.ToString());
    }

    [Fact]
    public void ResetDeckSpawnsFreshCardsAndClearsTheSidePanel()
    {
        OpenReading(1);
        List<Transform> before = Children("DeckArea");
        Play("TheFool(Clone)", "ResetDeckButton");
        // Destroyed objects compare equal to null, so this shows every old card was destroyed, not
        // merely moved.
        Assert.All(before, card => Assert.True(card == null));
        Assert.Equal(5, Children("DeckArea").Count);
        Assert.False(SidePanelManager.Instance.sidePanel.activeSelf);
        Assert.Equal("", SidePanelManager.Instance.cardNameText.text);
        Assert.Equal("", SidePanelManager.Instance.cardMeaningText.text);
        // The third fresh card goes to Slot1, which shows the reset also freed the slot the old
        // card had taken.
        Transform fresh = Children("DeckArea")[2];
        Play(fresh.name, "DrawButton");
        Assert.Equal("Slot1", fresh.parent.name);
        Assert.Empty(Children("SpreadArea"));
    }

    [Theory]
    [InlineData(10, "TenCardSpread")]
    [InlineData(42, "SingleCardSpread")]
    public void SavedSpreadIsLoadedAtStart(int stored, string spread)
    {
        // 42 is not a known spread and is expected to fall back to the single-card spread.
        OpenReading(stored);
        Transform card = Children("DeckArea")[0];
        Play(card.name);
        // A placed card sits in a slot under its spread, so its grandparent names the spread in
        // use.
        Assert.Equal(spread, card.parent.parent.name);
    }

    [Fact]
    public void SpreadButtonSavesAndActivatesTheSpread()
    {
        OpenReading(1);
        Play("SpreadSettingsButton", "FiveCardButton", "CloseSpreadSettingsButton");
        Assert.Null(GameObject.Find("SpreadSettingsPanel"));
        Assert.Equal(5, PlayerPrefs.GetInt("SelectedSpread", 0));
        Transform card = Children("DeckArea")[0];
        Play(card.name);
        Assert.Equal("FiveCardSpread", card.parent.parent.name);
    }

    [Fact]
    public void ClickedCardTakesTheNextSlotFaceUpWithItsMeaning()
    {
        OpenReading(5);
        List<Transform> deck = Children("DeckArea");
        // The second click on deck[2] leaves it in Slot2, so a card that is already placed does
        // not take another slot.
        Play(deck[0].name, deck[2].name, deck[2].name);
        Assert.Equal("Slot1", deck[0].parent.name);
        Assert.Equal("Slot2", deck[2].parent.name);
        Assert.Equal("TheHighPriestess", SpriteOf(deck[2]));
        CardBehavior card = deck[2].GetComponent<CardBehavior>();
        // Orientation is random, so the expected rotation and meaning follow the card's own
        // isReversed: 180 when reversed, 0 otherwise.
        Assert.Equal(card.isReversed ? 180f : 0f, deck[2].rotation.eulerAngles.z);
        Assert.Equal("The High Priestess", SidePanelManager.Instance.cardNameText.text);
        Assert.Equal(card.isReversed ? card.reversedMeaning : card.uprightMeaning, SidePanelManager.Instance.cardMeaningText.text);

        // After switching to the single-card spread, deck[1] fills its one slot; deck[3] finds no
        // free slot and stays in DeckArea, face down.
        Play("SpreadSettingsButton", "SingleCardButton", deck[1].name, deck[3].name);
        Assert.Equal("SingleCardSpread", deck[1].parent.parent.name);
        Assert.Equal("DeckArea", deck[3].parent.name);
        Assert.Equal("CardBack", SpriteOf(deck[3]));
    }

    [Fact]
    public void DrawMovesTopCardsToTheSpreadAreaUpToTheCap()
    {
        OpenReading(1);
        List<Transform> deck = Children("DeckArea");
        CardDrawManager drawer = UnityEngine.Object.FindObjectOfType<CardDrawManager>();
        // The cap is set on the live instance after Start has run, so with a cap of 2 the third
        // draw moves nothing.
        drawer.maxCardsInSpread = 2;
        Play("DrawButton", "DrawButton", "DrawButton");
        // Draw takes from the end of DeckArea's child list, so the last card goes first and the
        // spread area lists deck[4], then deck[3].
        Assert.Equal(new[] { deck[4], deck[3] }, Children("SpreadArea"));
        drawer.maxCardsInSpread = 5;
        Play("DrawButton", "DrawButton", "DrawButton", "DrawButton");
        // Raising the cap to 5 lets the remaining three cards in, which puts all five in reverse
        // deck order; the fourth click finds the deck empty.
        Assert.Equal(Enumerable.Reverse(deck), Children("SpreadArea"));
        Assert.Empty(Children("DeckArea"));
    }

    [Fact]
    public void ResetReadingReturnsCardsFaceDownAndKeepsTheSpread()
    {
        OpenReading(5);
        List<Transform> deck = Children("DeckArea");
        // Two cards are placed, in Slot1 and Slot2, before ResetButton is clicked.
        Play(deck[0].name, deck[1].name, "ResetButton");
        Assert.All(deck, card => Assert.Equal("DeckArea", card.parent.name));
        Assert.All(deck, card => Assert.Equal("CardBack", SpriteOf(card)));
        Assert.All(deck, card => Assert.Equal(0f, card.rotation.eulerAngles.z));
        // A card placed after the reset takes Slot1 again, and the five-card spread is still the
        // active one.
        Play(deck[2].name);
        Assert.Equal("Slot1", deck[2].parent.name);
        Assert.Equal("FiveCardSpread", deck[2].parent.parent.name);
    }
}
