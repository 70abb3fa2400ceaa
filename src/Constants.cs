/// <summary>
/// Tags the scene gives its objects; balls tell what they touched by these.
/// </summary>
public static class Constants
{
    public const string BALL_TAG = "Ball";
    public const string HITABLE_TAG = "Hitable";
    public const string FLOOR_TAG = "Floor";
    public const string PICKABLE_TAG = "Pickable";
}
