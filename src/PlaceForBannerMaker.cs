/*
 * Raises this RectTransform's bottom edge by the height of an Admob banner. While the banner has
 * not loaded, it polls every half second. Each enable first resets the edge to its original offset
 * when no banner is ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlaceForBannerMaker : MonoBehaviour
{

    public RectTransform Canvas;
    public Text sometext;
    private float _basicoffset;
    private RectTransform _rectTransform;
    private void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        _basicoffset = _rectTransform.offsetMin.y;
    }


    private IEnumerator BannerWaiter()
    {
        while (!Admob.BannerLoaded)
        { 
            yield return new WaitForSeconds(.5f);
        }
        MakePlace();
    }

    private void MakePlace()
    {
        // Converts the banner height, taken as screen pixels, into canvas units. For example, a
        // 1920-unit canvas on a 960-pixel screen gives 2, so a 50-pixel banner lifts the edge by
        // 100 units.
        float pixelForUnity = Canvas.rect.height / Camera.main.pixelHeight;
        float valueToGo = Admob.BannerHeight() * pixelForUnity;
        _rectTransform.offsetMin = new Vector2(_rectTransform.offsetMin.x, _basicoffset + valueToGo);
    }

    private void OnEnable()
    {
        if(Admob.BannerLoaded)
            MakePlace();
        else
        {
            _rectTransform.offsetMin = new Vector2(_rectTransform.offsetMin.x, _basicoffset);
            StartCoroutine(BannerWaiter());
        }
    }
}
