/*
 * Cycles a language picker through an array of long/short name pairs, wrapping at either end. It
 * shows the long name in the child "Text_Language" and hands the short code to the localization
 * component.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BallsNBricksFall
{
    public class LangChooserBehaviour : MonoBehaviour
    {
        private int       _currentlang = 0;
        [HideInInspector]
        public GameManagerBehaviour.LanguagePair[] Languages;
        public LocalizationUpdateComponentText Localizator;
        public void SetLang(string lang)
        {
            for(int i = 0; i < Languages.Length; i++)
            {
                if(Languages[i].Long == lang)
                    PlaceText(i);
            }
        }
        /// <summary>
        /// Wraps an index one step past either end. For example, with 3 languages, -1 becomes 2 and
        /// 3 becomes 0.
        /// </summary>
        public void PlaceText(int i)
        {
            if (i < 0)
                i = Languages.Length + i;
            if (i >= Languages.Length)
                i -= Languages.Length;
            _currentlang = i;
            transform.Find("Text_Language").GetComponent<Text>().text = Languages[i].Long;
            Localizator.Language = Languages[i].Short;
        }
        public void MoveText(int i)
        {
            PlaceText(_currentlang + i);
        }
    }
}
