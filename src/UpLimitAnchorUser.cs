using UnityEngine;

/// <summary>
/// The start menu's scroll area. Once SetLimits has read the layout, the content stays between
/// its starting place and the place where its bottom meets the area's bottom.
/// </summary>
public class UpLimitAnchorUser : MonoBehaviour
{
    [SerializeField]
    private RectTransform _content;

    private bool _limitsSet;
    private float _minY;
    private float _maxY;

    /// <summary>
    /// A content no taller than the area cannot move: both limits are its current y.
    /// </summary>
    public void SetLimits()
    {
        float overflow = _content.rect.height - GetComponent<RectTransform>().rect.height;
        _minY = _content.localPosition.y;
        _maxY = overflow > 0 ? _minY + overflow : _minY;
        _limitsSet = true;
    }

    private void Update()
    {
        if (!_limitsSet)
            return;
        Vector3 position = _content.localPosition;
        if (position.y < _minY)
            _content.localPosition = new Vector3(position.x, _minY, position.z);
        else if (position.y > _maxY)
            _content.localPosition = new Vector3(position.x, _maxY, position.z);
    }
}
