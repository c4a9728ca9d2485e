/*
 * Shows messages one at a time on a repeating timer and plays a sound with each. When the list
 * runs out, it clears the text, plays a final sound and stops the timer. OnEnable resets the
 * index, blanks the text and restarts the timer.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class TimedMessages : MonoBehaviour
{
    private TextMeshProUGUI textMeshPro;
    private AudioSource audioSource;
    [SerializeField] private string[] messages;
    [SerializeField] private float secondsBetweenMessages;
    [SerializeField] private float delay;
    [SerializeField] private AudioClip defaultSound;
    [SerializeField] private AudioClip finalSound;
    private int currentMessageIndex = 0;

    private void OnEnable()
    {
        Debug.Log("---COUNTDOWN---");
        ResetCurrentMessageIndex();
        CancelInvoke();
        textMeshPro = GetComponent<TextMeshProUGUI>();
        textMeshPro.text = "";
        InvokeRepeating("ShowNextMessage", delay, secondsBetweenMessages);
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void ShowNextMessage() {
        if (currentMessageIndex < messages.Length) {
            textMeshPro.text = messages[currentMessageIndex];
            audioSource.PlayOneShot(defaultSound);
            currentMessageIndex++;
        } else
        {
            textMeshPro.text = "";
            audioSource.PlayOneShot(finalSound);
            CancelInvoke();
            ResetCurrentMessageIndex();
        }
    }

    void ResetCurrentMessageIndex() {
        currentMessageIndex = 0;
    }
}
