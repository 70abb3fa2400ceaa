// Stand-in for DOTween's tween (Tweener, namespace DG.Tweening): one move of a transform's world
// position, with the settings the game chains after the DO call.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        private const int Blendable = -1;

        private readonly Transform _target;
        // 0 moves x, 1 moves y (both absolute unless relative); Blendable adds _change.
        private readonly int _axis;
        private float _endValue;
        private Vector3 _change;
        private readonly float _duration;
        private readonly bool _snapping;
        private float _delay;
        private Ease _ease = Ease.Linear;
        private bool _relative;
        private TweenCallback _onComplete;

        private float _elapsed;
        private bool _started;
        private float _startValue;
        private float _appliedShare;

        internal Tweener(Transform target, int axis, float endValue, float duration, bool snapping)
        {
            _target = target;
            _axis = axis;
            _endValue = endValue;
            _duration = duration;
            _snapping = snapping;
            DOTween.Add(this);
        }

        internal Tweener(Transform target, Vector3 change, float duration)
        {
            _target = target;
            _axis = Blendable;
            _change = change;
            _duration = duration;
            DOTween.Add(this);
        }

        public Tweener SetDelay(float delay)
        {
            _delay = delay;
            return this;
        }

        public Tweener SetEase(Ease ease)
        {
            _ease = ease;
            return this;
        }

        /// <summary>The end value becomes start + value (a blendable move is a change already).</summary>
        public Tweener SetRelative()
        {
            _relative = true;
            return this;
        }

        /// <summary>
        /// Swaps start and end of a blendable move (the only kind the game reverses): the target goes
        /// at once to where the move would have ended and then moves back to where it is now.
        /// </summary>
        public Tweener From()
        {
            _target.position = _target.position + _change;
            _change = _change * -1f;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            _onComplete = action;
            return this;
        }

        /// <summary>Moves the tween on by one frame; true once it has ended (or lost its target).</summary>
        internal bool Advance(float deltaTime)
        {
            if (_target == null)
            {
                return true;
            }
            _elapsed += deltaTime;
            if (_elapsed < _delay)
            {
                return false;
            }
            if (!_started)
            {
                _started = true;
                _startValue = _axis == Blendable ? 0f : GetAxis(_target.position);
                if (_relative && _axis != Blendable)
                {
                    _endValue += _startValue;
                }
            }

            float share = _duration <= 0f ? 1f : Math.Min((_elapsed - _delay) / _duration, 1f);
            float eased = share >= 1f ? 1f : EaseCurve.Evaluate(_ease, share);
            if (_axis == Blendable)
            {
                // Only this tween's own step is added, so other moves of the target still count.
                _target.position = _target.position + _change * (eased - _appliedShare);
                _appliedShare = eased;
            }
            else
            {
                float value = _startValue + (_endValue - _startValue) * eased;
                SetAxis(_snapping ? (float)Math.Round(value) : value);
            }

            if (share < 1f)
            {
                return false;
            }
            if (_onComplete != null)
            {
                _onComplete();
            }
            return true;
        }

        private float GetAxis(Vector3 position)
        {
            return _axis == 0 ? position.x : position.y;
        }

        private void SetAxis(float value)
        {
            Vector3 position = _target.position;
            if (_axis == 0)
            {
                position.x = value;
            }
            else
            {
                position.y = value;
            }
            _target.position = position;
        }
    }
}
