/*
 * Animates one icon from a viewport point to a destination's anchored position over a fixed
 * duration, shrinking it as it goes, then raises Arrived once and idles until Init runs again.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

internal class IconDynamic : MonoBehaviour {

    [SerializeField]
    private Image _img;

    private float _duration;
    private Vector2 _start;
    private Vector2 _finish;
    private AnimationCurve _speed;
    private float _scaleFinish;
    private float _time;
    private bool _enable;

    public Action<IconDynamic> Arrived;

    public void Init(Effect2DMoveIconArgs args, RectTransform dest, AnimationCurve speed, Canvas canv, float duration, float scaleFinish)
    {
        _img.sprite = args.Icon;
        var canvRect = canv.GetComponent<RectTransform>();
        // For example, viewport (0.5, 0.5) on a 1080x1920 canvas starts at (540, 960).
        _start = new Vector2(args.ViewportPosition.x * canvRect.sizeDelta.x, args.ViewportPosition.y * canvRect.sizeDelta.y);
        _finish = dest.anchoredPosition;
        _scaleFinish = scaleFinish;
        _duration = duration;
        _speed = speed;
        _time = 0;
        _enable = true;
        (transform as RectTransform).anchoredPosition = _start;
    }

    private void Update ()
    {
        if (!_enable)
            return;

        // _time advances after drawing, so the arrival check fires on the frame after the last
        // drawn step.
        if (_time >= _duration) {
            if (Arrived != null) {
                Arrived (this);
            }
            _enable = false;
        } else {
            var rect = transform as RectTransform;
            float progress = _speed.Evaluate (_time / _duration);
            // Scale runs from 1 at progress 0 to _scaleFinish at progress 1; for example, a finish
            // of 0.4 at progress 0.5 gives 0.7.
            float scale = (1 - progress) * (1 - _scaleFinish) + _scaleFinish;
            rect.anchoredPosition = Vector2.Lerp (_start, _finish, progress);
            rect.localScale = Vector3.one * scale;
            _time += Time.deltaTime;
        }
    }

    private void OnDestroy ()
    {
        Arrived = null;
    }
}
