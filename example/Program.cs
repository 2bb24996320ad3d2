// The engine's part for the game's scripts, and no more: builds the menu and game scenes from the
// game's classes as the scene files would, runs the frames, takes typed commands as the player's
// clicks and drags, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Keeps the state of the one scene that exists at a time. Each scene load destroys the objects not
/// kept and calls BuildMenu or BuildGame again, and those builders refill m_buttons, m_sceneName
/// and m_card.
/// </summary>
public static class Program
{
    /// <summary>
    /// Every frame advances Time.deltaTime by a thirtieth of a second. A fade at 4 alpha per second
    /// moves about 0.13 per frame, so a full cover clears in 8 frames.
    /// </summary>
    private const float FRAME_TIME = 1f / 30f;
    // Frames run after each command, for the scene to settle.
    private const float SETTLE_SECONDS = 2f;
    /// <summary>
    /// The drag reaches its full distance in this many equal steps, with one frame run per step.
    /// </summary>
    private const int DRAG_FRAMES = 10;

    /// <summary>
    /// Set by the builders. Command accepts left and right only while this is "Game", and
    /// ShowScreen prints it as the header.
    /// </summary>
    private static string m_sceneName = "";
    // The current scene's buttons by command name, with what their click calls.
    private static readonly Dictionary<string, KeyValuePair<Button, Action>> m_buttons = new Dictionary<string, KeyValuePair<Button, Action>>();
    /// <summary>
    /// The game scene's card. It is set only in BuildGame, and Drag is reached only when
    /// m_sceneName is "Game".
    /// </summary>
    private static CardInteractionBehavior m_card;

