/*
 * On each enable, shows the Russian object only when the current language is "RU", and the English
 * one otherwise.
 */
using UnityEngine;

public class IconChanger : MonoBehaviour
{
    public GameObject Russian;
    public GameObject English;

    private void OnEnable()
    {
        bool russian = LocalizationUpdateComponentText.GetLanguage() == "RU";
        Russian.SetActive(russian);
        English.SetActive(!russian);
    }
}
