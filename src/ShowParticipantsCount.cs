using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class ShowParticipantsCount : MonoBehaviour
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
        // Rewritten every frame from playerState, which must be assigned. gameState is not read.
        textMeshPro.text = playerState.Participants.ToString();
    }
}
