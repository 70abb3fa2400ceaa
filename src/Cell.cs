using System;
using BallsNBricksFall;
using UnityEngine;

/// <summary>
/// A brick or triangle of the grid. Count is the hits left, shown on its TextMesh; its colour
/// moves to the next one of the array every colorStep hits.
/// </summary>
public class Cell : MonoBehaviour, IHitableByBall
{
    [SerializeField]
    private TextMesh _countText;
    [SerializeField]
    private SpriteRenderer _spriteRenderer;

    private Color[] _colors;
    private int _colorStep;

    /// <summary>
    /// Raised once the hits take Count to 0, before the cell is destroyed.
    /// </summary>
    public Action<IHitableByBall> OnDestroyedByBall;

    public int Count { get; set; }

    public void SetCount(int count)
    {
        _countText.text = count.ToString();
    }

    /// <summary>
    /// Counts 1 to colorStep take the first colour, the next colorStep counts the second, and so
    /// on, starting over after the last colour.
    /// </summary>
    public void SetColors(Color[] colors, int colorStep)
    {
        _colors = colors;
        _colorStep = colorStep;
        _spriteRenderer.color = _colors[(Count - 1) / _colorStep % _colors.Length];
    }

    /// <summary>
    /// Only the hits the cell still has count as damage: 5 damage on a cell of 3 adds 3.
    /// </summary>
    public void BallHit(Ball ball, int damage)
    {
        int taken = damage < Count ? damage : Count;
        Count -= taken;
        Utils.AddDamage(taken);
        if (Count <= 0)
        {
            if (OnDestroyedByBall != null)
                OnDestroyedByBall(this);
            Destroy(gameObject);
        }
        else
        {
            SetCount(Count);
            SetColors(_colors, _colorStep);
        }
    }

    private void Update()
    {
        // Like a pickable, a cell that scrolled off the top goes without telling anyone.
        if (GameManagerBehaviour.IsOffScreen(transform.position))
            Destroy(gameObject);
    }
}
