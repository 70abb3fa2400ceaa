/// <summary>
/// An achievement under AchievementParent; GameManagerBehaviour asks each one to report once a
/// second.
/// </summary>
public interface IAchievement
{
    void ReportProgress();
}
