/*
 * Reports ball count progress as a percentage of the target to the social platform.
 */
using UnityEngine;
using BallsNBricksFall;

public class BallAchievementBehaviour : MonoBehaviour, IAchievement {

    [SerializeField]
    private int _ballsToAchieve;
    [SerializeField]
    private GameManagerBehaviour _gameManager;
    [SerializeField]
    private string _achievementCode;
    [SerializeField]
    private string _achievementCodeIOS;

    public void ReportProgress() {
        // For example 50 balls toward 200 reports 25 percent.
        SocialPlatformStatic.ProgressAchievement(_achievementCode, 100f * _gameManager.BallsCount() / _ballsToAchieve);
    }
}
