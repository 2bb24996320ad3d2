/*
 * Builds the deck selection menu from Decks/DecksList.csv by filling a fixed pool of buttons in
 * file order. All buttons are hidden first. Each non-comment line with at least two fields then
 * activates the next button, loads the image named by field 0, disables the button when field 1 is
 * the lock tag and its unlock key is missing, and gives its SetNewPlayerPref the deck name and the
 * unlock level to store. Lines beyond the number of buttons are ignored. When loading ends, Update
 * starts the scene transition once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using System.IO;
using System.Text;

public class DecksListMain : MonoBehaviour
{

    //CONST
    private const string DECKS_LIST_FILE_NAME = "DecksList.csv";
    private const string DECKS_DIRECTORY_NAME = "Decks";

    /// <summary>
    /// These keys must match the ones CardsManager reads and writes.
    /// </summary>
    private const string PLAYER_PREF_DECKINFO = "chosendeck";
    private const string PLAYER_PREF_NEXTUNLOCK = "unlocklevel";
    private const string PLAYER_PREF_UNLOCKED = "unlocked";

    private const string IMAGE_EXTENSION = ".png";

    /// <summary>
    /// Field 1 must equal this exactly for the deck to start locked.
    /// </summary>
    private const string LOCKED_TAG = "L";

    //PUBLIC PARAM
    public List<GameObject> m_deckButtons = new List<GameObject>();

    public bool m_isDecksListLoading;

    public bool m_hasFinishSetUp;

    public TransitionManager transition;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(LoadDecksList());
    }

    // Update is called once per frame
    void Update()
    {
        // One-shot: the flag is cleared so the transition is entered only once.
        if (m_hasFinishSetUp) {
            transition.EnterNewScene();
            m_hasFinishSetUp = false;
        }
    }


    /******************************** GET PATHS METHODS ********************************/

    private string GetStreamingAssetPath () {
        return Application.streamingAssetsPath;
    }

    private string GetDecksListPath () {
        return Path.Combine(GetStreamingAssetPath(), DECKS_DIRECTORY_NAME, DECKS_LIST_FILE_NAME);
    }

    private string GetDecksImage (string imageName) {
        return Path.Combine(GetStreamingAssetPath(), DECKS_DIRECTORY_NAME, imageName + IMAGE_EXTENSION);
    }

    IEnumerator LoadDecksList() {
        m_isDecksListLoading = true;
        WWW deckWWW = new WWW(GetDecksListPath());
        while (!deckWWW.isDone) {
            yield return null;
        }
        MemoryStream mS = new MemoryStream(deckWWW.bytes);
        deckWWW.Dispose();
        StreamReader decksListSR = new StreamReader(mS, System.Text.Encoding.GetEncoding("iso-8859-1"), true);

        // Hiding every button first keeps buttons without a matching line hidden.
        foreach (GameObject deckButton in m_deckButtons) {
            deckButton.SetActive(false);
        }

        int currentButtonIndex = 0;
        // Starts at 2 because the first deck's pref unlocks the second button: the first row
        // stores "2", and winning it writes "unlocked2", the key the second row checks.
        int currentUnlockIndex = 2;

        while(!decksListSR.EndOfStream) {
            string unTrimmedLine;
            string[] lineInfos;
            unTrimmedLine = decksListSR.ReadLine();
            unTrimmedLine = unTrimmedLine.Trim();
            lineInfos = unTrimmedLine.Split(';');
            // if it's not a comment
            if (unTrimmedLine.Length > 0 && unTrimmedLine[0] != '#') {
                // If it ok
                if (lineInfos.Length >= 2 && currentButtonIndex < m_deckButtons.Count)
                {
                    // GameObject initSetUp
                    GameObject currentButton = m_deckButtons[currentButtonIndex];
                    currentButton.SetActive(true);
                    Button currentButtonButton;
                    SetNewPlayerPref currentButtonSetNewPlayerPref;
                    // The index is raised before the lock check, so button k (counting from 1) is
                    // tied to the key "unlocked" + k.
                    currentButtonIndex++;

                    // Button Inage setUp
                    Image currentButtonImage = currentButton.GetComponent<Image>();
                    if (currentButtonImage != null)
                    {
                        FileToMedia currentLoader = gameObject.AddComponent<FileToMedia>();
                        currentLoader.GetSpriteFromStreamingAssets(GetDecksImage(lineInfos[0]));
                        while (!currentLoader.m_mediaIsLoaded)
                        {
                            yield return null;
                        }
                        if (currentLoader.m_generatedSprite != null)
                        {
                            currentButtonImage.sprite = currentLoader.m_generatedSprite;
                        }
                        Destroy(currentLoader);
                    }

                    // Button interactability SetUp
                    currentButtonButton = currentButton.GetComponent<Button>();
                    // Only the key's presence is checked, not its stored value.
                    if (currentButtonButton != null && lineInfos[1] == LOCKED_TAG && !PlayerPrefs.HasKey(PLAYER_PREF_UNLOCKED+currentButtonIndex))
                    {

                        currentButtonButton.interactable = false;
                    }

                    currentButtonSetNewPlayerPref = currentButton.GetComponent<SetNewPlayerPref>();
                    if (currentButtonSetNewPlayerPref != null)
                    {
                        currentButtonSetNewPlayerPref.AddPref(PLAYER_PREF_DECKINFO, lineInfos[0]);
                        // Only buttons that have a SetNewPlayerPref move the unlock counter
                        // forward.
                        currentButtonSetNewPlayerPref.AddPref(PLAYER_PREF_NEXTUNLOCK, (currentUnlockIndex).ToString());
                        currentUnlockIndex++;
                    }
                }
                // One frame is yielded per non-comment line, even for skipped lines.
                yield return null;
            }
        }

        m_isDecksListLoading = false;
        m_hasFinishSetUp = true;
    }
}
