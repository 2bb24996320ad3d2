/*
 * Serializable data for one card: flags, the texts and file name, the next-card offsets for a skip
 * and for the left and right answers, and a list of integers kept for each answer.
 */
using System.Collections.Generic;


using UnityEngine;
using UnityEngine.UI;
using System;

using System.Security.Cryptography;

[System.Serializable]
public class Card {
    public bool hasBeenPlayed = false;
    public bool mustBeFirst = false;
    public bool IsUnique = false;
    public bool CannotBeRandomlyDraw = false;
    /// <summary>
    /// Default for the three offset fields below; code reading an offset can compare with it to
    /// tell an unset offset from a real one.
    /// </summary>
    public static readonly int RANDOM_NEXT_CARD = int.MaxValue;
    public bool IsWinCard = false;
    public bool CanBeSkipped = false;
    public bool IsLoseLowCard = false;
    public bool IsLoseHighCard = false;
    public int LoseGaugeId = -1;

    public string fileName = "";
    public string mainText = "";
    public string leftChoiceText = "";
    public string rightChoiceText = "";
    public int skipNextCardOffset = RANDOM_NEXT_CARD;
    public int leftNextCardOffset = RANDOM_NEXT_CARD;
    public int rightNextCardOffset = RANDOM_NEXT_CARD;
    public List<int> leftInfluences = new List<int>();
    public List<int> rightInfluences = new List<int>();
}
