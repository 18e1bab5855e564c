/*
 * Scrolls a row of UI strips leftward at a constant speed every frame. Any strip that has fully
 * left the canvas jumps to just behind the rightmost strip, so the row loops without end.
 * Positions are anchored x values, and the wrap assumes the strips are centred on the canvas
 * middle.
 */
using UnityEngine;

namespace GARRETRA
{
    public class LoadingTrack : MonoBehaviour
    {
        [SerializeField] private RectTransform _canvas;
        [SerializeField] private RectTransform[] _tracks;
        [SerializeField] private float _scrollSpeed = 100;

        private void Update()
        {
            Vector2 moveAmount = new Vector2(1 * _scrollSpeed * Time.deltaTime, 0);
            for (int i = 0; i < _tracks.Length; i++)
            {
                _tracks[i].anchoredPosition -= moveAmount;
            }

            for (int i = 0; i < _tracks.Length; i++)
            {
                Vector2 trackPosition = _tracks[i].anchoredPosition;
                // A strip is off-screen once its centre is past half the canvas width plus half
                // its own width. For an 800-wide canvas and a 200-wide strip, that is x < -500.
                if (trackPosition.x < -((_canvas.rect.width / 2) + (_tracks[i].rect.width / 2)))
                {
                    RectTransform current = _tracks[0];
                    for (int j = 1; j < _tracks.Length; j++)
                    {
                        if (current.anchoredPosition.x < _tracks[j].anchoredPosition.x)
                        {
                            current = _tracks[j];
                        }
                    }

                    Vector2 pos = _tracks[i].anchoredPosition;
                    pos.x = current.anchoredPosition.x + (current.rect.width / 2) + (_tracks[i].rect.width / 2);
                    _tracks[i].anchoredPosition = pos;
                }
            }
        }

        private void OnDestroy()
        {
            _canvas = null;
            _tracks = null;
        }
    }
}
