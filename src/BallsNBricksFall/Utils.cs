using UnityEngine;

namespace BallsNBricksFall
{
    /// <summary>
    /// The player's progress, kept in PlayerPrefs: upgrade levels, coins, the damage of the run
    /// and the bests.
    /// </summary>
    public static class Utils
    {
        private const string LvlPref = "LVL_";
        private const string CoinsPref = "Coins";
        private const string DamagePref = "Damage";
        private const string BestDamagePref = "BestDamage";
        private const string BestScorePref = "BestScore";

        /// <summary>
        /// A power-up never bought is at level 1.
        /// </summary>
        public static int GetLVL(int id)
        {
            return PlayerPrefs.GetInt(LvlPref + id, 1);
        }

        public static void SaveLVL(int id, int lvl)
        {
            PlayerPrefs.SetInt(LvlPref + id, lvl);
        }

        public static int GetCoins()
        {
            return PlayerPrefs.GetInt(CoinsPref, 0);
        }

        /// <summary>
        /// A negative count spends coins.
        /// </summary>
        public static void AddCoins(int count)
        {
            PlayerPrefs.SetInt(CoinsPref, GetCoins() + count);
        }

        public static int GetDamage()
        {
            return PlayerPrefs.GetInt(DamagePref, 0);
        }

        public static void AddDamage(int damage)
        {
            PlayerPrefs.SetInt(DamagePref, GetDamage() + damage);
        }

        public static int GetBestDamage()
        {
            return PlayerPrefs.GetInt(BestDamagePref, 0);
        }

        /// <summary>
        /// Keeps the higher of the saved best and damage.
        /// </summary>
        public static void SetBestDamage(int damage)
        {
            if (damage > GetBestDamage())
                PlayerPrefs.SetInt(BestDamagePref, damage);
        }

        public static int GetBestScore()
        {
            return PlayerPrefs.GetInt(BestScorePref, 0);
        }

        /// <summary>
        /// True only when score beats the saved best and becomes the new one.
        /// </summary>
        public static bool SetBestScore(int score)
        {
            if (score <= GetBestScore())
                return false;
            PlayerPrefs.SetInt(BestScorePref, score);
            return true;
        }
    }
}
