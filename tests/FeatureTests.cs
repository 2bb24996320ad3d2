/*
 * Drives the game end to end through Program, which every test calls first. Each test starts
 * either on the example's own assets (null) or on a folder built by TestAssets, then sends text
 * commands such as deck, left, skip, wait and back. It checks the returned screen dumps,
 * PlayerPrefs and, where the screen shows nothing, fields of the game's objects. Several tests
 * call Program.Start again partway through to begin a second scenario on other assets.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a feature of the game, driven through the example's scenes and commands.
/// </summary>
public class FeatureTests
{
    /// <summary>
    /// A StreamingAssets folder of the test's own, holding the deck "T" with this Deck.csv, the
    /// shared music and the given files.
    /// </summary>
    public static string TestAssets(string deckCsv, params string[] otherFiles)
    {
        // The folder sits at one fixed path under the test binaries and is deleted first, so files
        // left by an earlier test never leak into the next deck.
        string root = Path.Combine(System.AppContext.BaseDirectory, "TestAssets");
        if (Directory.Exists(root))
            Directory.Delete(root, true);
        Directory.CreateDirectory(Path.Combine(root, "Decks", "T"));
        // The list holds the single deck T marked U, so menu button 1 is always this deck and is
        // on.
        File.WriteAllText(Path.Combine(root, "Decks", "DecksList.csv"), "T;U");
        File.WriteAllText(Path.Combine(root, "Decks", "T", "Deck.csv"), deckCsv);
        // Every file is written empty, because the tests check only which path the game reports
        // playing or loading.
        foreach (string file in new[] { "Decks/backgroundMusic.wav" }.Concat(otherFiles))
            File.WriteAllText(Path.Combine(root, file), "");
        return root;
    }

    /// <summary>
    /// Starts on the given deck and enters it with "deck 1", which is the only entry in the
    /// generated list; the first CardsManager found is the game's one manager for that scene.
    /// </summary>
    public static CardsManager PlayDeck(string deckCsv, params string[] otherFiles)
    {
        Program.Start(TestAssets(deckCsv, otherFiles));
        Program.Command("deck 1");
        return Object.FindObjectsOfType<CardsManager>()[0];
    }

    [Fact]
    public void DeckMenu_ShowsOneButtonPerDeckAndLocksTheLaterOnes()
    {
        // Null makes the game use the example's own assets, with the Forest and Castle decks.
        Program.Start(null);
        string screen = Program.ShowScreen();
        Assert.Contains("Deck1: [Forest.png]\nDeck1: button on\nDeck1Text: \"Deck 1\"\n", screen);
        Assert.Contains("Deck2: [Castle.png]\nDeck2: button off\nDeck2Text: \"Deck 2\" (faded)\n", screen);
        Assert.DoesNotContain("Deck3", screen);
        Assert.DoesNotContain("Cover", screen);
    }

    [Fact]
    public void MenuDressing_LoadsTitleAndLogoMovesItAndKeepsWhatIsThereWhenFilesAreMissing()
    {
        Program.Start(null);
        string screen = Program.ShowScreen();
        Assert.Contains("Title: \"Choose your deck\"", screen);
        Assert.Contains("Logo: [logo.png]", screen);
        Assert.Contains("FooterLogo: [logo.png]", screen);
        Transform logo = Object.FindObjectsOfType<AutoUpDown>()[0].transform;
        float y = logo.localPosition.y;
        Program.Command("wait");
        Assert.NotEqual(y, logo.localPosition.y);

        // An empty deck with no title or logo files: the menu keeps its built-in title "Cards" and
        // an empty logo.
        Program.Start(TestAssets(""));
        screen = Program.ShowScreen();
        Assert.Contains("Title: \"Cards\"", screen);
        Assert.Contains("Logo: []", screen);
    }

    [Fact]
    public void Music_PlaysMenuThenDeckMusicAndMuteSilencesCards()
    {
        Program.Start(null);
        AudioSource music = Object.FindObjectsOfType<MusicManager>()[0].GetComponent<AudioSource>();
        AudioClip menuClip = music.clip;
        // Reloading the menu must not add a second MusicManager or restart the clip already
        // playing.
        SceneManager.LoadScene("Menu");
        Program.Command("wait");
        Assert.Single(Object.FindObjectsOfType<MusicManager>());
        Assert.Same(menuClip, music.clip);

        Assert.Contains("MusicPlayer: plays Decks/Forest/backgroundMusic.wav", Program.Command("deck 1"));
        Assert.Contains("Card: plays Decks/Forest/Draw.wav", Program.ShowScreen());
        Assert.Contains("MusicPlayer: plays Menu/music.wav", Program.Command("back"));

        // Once muted, the music line is tagged "(muted)" and entering a deck plays no card sound
        // at all.
        Assert.Contains("MusicPlayer: plays Menu/music.wav (muted)", Program.Command("mute"));
        Assert.DoesNotContain("Card: plays", Program.Command("deck 1"));
    }

    [Fact]
    public void ChooseDeck_WritesThePrefsOfAnUnlockedDeckAndLoadsTheGame()
    {
        Program.Start(null);
        // Deck 2 is locked, so the command stays on the menu and writes no prefs.
        Assert.StartsWith("== Menu ==", Program.Command("deck 2"));
        Assert.False(PlayerPrefs.HasKey("chosendeck"));

        Assert.StartsWith("== Game ==", Program.Command("deck 1"));
        Assert.Equal("Forest", PlayerPrefs.GetString("chosendeck"));
        // unlocklevel is the chosen button number plus one: button 1 gives "2".
        Assert.Equal("2", PlayerPrefs.GetString("unlocklevel"));
    }

    [Fact]
    public void DeckLoading_ShowsBackgroundGaugesPileAndTheFirstCard()
    {
        Program.Start(null);
        string screen = Program.Command("deck 1");
        Assert.Contains("Background: [backgroundImg.png]\nGauge1: [food.png] fill 0.50\nGauge2: [compass.png] fill 0.50\nPile: [Back.png]\nCard: [welcome.png]\n", screen);
        Assert.Contains("MainText: \"You walk into the forest.\"", screen);
        Assert.DoesNotContain("Cover", screen);
    }

    [Fact]
    public void Answer_TiltShowsTheChoiceAndAReleasePastTheDeadZoneMovesOn()
    {
        Program.Start(null);
        Program.Command("deck 1");
        // A tilt of 10 stays inside the dead zone, so releasing it keeps the same card.
        Assert.Contains("Card: [welcome.png]", Program.Command("left 10"));

        string screen = Program.Command("left");
        // One "left" prints two screens: the frame while dragging, then the one after the answer.
        // Splitting at the last "== Game ==" separates them.
        string dragging = screen.Substring(0, screen.LastIndexOf("== Game =="));
        Assert.Contains("Gauge1: [food.png] fill 0.50 tinted\nGauge2: [compass.png] fill 0.50\n", dragging);
        Assert.Contains("ChoiceText: \"Go in\"\nHint: \"<<\"", dragging);
        string settled = screen.Substring(dragging.Length);
        Assert.Contains("Gauge1: [food.png] fill 0.60\n", settled);
        Assert.Contains("Card: [path.png]\nCard: plays Decks/Forest/Draw.wav\nMainText: \"The path splits in two.\"", settled);

        // A slower gauge still moving at the next answer goes on, one update alone, to the sum of both.
        PlayDeck("GAUGE;g\nCARD;a;A;L;R;20;;;;FIRST\nCARD;b;B;L;R;20;;;;\nCARD;c;C;L;R;20;;;;");
        // Lowers the private gauge speed so that the first answer's gauge is still moving when the
        // second answer comes.
        typeof(GaugeManager).GetField("m_gaugeSpeed", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Object.FindObjectsOfType<GaugeManager>()[0], 0.2f);
        Program.Command("left");
        Program.Command("left");
        Assert.Contains("Gauge1: [] fill 0.84 tinted\n", Program.Command("wait"));
        Assert.Contains("Gauge1: [] fill 0.90\n", Program.Command("wait"));
    }

    [Fact]
    public void Skip_IsOnlyForASkipCardAndMovesByItsOffsetWithItsOwnSound()
    {
        // The skip card's offset 2 jumps from a to c. It has no influence of its own, so the gauge
        // stays at 0.50 while c's own sound file is played.
        PlayDeck("GAUGE;g\nCARD;a;A;L;R;10;10;;;FIRST;SKIP;2\nCARD;b;B;L;R;;;;;NEXTOF\nCARD;c;C;L;R;;;;;NEXTOF",
                 "Decks/T/Draw.wav", "Decks/T/c.wav");
        Assert.Contains("SkipButton: button on", Program.ShowScreen());

        string screen = Program.Command("skip");
        Assert.Contains("MainText: \"C\"", screen);
        Assert.Contains("Gauge1: [] fill 0.50", screen);
        Assert.Contains("Card: plays Decks/T/c.wav", screen);
        Assert.Contains("SkipButton: button off", screen);
    }

    [Fact]
    public void Lose_TheFirstGaugeAtALimitBringsItsLoseCardAndAnsweringItEndsTheGame()
    {
        CardsManager cards = PlayDeck("GAUGE;g\nGAUGE;h\nCARD;a;A;L;R;-60 60;;;;FIRST\nCARD;b;B;L;R;;;;;\n" +
                                      "CARD;low1;Low1;L;R;;;;;LOSELOW1\nCARD;high2;High2;L;R;;;;;LOSEHIGH2");
        string screen = Program.Command("left");
        // -60 and 60 drive both gauges to their limits at once; the lose card shown belongs to the
        // first gauge.
        Assert.Contains("Gauge1: [] fill 0.00\nGauge2: [] fill 1.00\n", screen);
        Assert.Contains("MainText: \"Low1\"", screen);

        Program.Command("left");
        Assert.True(cards.m_noMoreCard);
        // Card b is never drawn, because answering the lose card ends the game.
        Assert.False(cards.m_cardsList[1].hasBeenPlayed);
    }

    [Fact]
    public void Win_TheWinCardComesLastAndUnlocksTheNextDeck()
    {
        Program.Start(null);
        Program.Command("deck 1");
        // Four right answers bring up the win card, and showing it already sets unlocked2.
        for (int i = 0; i < 4; i++)
            Program.Command("right");
        Assert.Contains("MainText: \"You see the edge of the forest.\"", Program.ShowScreen());
        Assert.Equal("true", PlayerPrefs.GetString("unlocked2"));

        Program.Command("right");
        Assert.Contains("Deck2: button on", Program.Command("wait"));
    }

    [Fact]
    public void EndOfDeck_SaysNoMoreCardsThenGoesBackAfterTheDelayAndBackGoesAtOnce()
    {
        CardsManager cards = PlayDeck("GAUGE;g\nCARD;a;A;L;R;;;;;FIRST");
        CardInteractionBehavior card = Object.FindObjectsOfType<CardInteractionBehavior>()[0];
        Program.Command("left");
        Assert.StartsWith("== Game ==", Program.ShowScreen());
        // The screen still shows the game, so the ending text is read from the card's private text
        // field.
        Text mainText = (Text)typeof(CardInteractionBehavior).GetField("m_mainTextField", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(card);
        Assert.Equal("PLUS DE CARTES", mainText.text);
        Assert.StartsWith("== Menu ==", Program.Command("wait"));

        Program.Start(null);
        Program.Command("deck 1");
        // "back" leaves at once, without the delay that follows the last card.
        Assert.StartsWith("== Menu ==", Program.Command("back"));
    }

    [Fact]
    public void Leave_ExitQuitsAndSiteOpensItsAddress()
    {
        Program.Start(null);
        Assert.Contains("site opened: https://example.org/cards", Program.Command("site"));
        // Opening the site does not quit; only "exit" sets the stub's hasQuit flag.
        Assert.False(Application.hasQuit);
        Program.Command("exit");
        Assert.True(Application.hasQuit);
    }
}
