/*
 * Opens a Google Play developer listing when clicked.
 */
using UnityEngine;

public class OpenMoreGames : MonoBehaviour
{
    public void OnClicked()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Developer");
    }
}
