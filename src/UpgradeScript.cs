using BallsNBricksFall;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the upgrades screen; its buy button calls GameManagerBehaviour.BuyUpgrade with it.
/// </summary>
public class UpgradeScript : MonoBehaviour
{
    /// <summary>
    /// Index into GameManagerBehaviour._powerUps.
    /// </summary>
    public int powerUpId;
    public Text TextLvl;
    [SerializeField]
    private Text _textProbability;
    [SerializeField]
    private Text _textIncrease;

    public string TextProbability
    {
        set
        {
            _textProbability.text = value;
        }
    }

    public string TextIncrease
    {
        set
        {
            _textIncrease.text = value;
        }
    }

    /// <summary>
    /// Shows the saved level as BuyUpgrade does: a power-up whose Multiplier is not 1 shows the
    /// levels left.
    /// </summary>
    private void Start()
    {
        GameManagerBehaviour.PowerUp powerUp = FindObjectOfType<GameManagerBehaviour>()._powerUps[powerUpId];
        TextLvl.text = powerUp.Multiplier == 1 ? powerUp.LVL.ToString() : (21 - powerUp.LVL + 1).ToString();
    }
}
