/*
 * Text label that each frame shows the winner's name once the game state has one, and the local
 * player's name otherwise.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class ShowTeamName : MonoBehaviour
{
    [SerializeField] private RollABall.GameState gameState;
    [SerializeField] private RollABall.PlayerState playerState; 
    private TextMeshProUGUI textMeshPro;

    // Start is called before the first frame update
    void Start()
    {
        textMeshPro = GetComponent<TextMeshProUGUI>();
        textMeshPro.text = "";
    }

    // Update is called once per frame
    void Update()
    {
        // Checked first, so the label switches to the winner as soon as one is set.
        if (gameState != null && gameState.winner != null)
        {
            textMeshPro.text = gameState.winner.PlayerName;
        }
        else if (playerState != null)
        {
            textMeshPro.text = playerState.PlayerName.ToString();
        }
    }
}
