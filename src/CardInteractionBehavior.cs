/*
 * Drives the card on screen. Dragging tilts the card, and releasing it past a threshold sends a
 * left or right answer to the CardsManager. A flip animation then reveals the next top card. Each
 * frame Update either follows the pointer or eases the tilt back to zero. It refreshes the texts
 * and gauge previews while no flip is pending, and starts the flip once the manager has a top card
 * and has finished loading. An answer or a skip sets m_mustReturnCard, and starting the flip
 * clears it. The flip ends by loading and playing the card's sound.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CardInteractionBehavior : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField] private CardsManager m_cardManager;

    /// <summary>
    /// Set by OnPointerDown and cleared by OnPointerUp; while true, Update ties the tilt to the
    /// pointer instead of easing it back.
    /// </summary>
    [SerializeField] private bool m_isDraging;
    [SerializeField] private bool m_mustGoBackToNeutralWhenReleased = true;
    /// <summary>
    /// Degrees per second removed from the tilt while easing back; at the default 0.1, a 5-degree
    /// tilt takes 50 seconds to level.
    /// </summary>
    [SerializeField] private float m_goBackToNeutralSpeed = 0.1f;
    private RectTransform m_RT;

    [SerializeField] private GameObject m_mainTextPanel;
    [SerializeField] private Text m_mainTextField;
    [SerializeField] private Text m_leftRightTextField;

    [SerializeField] private float m_maxRotation = 5f;
    /// <summary>
    /// Percent of the screen width the pointer must travel to reach the full tilt of m_maxRotation
    /// degrees.
    /// </summary>
    [SerializeField] private float m_ratioToMaxRotation = 30f;
    private float m_initialDraggingMouseX = 0f;
    private int m_screenWidth;

    /// <summary>
    /// True from ReturnCard until the flip coroutine finishes; OnPointerDown ignores presses
    /// meanwhile, so a card cannot be dragged mid-flip.
    /// </summary>
    private bool m_isCardTurning = false;

    [SerializeField] private Image m_cardDisplayImg;

    [SerializeField] private AudioSource m_audioSource;

    [SerializeField] private float m_minValueToDisplayLeftRightString = 2f;

    /// <summary>
    /// Set by UpdateLeftRightText from the current tilt and read by OnPointerUp to decide which
    /// answer, if any, to send.
    /// </summary>
    private CardPosition m_currentCardPosition = CardPosition.NEUTRAL_POS;

    /// <summary>
    /// Starts true so the first top card is flipped in as soon as the manager has one.
    /// </summary>
    private bool m_mustReturnCard = true;

    [SerializeField] private float m_cardTurnSpeed = 20f;

    // Start is called before the first frame update
    void Start()
    {
        m_isDraging = false;
        m_RT = this.GetComponent<RectTransform>();
        m_screenWidth = Screen.width;

        // Hidden until the first flip makes it visible.
        m_cardDisplayImg.enabled = false;
        m_mainTextPanel.SetActive(false);
    }

    public void SetFirstCard()
    {
        if (m_cardManager.m_backCardSprite != null) {
                m_cardDisplayImg.sprite = m_cardManager.m_backCardSprite;
            }

        m_mainTextPanel.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (m_isDraging)
        {
            float currentMouseX = Input.mousePosition.x;

            // Moving the pointer left gives a positive value. Example: on a screen 1000 wide, a
            // drag of 150 to the left gives 15 percent. Divided by 30 this is 0.5, so the card
            // tilts 2.5 degrees with the default maximum of 5.
            float deltaScreenRatio = (m_initialDraggingMouseX - currentMouseX) / m_screenWidth * 100f;
            float currentNormalized = deltaScreenRatio / m_ratioToMaxRotation;

            // Clamped to between -1 and 1, so the tilt never exceeds m_maxRotation either way.
            if (currentNormalized > 1f)
            {
                currentNormalized = 1f;
            }
            else if (currentNormalized < -1f)
            {
                currentNormalized = -1f;
            }

            Quaternion newQ = Quaternion.Euler(0, 0, currentNormalized * m_maxRotation);
            m_RT.rotation = newQ;
        } 
        else
        {
            if (! m_mustGoBackToNeutralWhenReleased)
            {
                return;
            }

            // eulerAngles gives 0 to 360, so the angle is remapped to signed form to tell which
            // way to rotate back.
            float currentAngle = from360toBetween180(m_RT.rotation.eulerAngles.z);

            if (currentAngle > 0f)
            {
                float goalAngle = currentAngle - m_goBackToNeutralSpeed * Time.deltaTime;
                // Snaps to exactly zero instead of stepping past it into the opposite tilt; the
                // negative branch below mirrors this.
                if (goalAngle > 0f)
                {
                    Quaternion newQ = Quaternion.Euler(0, 0, goalAngle);
                    m_RT.rotation = newQ;
                }
                else
                {
                    Quaternion newQ = Quaternion.Euler(0, 0, 0);
                    m_RT.rotation = newQ;
                }
            }
            else if (currentAngle < 0f)
            {
                float goalAngle = currentAngle + m_goBackToNeutralSpeed * Time.deltaTime;
                if (goalAngle < 0f)
                {
                    Quaternion newQ = Quaternion.Euler(0, 0, goalAngle);
                    m_RT.rotation = newQ;
                }
                else
                {
                    Quaternion newQ = Quaternion.Euler(0, 0, 0);
                    m_RT.rotation = newQ;
                }
            }
        }

        // After an answer or a skip, refreshing stops until the flip has started, unless the
        // manager reports no top card with an ID of -1.
        if (!m_mustReturnCard || m_cardManager.m_topCardID == -1) {
            UpdateMainText();
            UpdateLeftRightText();
            UpdateGauges();
        }

        if (m_mustReturnCard)
        {
            // The flip waits until the manager has a top card and neither a card nor the deck is
            // still loading, so the sprite it shows belongs to the new card.
            if (m_cardManager.m_topCardID != -1 && !m_cardManager.m_isLoadingCard && !m_cardManager.m_isDeckLoading)
            {
                ReturnCard();
                m_mustReturnCard = false;
            }
        }
    }

    private IEnumerator CardTurningCoroutine() {
        // Step 0: we make the visible card visible

        m_cardDisplayImg.enabled = true;

        // Step 1: we set the sprite to the back sprite

        Quaternion newQ = Quaternion.Euler(0, 0, 0);
        // Z rotation is reset first so any leftover tilt does not combine with the flip around y.
        m_RT.rotation = newQ;

        if (m_cardManager.m_backCardSprite != null) {
            m_cardDisplayImg.sprite = m_cardManager.m_backCardSprite;
        }

        m_mainTextPanel.SetActive(false);

        // Step 2: we turn the card to 90°

        float yAngleBetween180 = from360toBetween180(m_RT.rotation.eulerAngles.y);

        // Exact comparison is reliable because the loop follows the clamped goal angle itself, not
        // the angle read back from the rotation, which float rounding can leave just off -90.
        while (yAngleBetween180 != -90f) 
        {
            float goalAngle = yAngleBetween180 - m_cardTurnSpeed * Time.deltaTime;

            // Clamping lets the loop land exactly on -90; at the default 20 degrees per second
            // each half of the flip takes 4.5 seconds.
            if (goalAngle < -90f)
            {
                goalAngle = -90f;
            }

            newQ = Quaternion.Euler(0, goalAngle, 0);
            m_RT.rotation = newQ;

            yAngleBetween180 = goalAngle;

            yield return null;
        }

        // We change to the good cardsprite

        newQ = Quaternion.Euler(0, 90, 0);
        // Jumping from -90 to 90 passes between two edge-on poses, so the second half, turning
        // from 90 down to 0, shows the new face as a continuation of the same flip.
        m_RT.rotation = newQ;
        m_mainTextPanel.SetActive(true);
        UpdateMainSprite();

        // Step 3: we turn the card to 0°

        yAngleBetween180 = from360toBetween180(m_RT.rotation.eulerAngles.y);

        while (yAngleBetween180 != 0f) 
        {
            float goalAngle = yAngleBetween180 - m_cardTurnSpeed * Time.deltaTime;

            if (goalAngle < 0f)
            {
                goalAngle = 0f;
            }

            newQ = Quaternion.Euler(0, goalAngle, 0);
            m_RT.rotation = newQ;

            yAngleBetween180 = goalAngle;

            yield return null;
        }

        // The sound loads in its own coroutine, so m_isCardTurning is cleared without waiting for
        // it.
        StartCoroutine(PlayMainCardSound());

        m_isCardTurning = false;

        yield return null;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // No dragging once the manager has run out of cards, nor during a flip.
        if (m_cardManager.m_noMoreCard) {
            return;
        }

        if (m_isCardTurning) {
            return;
        }

        m_isDraging = true;
        m_initialDraggingMouseX = Input.mousePosition.x;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        m_isDraging = false;

        // Releasing while neutral sends nothing; ValidateCardAnswer gets true for the left side
        // and false for the right, and the flag then schedules the next flip.
        if (m_currentCardPosition == CardPosition.LEFT_POS)
        {
            m_cardManager.ValidateCardAnswer(true);
            m_mustReturnCard = true;
            m_currentCardPosition = CardPosition.NEUTRAL_POS;
        }
        else if (m_currentCardPosition == CardPosition.RIGHT_POS)
        {
            m_cardManager.ValidateCardAnswer(false);
            m_mustReturnCard = true;
            m_currentCardPosition = CardPosition.NEUTRAL_POS;
        }
    }

    /// <summary>
    /// Same remap as in Update: for example, 355 becomes -5.
    /// </summary>
    private float from360toBetween180(float input) {
        if (input > 180f) {
            return input - 360f;
        } else {
            return input;
        }
    }

    private void UpdateLeftRightText()
    {        
        if (m_cardManager.m_topCard == null)
        {
            m_leftRightTextField.text = "";
            return;
        }

        // A positive tilt past the threshold, 2 degrees by default, selects the left choice and a
        // negative one the right; inside that band the position resets to neutral.
        if (from360toBetween180(m_RT.rotation.eulerAngles.z) > m_minValueToDisplayLeftRightString)
        {
            m_leftRightTextField.text = m_cardManager.m_topCard.leftChoiceText;
            m_currentCardPosition = CardPosition.LEFT_POS;
        } 
        else if (from360toBetween180(m_RT.rotation.eulerAngles.z) < -m_minValueToDisplayLeftRightString)
        {
            m_leftRightTextField.text = m_cardManager.m_topCard.rightChoiceText;
            m_currentCardPosition = CardPosition.RIGHT_POS;
        }
        else
        {
            m_currentCardPosition = CardPosition.NEUTRAL_POS;
            m_leftRightTextField.text = "";
        }
    }

    private void UpdateMainText()
    {        
        // With no cards left, the text panel is hidden and the card shows its back.
        if (m_cardManager.m_noMoreCard) {
            m_mainTextField.text = "PLUS DE CARTES";
            m_mainTextField.transform.parent.gameObject.SetActive(false);
            if (m_cardManager.m_backCardSprite != null) {
                m_cardDisplayImg.sprite = m_cardManager.m_backCardSprite;
            }
            return;
        }

        if (m_cardManager.m_topCard == null)
        {
            m_mainTextField.text = "---";
            return;
        }

        m_mainTextField.text = m_cardManager.m_topCard.mainText;
    }

    private void UpdateGauges()
    {
        // Forwards the tilt side to showGaugeInfluence at each refresh; while neutral the first
        // argument is false.
        if (m_currentCardPosition == CardPosition.LEFT_POS)
        {
            m_cardManager.showGaugeInfluence(true, true); // true = RECOVER | true = LEFT
        }
        else if (m_currentCardPosition == CardPosition.RIGHT_POS)
        {
            m_cardManager.showGaugeInfluence(true, false); // true = RECOVER | false = RIGHT
        }
        else 
        {
            m_cardManager.showGaugeInfluence(false, false); // Unecessary false but needed
        }
    }

    private void UpdateMainSprite()
    {        
        // A null sprite leaves the back sprite set in the flip's first step.
        if (m_cardManager.m_topCardSprite != null) {
            m_cardDisplayImg.sprite = m_cardManager.m_topCardSprite;
        }
    }

    private IEnumerator PlayMainCardSound() {
        // With an empty path nothing is loaded or played; the loader is still destroyed.
        string path = m_cardManager.m_soundFilePath;
        
        FileToMedia currentLoader = this.gameObject.AddComponent<FileToMedia>();

        // Step 1: try to load the custom sound

        if (path != "") {
            currentLoader.GetAudioFromStreamingAssets(path);

            while (!currentLoader.m_mediaIsLoaded)
            {
                yield return null;
            }

            // Step 2: if the loading failed => load the default sound

            if (currentLoader.m_generatedAudioClip == null) {
                Debug.Log("ERROR");

                // After a failed custom load, the same loader is asked again with the manager's
                // default sound path.
                path = m_cardManager.GetDefaultSoundPath();
                Debug.Log(path);

                currentLoader.GetAudioFromStreamingAssets(path);

                while (!currentLoader.m_mediaIsLoaded)
                {
                    yield return null;
                }
            }

            // Step 3: play the sound

            if (currentLoader.m_generatedAudioClip != null)
            {
                m_audioSource.clip = currentLoader.m_generatedAudioClip;
                
                // We only play the sound if the sound is enabled
                if (!MusicManager.instance.isMuted()) {
                    m_audioSource.Play();
                }
            }
        }

        Destroy(currentLoader);

        yield return null;
    }

    private void ReturnCard()
    {
        // The flag is set before the coroutine starts, so a press that comes before the flip's
        // first frame is already refused.
        m_isCardTurning = true;
        StartCoroutine(CardTurningCoroutine());
    }

    public void SkipCard()
    {
        // Delegates to the manager, then schedules a flip for whichever top card the manager
        // provides next.
        m_cardManager.SkipCard();
        m_mustReturnCard = true;
    }
}
