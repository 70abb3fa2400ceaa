/*
 * Steps through a sequence of tutorial pages, keeping only the current one active. Moving before
 * the first page or past the last calls ExitToMenu.
 */
using UnityEngine;

public class TutorialBehaviour : MonoBehaviour
{
    private int         _currentStep;
    [SerializeField]
    private GameObject[]  _tutorialObjects;

    public System.Action ExitToMenu;

    public int CurrentStep
    {
        set
        {
            setStep(value);
        }
        get
        {
            return _currentStep;
        }
    }

    private void setStep(int i)
    {
       
        // A valid step hides the page at the previous index (0 at start) and shows the new one.
        // Out-of-range values such as -1 or the page count exit instead.
        if(i >= 0 && i < _tutorialObjects.Length)
        {
            _tutorialObjects[_currentStep].SetActive(false);
            _currentStep = i;
            _tutorialObjects[_currentStep].SetActive(true);
        }
        else
        {
            ExitToMenu();
        }
    }

    public void Next()
    {
        // With 3 pages, Next from step 2 exits rather than wrapping.
        if (_currentStep < _tutorialObjects.Length - 1)
        {
            _tutorialObjects[_currentStep].SetActive(false);
            _currentStep++;
            _tutorialObjects[_currentStep].SetActive(true);
        }
        else
        {
            ExitToMenu();
        }
    }

    public void Back()
    {
        if (_currentStep > 0)
        {
            _tutorialObjects[_currentStep].SetActive(false);
            _currentStep--;
            _tutorialObjects[_currentStep].SetActive(true);
        }
        else
        {
            ExitToMenu();
        }
    }
}
