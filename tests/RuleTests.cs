/*
 * Checks the rules under the features on decks written by FeatureTests.TestAssets: how Deck.csv
 * lines become cards, how the next card is chosen, how gauges clamp, and how DecksList.csv locks
 * buttons.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The rules that the features rest on, on decks of the tests' own.
/// </summary>
public class RuleTests
{
    [Fact]
    public void DeckFile_ReadsEveryTagAndSkipsCommentsAndShortCardLines()
    {
        // The comment line and the "short" line, which has too few fields, produce no card.
        CardsManager cards = FeatureTests.PlayDeck("# a comment;CARD;x\nGAUGE;g\nGAUGE;h\n" +
            "CARD;first;First;Left;Right;5 x -3;;2;;FIRST UNIQUE\n" +
            "CARD;short;Short;L;R;;;\n" +
            "CARD;next;Next;L;R;;;;;NEXTOF\n" +
            "CARD;win;Win;L;R;;;;;WIN\n" +
            "CARD;low;Low;L;R;;;;;LOSELOW2\n" +
            "CARD;high;High;L;R;;;;;LOSEHIGH1\n" +
            "CARD;skip;Skip;L;R;;;;;;SKIP;-4\n" +
            "CARD;untagged;Untagged;L;R;;;;");
        Assert.Equal(new[] { "first", "next", "win", "low", "high", "skip", "untagged" }, cards.m_cardsList.ConvertAll(c => c.fileName));

        Card first = cards.m_cardsList[0];
        Assert.True(first.mustBeFirst && first.IsUnique && !first.CannotBeRandomlyDraw);
        Assert.Equal(new[] { 5, -3 }, first.leftInfluences);
        Assert.Empty(first.rightInfluences);
        Assert.Equal(2, first.leftNextCardOffset);
        // An empty offset field becomes Card.RANDOM_NEXT_CARD.
        Assert.Equal(Card.RANDOM_NEXT_CARD, first.rightNextCardOffset);
        Assert.True(cards.m_cardsList[1].CannotBeRandomlyDraw);
        Assert.True(cards.m_cardsList[2].IsWinCard && cards.m_cardsList[2].CannotBeRandomlyDraw && cards.m_hasWinCard);
        // LOSELOW2 and LOSEHIGH1 give LoseGaugeId 1 and 0: the tag counts gauges from one and the
        // id from zero.
        Assert.True(cards.m_cardsList[3].IsLoseLowCard && cards.m_cardsList[3].LoseGaugeId == 1);
        Assert.True(cards.m_cardsList[4].IsLoseHighCard && cards.m_cardsList[4].LoseGaugeId == 0);
        Assert.True(cards.m_cardsList[5].CanBeSkipped && !cards.m_cardsList[5].CannotBeRandomlyDraw);
        Assert.Equal(-4, cards.m_cardsList[5].skipNextCardOffset);

        // Deck T has no music of its own, so the shared Decks/backgroundMusic.wav plays.
        Assert.Contains("MusicPlayer: plays Decks/backgroundMusic.wav", Program.ShowScreen());
    }

    [Fact]
    public void NextCard_ComesAtRandomByOffsetAndNotAtAllWhenNoneIsLeft()
    {
        // "last" is NEXTOF and so cannot be drawn at random. After start and hidden, skipping
        // hidden, which has no offset, leaves nothing to draw.
        CardsManager cards = FeatureTests.PlayDeck("GAUGE;g\nCARD;start;Start;L;R;;;1;;\n" +
            "CARD;hidden;Hidden;L;R;;;;;NEXTOF;SKIP\nCARD;last;Last;L;R;;;;;NEXTOF");
        Assert.Contains("MainText: \"Start\"", Program.ShowScreen());
        Assert.Contains("MainText: \"Hidden\"", Program.Command("left"));

        Program.Command("skip");
        Assert.True(cards.m_noMoreCard);
        Assert.Null(cards.m_topCard);
        Assert.False(cards.m_cardsList[2].hasBeenPlayed);
    }

    [Fact]
    public void Gauges_ClampToTheirLimitsAndTheGameGoesOnWithoutALoseCard()
    {
        // Influences of 80 and -80 only clamp the gauges at full and empty. With no lose cards the
        // game goes on to B.
        CardsManager cards = FeatureTests.PlayDeck("GAUGE;g\nGAUGE;h\nCARD;a;A;L;R;80 -80;;;;FIRST\nCARD;b;B;L;R;;;;;");
        string screen = Program.Command("left");
        Assert.Contains("Gauge1: [] fill 1.00\nGauge2: [] fill 0.00\n", screen);
        Assert.Contains("MainText: \"B\"", screen);
        Assert.False(cards.m_hasLost);
    }

    [Fact]
    public void DecksList_LocksAnLDeckUntilItsFlagIsSetAndCountsUnlockIndexesPerButton()
    {
        string root = FeatureTests.TestAssets("");
        // The comment line and "Only", which has no lock field, make no button, so A, B and C
        // become buttons 1 to 3.
        File.WriteAllText(Path.Combine(root, "Decks", "DecksList.csv"), "# a comment;L\nOnly\nA;L\nB;L\nC;U");
        Program.Start(root);
        // Only the key unlocked2 is set, so of the two L decks only button 2 turns on.
        PlayerPrefs.SetString("unlocked2", "");
        SceneManager.LoadScene("Menu");
        string screen = Program.Command("wait");
        Assert.Contains("Deck1: button off", screen);
        Assert.Contains("Deck2: button on", screen);
        Assert.Contains("Deck3: button on", screen);

        Program.Command("deck 3");
        Assert.Equal("C", PlayerPrefs.GetString("chosendeck"));
        Assert.Equal("4", PlayerPrefs.GetString("unlocklevel"));
    }
}
