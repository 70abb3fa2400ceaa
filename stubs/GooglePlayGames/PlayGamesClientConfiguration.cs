// Stand-in for the Play Games plugin's client configuration (PlayGamesClientConfiguration and
// its Builder, namespace GooglePlayGames.BasicApi): plain replacement, no network. The game sets
// no options, so it holds none.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