    /// <summary>
    /// The optional first argument is a StreamingAssets folder. After that, each input line is
    /// answered with the resulting screen.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : null);
        Console.Write(ShowScreen());
        string line;
        // Reading stops at end of input or once a script has called Application.Quit.
        while (!Application.hasQuit && (line = Console.ReadLine()) != null)
        {
            Console.Write(Command(line));
        }
    }

    /// <summary>
    /// A new run in the menu; the StreamingAssets folder is the shipped one unless another is
    /// given.
    /// </summary>
    public static void Start(string streamingAssetsPath)
    {
        // Reset comes first, so objects, coroutines, preferences, the quit flag and an opened
        // address from an earlier run don't carry over. It also restores the shipped path, which
        // the next lines may override.
        Engine.Reset();
        if (streamingAssetsPath != null)
            Application.streamingAssetsPath = Path.GetFullPath(streamingAssetsPath);
        Time.deltaTime = FRAME_TIME;
        // Drag measures from the screen centre, which is (540, 960) at this size.
        Screen.width = 1080;
        Screen.height = 1920;
        // Registering the builders lets a script's SceneManager.LoadScene("Game") or
        // LoadScene("Menu") rebuild that scene at the end of a frame.
        Engine.AddScene("Menu", BuildMenu);
        Engine.AddScene("Game", BuildGame);
        // The first menu is built directly rather than through a load. Settle then runs its Awake,
        // Start and first frames before anything is printed.
        BuildMenu();
        Settle();
    }

    /// <summary>
    /// Runs one typed command, then the frames for the scene to settle, and returns what to print.
    /// </summary>
    public static string Command(string line)
    {
        // Empty entries are dropped, so "deck 2" and "deck  2" both give the words "deck" and "2".
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string shown = "";
        // An empty line or "wait" only lets the scene run for another settle period.
        if (words.Length == 0 || words[0] == "wait")
        {
        }
        else if ((words[0] == "left" || words[0] == "right") && m_sceneName == "Game")
        {
            // The percent defaults to 30. It is parsed with the invariant culture, so "12.5" reads
            // the same under any locale.
            shown = Drag(words[0] == "left", words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 30f);
        }
        else if (m_buttons.ContainsKey(string.Concat(words)))
        {
            Click(string.Concat(words));
        }
        else
        {
            // An unknown command returns the help text without settling, so no frames run.
            return "commands: deck N, left [P], right [P], skip, back, mute, site, exit, wait\n";
        }
        Settle();
        return shown + ShowScreen();
    }

    /// <summary>
    /// The current scene's visible state: texts, images, buttons and sounds of active objects.
    /// </summary>
    public static string ShowScreen()
    {
        StringBuilder screen = new StringBuilder("== " + m_sceneName + " ==\n");
        // Objects are listed in the order they were made, and inactive ones are left out, such as
        // the gauges until a script shows them.
        foreach (GameObject shown in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            Text text = shown.GetComponent<Text>();
            // Empty texts are skipped. A text whose alpha is below 1 is marked as faded.
            if (text != null && text.text != "")
                screen.AppendLine(shown.name + ": \"" + text.text + "\"" + (text.color.a < 1f ? " (faded)" : ""));
            Image image = shown.GetComponent<Image>();
            if (image != null && image.enabled)
            {
                screen.Append(shown.name + ": [" + (image.sprite != null ? image.sprite.name : "") + "]");
                if (shown.GetComponent<GaugeManager>() != null)
                    screen.Append(" fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
                // A transparent image reports its alpha. An opaque one is marked tinted when any
                // channel differs from 1, so the opaque black cover prints "tinted".
                if (image.color.a < 1f)
                    screen.Append(" alpha " + image.color.a.ToString("0.00", CultureInfo.InvariantCulture));
                else if (image.color.r != 1f || image.color.g != 1f || image.color.b != 1f)
                    screen.Append(" tinted");
                // Only a vertical offset other than zero is printed.
                if (shown.transform.localPosition.y != 0f)
                    screen.Append(" y " + shown.transform.localPosition.y.ToString("0", CultureInfo.InvariantCulture));
                screen.AppendLine();
            }
            Button button = shown.GetComponent<Button>();
            if (button != null)
                screen.AppendLine(shown.name + ": button " + (button.IsInteractable() ? "on" : "off"));
            AudioSource source = shown.GetComponent<AudioSource>();
            if (source != null && source.isPlaying)
                screen.AppendLine(shown.name + ": plays " + Path.GetRelativePath(Application.streamingAssetsPath, source.clip.name) + (source.mute ? " (muted)" : ""));
        }
        // The opened address is kept until Reset, so it is repeated on every screen after the site
        // button is clicked.
        if (Application.openedURL != null)
            screen.AppendLine("site opened: " + Application.openedURL);
        return screen.ToString();
    }

    private static void Settle()
    {
        // This is about 60 frames at 1/30 s each. It stops early once a script quits, so nothing
        // runs after exit.
        for (float time = 0f; time < SETTLE_SECONDS && !Application.hasQuit; time += FRAME_TIME)
        {
            Engine.RunFrame();
        }
    }

    /// <summary>
    /// A click does what the button is wired to, unless it is hidden or not interactable.
    /// </summary>
    private static void Click(string buttonName)
    {
        KeyValuePair<Button, Action> button = m_buttons[buttonName];
        // A hidden or non-interactable button does nothing. Command still settles and prints the
        // screen.
        if (button.Key.gameObject.activeInHierarchy && button.Key.IsInteractable())
            button.Value();
    }

    /// <summary>
    /// Presses on the card, drags the given percent of the screen width to one side over a few
    /// frames and releases; returns the screen as it was just before the release.
    /// </summary>
    private static string Drag(bool left, float percent)
    {
        float startX = Screen.width / 2f;
        // The pointer starts at the screen centre, (540, 960).
        Input.mousePosition = new Vector3(startX, Screen.height / 2f, 0f);
        // The press comes before any movement, so every frame of the drag runs with the card held.
        m_card.OnPointerDown(new PointerEventData());
        for (int frame = 1; frame <= DRAG_FRAMES; frame++)
        {
            // The distance grows in equal steps. For "left 30" the total is 1080 × 30 / 100 = 324
            // pixels, or 32.4 per frame, ending at x = 216.
            float distance = Screen.width * percent / 100f * frame / DRAG_FRAMES;
            Input.mousePosition = new Vector3(left ? startX - distance : startX + distance, Screen.height / 2f, 0f);
            Engine.RunFrame();
        }
        // The screen is captured while the card is still held. The release and the Settle that
        // follows in Command show the outcome.
        string dragging = "-- dragging " + (left ? "left" : "right") + " --\n" + ShowScreen();
        m_card.OnPointerUp(new PointerEventData());
        return dragging;
    }

    /// <summary>
    /// Each menu load makes a new MusicPlayer. MusicManager.Awake destroys that copy when a kept
    /// one exists, and SwitchMute goes through the instance, so "mute" still works.
    /// </summary>
    private static void BuildMenu()
    {
        m_sceneName = "Menu";
        // The previous scene's buttons are destroyed with their objects, so their commands are
        // dropped here.
        m_buttons.Clear();
        TransitionManager transition = NewCover();

        GameObject musicPlayer = new GameObject("MusicPlayer");
        AudioSource musicSource = musicPlayer.AddComponent<AudioSource>();
        MusicManager musicManager = musicPlayer.AddComponent<MusicManager>();
        Set(musicManager, "m_audioSource", musicSource);
        AutoLoadSoundFromSA menuMusic = new GameObject("MenuMusic").AddComponent<AutoLoadSoundFromSA>();
        menuMusic.m_directory = "Menu";
        menuMusic.m_soundName = "music.wav";

        // The title starts as "Cards" until its loader fills it from Menu/title.txt.
        AUtoLoadTxtFromSA title = NewText("Title", null, "Cards").gameObject.AddComponent<AUtoLoadTxtFromSA>();
        title.m_directory = "Menu";
        title.m_txtName = "title.txt";
        Image logo = NewImage("Logo");
        AutoLoadImgFromSA logoLoader = logo.gameObject.AddComponent<AutoLoadImgFromSA>();
        logoLoader.m_directory = "Menu";
        logoLoader.m_imageName = "logo.png";
        logo.gameObject.AddComponent<AutoUpDown>();
        CopySprite copySprite = new GameObject("LogoCopier").AddComponent<CopySprite>();
        Set(copySprite, "m_source", logo);
        Set(copySprite, "m_dest", NewImage("FooterLogo"));

        DecksListMain decksList = new GameObject("DecksList").AddComponent<DecksListMain>();
        decksList.transition = transition;
        // Makes three deck buttons, each with its own preferences holder and a switch to Game
        // through this menu's cover.
        for (int i = 1; i <= 3; i++)
        {
            GameObject deckButton = new GameObject("Deck" + i);
            deckButton.AddComponent<Image>();
            Button button = deckButton.AddComponent<Button>();
            SetNewPlayerPref prefs = deckButton.AddComponent<SetNewPlayerPref>();
            GoToScene goToScene = deckButton.AddComponent<GoToScene>();
            goToScene.m_goToSceneName = "Game";
            goToScene.m_transition = transition;
            Text label = NewText("Deck" + i + "Text", deckButton, "Deck " + i);
            ButtonAlphaTextMatchingBackground labelAlpha = label.gameObject.AddComponent<ButtonAlphaTextMatchingBackground>();
            labelAlpha.m_button = button;
            labelAlpha.m_text = label;
            decksList.m_deckButtons.Add(deckButton);
            // The lambda captures this pass's prefs and goToScene, so "deck2" reaches the second
            // button's components. The preferences are written before the switch is asked for.
            AddButton("deck" + i, button, () => { prefs.SetPrefs(); goToScene.SwitchScene(); });
        }

        AddButton("mute", new GameObject("SoundButton").AddComponent<Button>(), musicManager.SwitchMute);
        GameObject siteButton = new GameObject("SiteButton");
        GoToSite goToSite = siteButton.AddComponent<GoToSite>();
        goToSite.m_goToSiteName = "https://example.org/cards";
        AddButton("site", siteButton.AddComponent<Button>(), goToSite.SwitchToSite);
        GameObject exitButton = new GameObject("ExitButton");
        // The exit button calls ExitApp.ExitGame.
        AddButton("exit", exitButton.AddComponent<Button>(), exitButton.AddComponent<ExitApp>().ExitGame);
    }

    private static void BuildGame()
    {
        m_sceneName = "Game";
        m_buttons.Clear();
        TransitionManager transition = NewCover();
        // Left hidden as in the editor; CardsManager shows it again.
        transition.gameObject.SetActive(false);

        // Scene return goes to "Menu" after 3 seconds.
        CardsManager cardsManager = new GameObject("CardsManager").AddComponent<CardsManager>();
        cardsManager.m_backgroundImage = NewImage("Background");
        cardsManager.m_transition = transition;
        cardsManager.m_sceneToGoBack = "Menu";
        cardsManager.m_timeToSwitchScene = 3f;
        // Makes two gauges, each starting half full and inactive. They are yellow when selected,
        // green for a bonus and red for a malus.
        for (int i = 1; i <= 2; i++)
        {
            Image gaugeImage = NewImage("Gauge" + i);
            gaugeImage.fillAmount = 0.5f;
            gaugeImage.gameObject.SetActive(false);
            GaugeManager gauge = gaugeImage.gameObject.AddComponent<GaugeManager>();
            Set(gauge, "m_gaugeImage", gaugeImage);
            Set(gauge, "m_selectedColor", new Color(1f, 1f, 0f, 1f));
            Set(gauge, "m_bonusColor", new Color(0f, 1f, 0f, 1f));
            Set(gauge, "m_malusColor", new Color(1f, 0f, 0f, 1f));
            Set(gauge, "m_gaugeSpeed", 2f);
            cardsManager.m_gauges.Add(gaugeImage.gameObject);
        }

        ForceBackCardSprite pile = new GameObject("PileCopier").AddComponent<ForceBackCardSprite>();
        Set(pile, "m_cardManager", cardsManager);
        Set(pile, "m_cardDisplayImg", NewImage("Pile"));

        // MainTextPanel is parented to the card. Hiding or destroying the card hides or destroys
        // the panel and its text with it.
        Image cardImage = NewImage("Card");
        GameObject mainTextPanel = new GameObject("MainTextPanel");
        mainTextPanel.transform.parent = cardImage.transform;
        m_card = cardImage.gameObject.AddComponent<CardInteractionBehavior>();
        Set(m_card, "m_cardManager", cardsManager);
        Set(m_card, "m_mainTextPanel", mainTextPanel);
        Set(m_card, "m_mainTextField", NewText("MainText", mainTextPanel, ""));
        Set(m_card, "m_leftRightTextField", NewText("ChoiceText", cardImage.gameObject, ""));
        Set(m_card, "m_cardDisplayImg", cardImage);
        // The card's own AudioSource shows on the screen as "Card: plays …" once a clip starts.
        Set(m_card, "m_audioSource", cardImage.gameObject.AddComponent<AudioSource>());
        Set(m_card, "m_goBackToNeutralSpeed", 20f);
        Set(m_card, "m_cardTurnSpeed", 360f);

        // The hint reads the card's rotation and shows "<<" or ">>" once its value passes 2.
        AdaptTextToObjectRotation hint = new GameObject("HintCopier").AddComponent<AdaptTextToObjectRotation>();
        Set(hint, "m_objectToAssessRotation", cardImage.transform);
        Set(hint, "m_textField", NewText("Hint", null, ""));
        hint.m_leftString = "<<";
        hint.m_rightString = ">>";
        hint.m_minValueToDisplayString = 2f;

        Button skipButton = new GameObject("SkipButton").AddComponent<Button>();
        cardsManager.m_skipButton = skipButton;
        // The skip button is also handed to CardsManager, so scripts can change its state while
        // the command still calls SkipCard.
        AddButton("skip", skipButton, m_card.SkipCard);
        GameObject backButton = new GameObject("BackButton");
        GoToScene goToMenu = backButton.AddComponent<GoToScene>();
        goToMenu.m_goToSceneName = "Menu";
        goToMenu.m_transition = transition;
        AddButton("back", backButton.AddComponent<Button>(), goToMenu.SwitchScene);
    }

    /// <summary>
    /// Makes an opaque black full cover that fades at 4 alpha per second, so going from 1 to 0
    /// takes a quarter second, about 8 frames.
    /// </summary>
    private static TransitionManager NewCover()
    {
        Image cover = NewImage("Cover");
        cover.color = new Color(0f, 0f, 0f, 1f);
        TransitionManager transition = cover.gameObject.AddComponent<TransitionManager>();
        Set(transition, "m_cover", cover);
        Set(transition, "m_fadeSpeed", 4f);
        return transition;
    }

    private static Image NewImage(string name)
    {
        return new GameObject(name).AddComponent<Image>();
    }

    private static Text NewText(string name, GameObject parent, string text)
    {
        GameObject textObject = new GameObject(name);
        // A null parent leaves the text at the root, where only its own active flag decides
        // visibility.
        textObject.transform.parent = parent != null ? parent.transform : null;
        Text textField = textObject.AddComponent<Text>();
        textField.text = text;
        return textField;
    }

    private static void AddButton(string commandName, Button button, Action click)
    {
        // The name is assigned by index, so a later button with the same command name replaces the
        // earlier one.
        m_buttons[commandName] = new KeyValuePair<Button, Action>(button, click);
    }

    /// <summary>
    /// Wires a field as a scene file does, private serialized ones too.
    /// </summary>
    private static void Set(object target, string fieldName, object value)
    {
        // Only non-public instance fields are searched. A name that is not found gives null, and
        // SetValue then throws.
        target.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
