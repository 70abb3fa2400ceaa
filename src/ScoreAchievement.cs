/*
 * Reports progress toward a score achievement as the best score's percentage of the target score.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using BallsNBricksFall;

public class ScoreAchievement : MonoBehaviour, IAchievement {

    [SerializeField]
    private int _scoreToAchieve;
    [SerializeField]
    private string _achievementCode;
    [SerializeField]
    private string _achievementCodeIOS;

    public void ReportProgress()
    {
        // For example, a best score of 250 against a target of 1000 reports 25.
        SocialPlatformStatic.ProgressAchievement(_achievementCode, 100f * Utils.GetBestScore() / _scoreToAchieve);
    }

}
