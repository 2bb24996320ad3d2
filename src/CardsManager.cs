/*
 * Loads one card deck from the streaming assets folder and then runs its card game. LoadDeck takes
 * the chosen deck folder from PlayerPrefs and starts a coroutine that plays the deck music (or the
 * shared default), sets the background image, parses CARD and GAUGE lines from Deck.csv into
 * m_cardsList and the gauge image names, picks the first card, loads the card back and gauge
 * sprites, and finally plays the scene transition. During play, ValidateCardAnswer and SkipCard
 * mark the top card as played, apply its influences to the GaugeManager on the gauge with the same
 * index, look for a lose card, and then move to a card by relative offset or at random.
 * SelectAndLoadCard is the single place that changes m_topCardID and m_topCard together, so the
 * path getters can test m_topCardID for "no card". Once m_noMoreCard is set, Update counts down
 * and leaves the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Text;
using UnityEngine.Networking;
using UnityEngine.EventSystems;
using System;

public class CardsManager : MonoBehaviour
{
    //CONST
    private const string DECK_FILE_NAME = "Deck.csv";
    private const string DECKS_DIRECTORY_NAME = "Decks";
    /// <summary>
    /// These PlayerPrefs keys are shared with DecksListMain: the deck folder name, the number of
    /// the deck to unlock, and the prefix of the per-deck unlock keys.
    /// </summary>
    private const string PLAYER_PREF_DECKINFO = "chosendeck";
    private const string PLAYER_PREF_NEXTUNLOCK = "unlocklevel";
    private const string PLAYER_PREF_UNLOCKED = "unlocked";

    private const string BACKGROUD_IMAGE_NAME = "backgroundImg";
    private const string BACK_CARD_NAME = "Back";
    private const string IMAGE_EXTENSION = ".png";

    private const string BACKGROUD_MUSIC_NAME = "backgroundMusic";
    private const string SOUND_EXTENSION = ".wav";

    // Tags
    private const string GAUGE_ID = "GAUGE";
    private const string CARD_ID = "CARD";
    private const string NEXT_OF_TAG = "NEXTOF";
    private const string FIRST_TAG = "FIRST";
    private const string UNIQUE_TAG = "UNIQUE";
    private const string WIN_TAG = "WIN";
    private const string LOSELOW_TAG = "LOSELOW";
    private const string LOSEHIGH_TAG = "LOSEHIGH";
    private const string SKIP_TAG = "SKIP";

    // debug variables
    public Card m_topCard; // Debug

    // contains all the prefab card sprite infos
    public Sprite m_backCardSprite;
    public Sprite m_topCardSprite;

    public Image m_backgroundImage;

    /// <summary>
    /// Set whenever no further card can be chosen; Update then adds frame time to
    /// m_chronoToSwitchScene and changes scene once it passes m_timeToSwitchScene.
    /// </summary>
    public bool m_noMoreCard; // Win, no more available card, ...
    /// <summary>
    /// Set while parsing if any card carries the WIN tag, so SelectRandomCard hands over to
    /// SelectWinCard instead of ending when the random pool is empty.
    /// </summary>
    public bool m_hasWinCard; // Card can be won
    /// <summary>
    /// Once either flag is set, the next random draw ends the game instead of drawing.
    /// </summary>
    public bool m_hasWon;
    public bool m_hasLost;

    /// <summary>
    /// Guards LoadDeck against a second start; it is cleared only after the transition has
    /// disappeared.
    /// </summary>
    public bool m_isDeckLoading;

    // gauges information
    private bool m_isFirstCard = true;
    /// <summary>
    /// Left empty, the deck paths point at the Decks folder itself; LoadDeck overwrites it from
    /// PlayerPrefs when the key exists.
    /// </summary>
    public string m_currentDeckDirectoryName = "";
    public List<Card> m_cardsList = new List<Card>(); // Contenu d'un deck
    /// <summary>
    /// -1 means no current card; the card, back, sound and Draw path getters then return "".
    /// </summary>
    public int m_topCardID = -1;

    // nbGauges
    private int m_nbGauges = 0;

    // sounds infos
    public string m_soundFilePath ="";

    // displays informations
    public List<GameObject> m_gauges = new List<GameObject>();
    /// <summary>
    /// Filled in the order GAUGE lines appear, so entry i, m_gauges[i] and influence i all refer to
    /// the same gauge.
    /// </summary>
    private List<string> m_gaugesImageFilenames = new List<string>();


    // values for gaugeManagement
    /*** END GAME***/
    public string m_sceneToGoBack = "";
    public float m_timeToSwitchScene;
    private float m_chronoToSwitchScene;
    /*** END GAME***/
    // loading informations
    public bool m_isLoadingCard;
    public bool m_isLoadingSound;
    public bool m_isLoadingGauge;

    // scenemanagement
    public TransitionManager m_transition;

    public Text m_androidDebug;

    /// <summary>
    /// Made interactable only while the top card has the SKIP tag.
    /// </summary>
    public Button m_skipButton;

    void Start()
    {
        // The transition object must be active before LoadDeckCoroutine calls EnterNewScene on it.
        if (!m_transition.gameObject.activeSelf)
            m_transition.gameObject.SetActive(true);
        Debug.Log(GetDeckFilePath());
        LoadDeck();
    }   

    void Update()
    {
        if (m_noMoreCard)
        {
            m_chronoToSwitchScene += Time.deltaTime;
            if (m_chronoToSwitchScene > m_timeToSwitchScene)
                m_transition.ChangeToScene(m_sceneToGoBack);
        }

    }

    /******************************** GET PATHS METHODS ********************************/

    private string GetDeckDirectoryPath()
    {
        return Path.Combine(Application.streamingAssetsPath, DECKS_DIRECTORY_NAME, m_currentDeckDirectoryName);
    }

    private string GetStreamingAssetPath()
    {
        return Application.streamingAssetsPath;
    }

    private string GetDecksListPath()
    {
        return Path.Combine(GetStreamingAssetPath(), DECKS_DIRECTORY_NAME);
    }

    private string GetDeckFilePath()
    {
        return Path.Combine(GetDeckDirectoryPath(), DECK_FILE_NAME);
    }

    private string GetBackCardImagePath()
    {
        // The back image path is also tied to having a top card, so UpdateCardImage(false) only
        // finds a file after SelectFirstCard has run.
        if (m_topCardID == -1)
        {
            return "";
        }

        return Path.Combine(GetDeckDirectoryPath(), BACK_CARD_NAME + IMAGE_EXTENSION);
    }

    private string GetTopCardImagePath()
    {
        if (m_topCardID == -1)
        {
            return "";    
        }

        // Uses m_topCard, which SelectAndLoadCard sets together with m_topCardID.
        return Path.Combine(GetDeckDirectoryPath(), m_topCard.fileName + IMAGE_EXTENSION);
    }

    private string GetTopCardSoundPath()
    {
        if (m_topCardID == -1)
        {
            return "";
        }

        return Path.Combine(GetDeckDirectoryPath(), m_topCard.fileName + SOUND_EXTENSION);
    }

    public string GetDefaultSoundPath()
    {
        if (m_topCardID == -1)
        {
            return "";
        }

        // Each deck folder can hold a shared "Draw.wav"; the path is only given while a card is on
        // top.
        return Path.Combine(GetDeckDirectoryPath(), "Draw" + SOUND_EXTENSION);
    }

    private string GetBackgroundMusicPath()
    {
        // Deck-specific music lives in the deck folder; the default music lives in the Decks
        // folder shared by all decks.
        return Path.Combine(GetDeckDirectoryPath(), BACKGROUD_MUSIC_NAME + SOUND_EXTENSION);
    }

    private string GetDefaultMusicPath()
    {
        return Path.Combine(GetDecksListPath(), BACKGROUD_MUSIC_NAME + SOUND_EXTENSION);
    }

    private string GetBackgroundImagePath()
    {
        return Path.Combine(GetDeckDirectoryPath(), BACKGROUD_IMAGE_NAME + IMAGE_EXTENSION);
    }

    /// <summary>
    /// An index past the known gauge names yields "" and skips loading that gauge.
    /// </summary>
    private string GetGaugeFilePath(int i)
    {
        if (i >= m_gaugesImageFilenames.Count)
        {
            return "";
        }

        return Path.Combine(GetDeckDirectoryPath(), m_gaugesImageFilenames[i] + IMAGE_EXTENSION);
    }

    public void LoadDeck()
    {
        if (m_isDeckLoading)
            return;

        // Without the key, the inspector value of m_currentDeckDirectoryName is kept.
        if (PlayerPrefs.HasKey(PLAYER_PREF_DECKINFO))
        {
            m_currentDeckDirectoryName = PlayerPrefs.GetString(PLAYER_PREF_DECKINFO);
        }

        StartCoroutine(LoadDeckCoroutine());
    }

    IEnumerator LoadDeckCoroutine()
    {
        m_isDeckLoading = true;

        //sound and image loading
        FileToMedia currentLoader = gameObject.AddComponent<FileToMedia>();
        // Each media load uses a FileToMedia component added to this object, polled through
        // m_mediaIsLoaded and destroyed afterwards.
        currentLoader.GetAudioFromStreamingAssets(GetBackgroundMusicPath());
        while (!currentLoader.m_mediaIsLoaded)
        {
            yield return null;
        }
        // A null clip means the deck music failed to load; the same loader is reused for the
        // default music, and because StartCoroutine runs up to the first yield, m_mediaIsLoaded is
        // already false again when the loop checks it.
        if(currentLoader.m_generatedAudioClip == null)
        {
            currentLoader.GetAudioFromStreamingAssets(GetDefaultMusicPath());
            while (!currentLoader.m_mediaIsLoaded)
            {
                yield return null;
            }
        }
            
        if(currentLoader.m_generatedAudioClip !=null)
        {
            MusicManager.instance.currentName = GetBackgroundMusicPath();
            MusicManager.instance.PlayMusic(currentLoader.m_generatedAudioClip);
        }
        Destroy(currentLoader);

        FileToMedia currentImgLoader = gameObject.AddComponent<FileToMedia>();
        currentImgLoader.GetSpriteFromStreamingAssets(GetBackgroundImagePath());
        while (!currentImgLoader.m_mediaIsLoaded)
        {
            yield return null;
        }
        // If the background image is missing, the sprite already on m_backgroundImage stays.
        if (currentImgLoader.m_generatedSprite != null)
        {
            m_backgroundImage.sprite = currentImgLoader.m_generatedSprite;
        }
        Destroy(currentImgLoader);
        // Load Deck file

        WWW deckWWW = new WWW(GetDeckFilePath());
        while(!deckWWW.isDone)
        {
            yield return null;
        }
        MemoryStream mS = new MemoryStream(deckWWW.bytes);
        deckWWW.Dispose();
        // Text is decoded as Latin-1 unless a byte order mark is found, since detection from byte
        // order marks is on.
        StreamReader deckFileSR = new StreamReader(mS, System.Text.Encoding.GetEncoding("iso-8859-1"), true);
        // ReadLine until EndOfFile
        while (!deckFileSR.EndOfStream)
        {
            string unTrimmedLine;
            string[] lineInfos;
            // GetCurrentLineInfos
            unTrimmedLine = deckFileSR.ReadLine();
            unTrimmedLine = unTrimmedLine.Trim();
            // A card line such as "CARD;king;Text;Yes;No;10 -5;0 5;1;-1;FIRST" gives ten fields:
            // tag, file name, main text, left text, right text, left and right influences, left
            // and right offsets, and the tag field.
            lineInfos = unTrimmedLine.Split(';');

            // if it's not a comment
            if (unTrimmedLine.Length > 0 && unTrimmedLine[0] != '#')
            {
                // if it's a card
                if (lineInfos[0] == CARD_ID)
                {
                    // The tag field is read at index 9; a card line that leaves it out gets an
                    // empty one.
                    if (lineInfos.Length == 9)
                    {
                        lineInfos = (unTrimmedLine + ";").Split(';');
                    }
                    // Card lines with fewer fields, even after the padding above, are dropped
                    // without notice.
                    if (lineInfos.Length >= 10)
                    {
                        Card newCard = new Card();
                        int tempInt = -1;

                        newCard.fileName = lineInfos[1];
                        newCard.mainText = lineInfos[2];
                        newCard.leftChoiceText = lineInfos[3];
                        newCard.rightChoiceText = lineInfos[4];
                        string[] leftInfluences = lineInfos[5].Split(' ');
                        string[] rightInfluences = lineInfos[6].Split(' ');
                        // Influences are space separated and unparsable tokens are skipped, so "10
                        // x -5" gives [10, -5] and -5 then applies to the second gauge, not the
                        // third.
                        for (int i = 0; i < leftInfluences.Length; i++)
                        {
                            if (Int32.TryParse(leftInfluences[i], out tempInt))
                            {
                                newCard.leftInfluences.Add(tempInt);
                            }
                        }

                        for (int i = 0; i < rightInfluences.Length; i++)
                        {
                            if (Int32.TryParse(rightInfluences[i], out tempInt))
                            {
                                newCard.rightInfluences.Add(tempInt);
                            }
                        }
                        // An unparsable offset leaves the Card's default value in place.
                        if (Int32.TryParse(lineInfos[7], out tempInt))
                        {
                            newCard.leftNextCardOffset = tempInt;
                        }
                        if (Int32.TryParse(lineInfos[8], out tempInt))
                        {
                            newCard.rightNextCardOffset = tempInt;
                        }

                        // is the Card first
                        if (lineInfos[9].Contains(FIRST_TAG))
                        {
                            newCard.mustBeFirst = true;
                        }

                        if (lineInfos[9].Contains(NEXT_OF_TAG))
                        {
                            newCard.CannotBeRandomlyDraw = true;
                        }

                        if (lineInfos[9].Contains(UNIQUE_TAG))
                        {
                            newCard.IsUnique = true;
                        }

                        if (lineInfos[9].Contains(WIN_TAG))
                        {
                            newCard.CannotBeRandomlyDraw = true;
                            newCard.IsWinCard = true;
                            m_hasWinCard = true;
                        }

                        if (lineInfos[9].Contains(LOSELOW_TAG))
                        {
                            newCard.CannotBeRandomlyDraw = true;
                            newCard.IsLoseLowCard = true;


                            // Gauge numbers are 1-based digits in the tag field, checked against
                            // the gauges declared so far, so GAUGE lines must come before lose
                            // cards. Each match overwrites the last: with 12 gauges, "LOSELOW12"
                            // matches 1, 2 and 12, and keeps index 11.
                            for (int i = 0; i < m_nbGauges; i++)
                            {
                                if (lineInfos[9].Contains("" + (i + 1)))
                                {
                                    newCard.LoseGaugeId = i;
                                }
                            }
                        }

                        if (lineInfos[9].Contains(LOSEHIGH_TAG))
                        {
                            newCard.CannotBeRandomlyDraw = true;
                            newCard.IsLoseHighCard = true;

                            for (int i = 0; i < m_nbGauges; i++)
                            {
                                if (lineInfos[9].Contains("" + (i + 1)))
                                    newCard.LoseGaugeId = i;
                            }
                        }

                        // The eleventh field is optional and only enables skipping when it
                        // contains SKIP.
                        if (lineInfos.Length >= 11)
                        {
                            if (lineInfos[10].Contains(SKIP_TAG)) {
                                 Debug.Log("Can Be Skipped !");
                                 newCard.CanBeSkipped = true;
                            } 
                        }

                        
                        // The optional twelfth field is the offset used by SkipCard.
                        if (lineInfos.Length >= 12 && Int32.TryParse(lineInfos[11], out tempInt))
                        {
                            newCard.skipNextCardOffset = tempInt;
                        }


                        m_cardsList.Add(newCard);
                    }
                }
                else if (lineInfos[0] == GAUGE_ID)
                {
                    // A GAUGE line names the image file of the next gauge and adds one to the
                    // gauge count.
                    if (lineInfos.Length >= 2)
                    {
                        Debug.Log(GAUGE_ID);
                        m_gaugesImageFilenames.Add(lineInfos[1]);
                        ++m_nbGauges;
                    }
                }

                Debug.Log(unTrimmedLine);
            }
            // One frame is yielded per line, comments and blank lines included, so loading time
            // grows with file length.
            yield return null;
        }
        deckFileSR.Dispose();

        // SelectFirstCard
        yield return null;



        // SelectAndLoadCard starts UpdateCardImage(true), which sets m_isLoadingCard before its
        // first yield, so this wait covers the front image.
        SelectFirstCard();
        while (m_isLoadingCard)
        {
            yield return null;
        }

        // The back image is loaded only after the front one, since both share the m_isLoadingCard
        // flag.
        StartCoroutine(UpdateCardImage(false));
        while (m_isLoadingCard)
        {
            yield return null;
        }

        StartCoroutine(UpdateGaugeImages());
        while (m_isLoadingGauge)
        {
            yield return null;
        }
        m_transition.EnterNewScene();
        while (!m_transition.HasDisapeared())
            yield return null;

        // End of the load process :
        m_isDeckLoading = false;
        yield return null;
    }

    public void SelectFirstCard()
    {
        // Only the first call does anything; later calls return at once.
        if (!m_isFirstCard)
            return;
        // Check if there are first cards in the deck
        if (m_isFirstCard)
        {
            // Select a Card if there are "First card"
            for (int i = 0; i < m_cardsList.Count; ++i)
            {
                // Each card tagged FIRST is loaded in turn, so the last one in file order ends up
                // on top.
                if (m_cardsList[i].mustBeFirst)
                {
                    SelectAndLoadCard(i);
                }
            }

            // if there is no first card then select a random one
            if (m_topCardID == -1)
            {
                SelectRandomCard();
            }

            m_isFirstCard = false;
        }
    }

    /// <summary>
    /// Draws an unplayed card that may be drawn at random, or ends or wins the game when none are
    /// left.
    /// </summary>
    public void SelectRandomCard()
    {
        // avoid to select a card up to the return of the handle win
        if (m_hasWon || m_hasLost)
        {
            m_topCardID = -1;
            m_topCard = null;
            m_noMoreCard = true;
            return;
        }
        List<int> possibleCardIndex = new List<int>();
        for (int i = 0; i < m_cardsList.Count; ++i)
        {
            // Cards tagged NEXTOF, WIN, LOSELOW or LOSEHIGH are left out of the random pool and
            // are only reached by offset, win or loss.
            if (!m_cardsList[i].hasBeenPlayed && !m_cardsList[i].CannotBeRandomlyDraw)
            {
                possibleCardIndex.Add(i);
            }
        }

        if (possibleCardIndex.Count == 0)
        {
            // Gather selection of all win Cards
            if (!m_hasWinCard)
            {
                m_topCardID = -1;
                m_topCard = null;
                m_noMoreCard = true;
                return;
            }
            else
            {
                SelectWinCard();               
            }        
            return;
        }else
        {
            // Random.Range with integers excludes its upper bound, so every candidate index can be
            // picked.
            SelectAndLoadCard(possibleCardIndex[UnityEngine.Random.Range(0, possibleCardIndex.Count)]);

        }
    }

    /// <summary>
    /// Marks the game as won, records the unlock, and puts a random WIN card on top.
    /// </summary>
    public void SelectWinCard()
    {
        // ACQUIRE THE FLAG TO GO TO NEXT DECK
        m_hasWon = true;
        if (PlayerPrefs.HasKey(PLAYER_PREF_NEXTUNLOCK)) {
            // With "unlocklevel" set to "3", this stores "unlocked3" = "true", the key
            // DecksListMain checks for the third deck button.
            PlayerPrefs.SetString(PLAYER_PREF_UNLOCKED+PlayerPrefs.GetString(PLAYER_PREF_NEXTUNLOCK),"true");
            PlayerPrefs.Save();
        }

        List<int> possibleCardIndex = new List<int>();
        for (int i = 0; i < m_cardsList.Count; ++i)
        {
            if (m_cardsList[i].IsWinCard)
            {
                possibleCardIndex.Add(i);
            }
        }

        if (possibleCardIndex.Count == 0)
        {
            m_topCardID = -1;
            m_topCard = null;
            m_noMoreCard = true;
            return;
        }else
        {
            SelectAndLoadCard(possibleCardIndex[UnityEngine.Random.Range(0, possibleCardIndex.Count)]);
        }
        
    }

    /// <summary>
    /// Offsets count from the current card's position in the file: top card 4 with offset 2 selects
    /// card 6. The result must be a valid index into m_cardsList.
    /// </summary>
    public void SelectRelativeCard(int index)
    {
        SelectAndLoadCard(m_topCardID + index);
    }

    public void ValidateCardAnswer(bool isLeft)
    {
        if (m_topCard == null)
            return;

        // Set card to played
        m_topCard.hasBeenPlayed = true;

        // Influence gauges
        if (isLeft)
        {
            // Influence i goes to gauge i, and zero entries are skipped. m_gauges needs at least
            // as many entries as the card has influences.
            for (int i = 0; i < m_topCard.leftInfluences.Count; ++i)
            {
                if (m_topCard.leftInfluences[i] != 0)
                {
                    m_gauges[i].GetComponent<GaugeManager>().UpdateGaugeValue(m_topCard.leftInfluences[i]);
                }
            }
        }
        else
        {
            for (int i = 0; i < m_topCard.rightInfluences.Count; ++i)
            {
                if (m_topCard.rightInfluences[i] != 0)
                {
                    m_gauges[i].GetComponent<GaugeManager>().UpdateGaugeValue(m_topCard.rightInfluences[i]);
                }
            }
        }
        // check if "game over"
        int index = -1;
        // The game-over check reads the gauges' target values, which UpdateGaugeValue sets right
        // away, not the animated fill.
        index = AssessGameOver();
        if (index != -1)
        {
            SelectAndLoadCard(index);
            return;
        }

        int offset;
        if (isLeft)
        {
            offset = m_topCard.leftNextCardOffset;
        }
        else
        {
            offset = m_topCard.rightNextCardOffset;
        }

        // Card.RANDOM_NEXT_CARD marks an offset that means "draw at random" instead of moving by
        // position.
        if (offset == Card.RANDOM_NEXT_CARD)
        {            
            SelectRandomCard();
            return;
        }

        // Select the offset card
        SelectRelativeCard(offset);
    }

    /// <summary>
    /// Skipping marks the card as played but applies no influence and does no game-over check
    /// before moving on.
    /// </summary>
    public void SkipCard() {
        if (m_topCard == null)
            return;

        m_topCard.hasBeenPlayed = true;

        int offset = m_topCard.skipNextCardOffset;

        if (offset == Card.RANDOM_NEXT_CARD)
        {
            SelectRandomCard();
            return;
        }

        SelectRelativeCard(offset);

    }

    /// <summary>
    /// Returns the index of a lose card for the first gauge at or past an end, or -1. A gauge
    /// without a matching lose card does not end the game, and the next gauge is tried.
    /// </summary>
    private int AssessGameOver()
    {
        // if already lost : do nothing
        if (m_hasLost)
        {
            return -1;
        }

        int cardTmp = -1; // for do not test already lost card

        // query gauges
        for (int i = 0; i < m_nbGauges; ++i)
        {
            GaugeManager gaugeIter = m_gauges[i].GetComponent<GaugeManager>();
            // For each gauge, an empty gauge (target 0 or below) is checked before a full one
            // (target 1 or above).
            if (gaugeIter.GetExpectedEndValue() <= 0 && cardTmp == -1)
            {
                // loser destiny !
                cardTmp = SelectLoseCard(i, false);
            }
            if (gaugeIter.GetExpectedEndValue() >= 1 && cardTmp == -1)
            {
                // loser destiny !
                cardTmp = SelectLoseCard(i, true);
            }
        }
        return cardTmp;
    }

    // do not use this method for random selection, 
    public int SelectLoseCard(int gaugeId, bool high)
    {
        // Collects the lose cards for this gauge and direction; m_hasLost is set only if at least
        // one exists.
        List<int> possibleCardIndex = new List<int>();
        for (int i = 0; i < m_cardsList.Count; ++i)
        {
            if ((high && m_cardsList[i].IsLoseHighCard && m_cardsList[i].LoseGaugeId == gaugeId) ||
                (!high && m_cardsList[i].IsLoseLowCard && m_cardsList[i].LoseGaugeId == gaugeId))
            {
                possibleCardIndex.Add(i);
            }
        }

        if (possibleCardIndex.Count == 0)
        {
            return -1;
        }
        //Set the hasLost flag
        m_hasLost = true;
        // exemple : selection random possibele Loser Card
        return possibleCardIndex[UnityEngine.Random.Range(0, possibleCardIndex.Count)];
    }

    private void SelectAndLoadCard(int index)
    {
        m_topCardID = index;
        m_topCard = m_cardsList[m_topCardID];

        // The skip button follows the new top card, so it is disabled again for cards without
        // SKIP.
        if (m_topCard.CanBeSkipped)
            m_skipButton.interactable = true;
        else
            m_skipButton.interactable = false;
        StartCoroutine(UpdateCardImage(true));
        // Only the path is stored here; playing the card sound is left to the code that reads
        // m_soundFilePath.
        m_soundFilePath = GetTopCardSoundPath();
    }

    IEnumerator UpdateCardImage(bool frontImage)
    {

        m_isLoadingCard = true;
        string filename;
        if (frontImage)
        {
            filename = GetTopCardImagePath();
        }
        else
        {
            filename = GetBackCardImagePath();
        }
        // An empty path, meaning no top card, clears the matching sprite instead of loading.
        if (filename != "")
        {
            FileToMedia currentLoader = gameObject.AddComponent<FileToMedia>();
            currentLoader.GetSpriteFromStreamingAssets(filename);



            while (!currentLoader.m_mediaIsLoaded)
            {
                yield return null;
            }
            if (frontImage)
            {
                // The previous front texture is destroyed before it is replaced, so card textures
                // do not pile up; back sprites are not destroyed.
                if (m_topCardSprite != null)
                {
                    Destroy(m_topCardSprite.texture);
                }
                m_topCardSprite = currentLoader.m_generatedSprite;

            }
            else
            {

                m_backCardSprite = currentLoader.m_generatedSprite;

            }



            Destroy(currentLoader);
        }

        else
        {
            if (frontImage)
            {

                m_topCardSprite = null;
            }
            else
            {

                m_backCardSprite = null;
            }
        }

        m_isLoadingCard = false;
        yield return null;

    }

    IEnumerator UpdateGaugeImages()
    {
        Debug.Log("UPDATEGAUGE");
        m_isLoadingGauge = true;
        // Each gauge image is loaded in turn and its GameObject is activated, so m_gauges needs at
        // least m_nbGauges entries.
        for(int i=0; i<m_nbGauges; ++i)
        {
            var tempGaugeFilename = GetGaugeFilePath(i);
            Debug.Log(tempGaugeFilename);
            if (tempGaugeFilename != "")
            {
                FileToMedia currentLoader = gameObject.AddComponent<FileToMedia>();
                currentLoader.GetSpriteFromStreamingAssets(tempGaugeFilename);
                while (!currentLoader.m_mediaIsLoaded)
                {
                    yield return null;
                }
                var tempSprite = currentLoader.m_generatedSprite;

                var tempGauge = m_gauges[i];
                // A failed load assigns a null sprite to the gauge image.
                tempGauge.GetComponent<Image>().sprite = tempSprite;

                tempGauge.SetActive(true);


                Destroy(currentLoader);

            }
        }
               
        m_isLoadingGauge = false;
        yield return null;
    }

    public void showGaugeInfluence(bool mustshow, bool left)
    {
        // Showing is off, or there is no card: every gauge goes back to normal.
        if (!mustshow || m_topCard == null) {
            for (int i = 0; i < m_nbGauges; ++i)
            {
                    m_gauges[i].GetComponent<GaugeManager>().WillBeInfluenced(false);     
            }
        }
        // Influence gauges
        else if (left)
        {
            // Highlights only the gauges the chosen side would change.
            for (int i = 0; i < m_topCard.leftInfluences.Count; ++i)
            {
                if (m_topCard.leftInfluences[i] != 0)
                {
                    m_gauges[i].GetComponent<GaugeManager>().WillBeInfluenced(true);
                }
            }
        }
        else
        {
            for (int i = 0; i < m_topCard.rightInfluences.Count; ++i)
            {
                if (m_topCard.rightInfluences[i] != 0)
                {
                    m_gauges[i].GetComponent<GaugeManager>().WillBeInfluenced(true);
                }
            }
        }
    }
}
