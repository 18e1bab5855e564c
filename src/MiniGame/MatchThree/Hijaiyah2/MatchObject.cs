/*
 * Shows connecting line pieces on a path-tracing tile. It has three child pieces, a full straight,
 * a half straight and a curve, and each Active method turns one on with a z rotation; ResetLine
 * hides all three. Half lines point right at 0, up at 90, left at 180 and down at 270. Each piece
 * exists once, so calling two half-line methods leaves only the last rotation. Awake hides all
 * pieces, so a new tile starts without lines.
 */
using GARRETRA.Utility;
using UnityEngine;

namespace GARRETRA.MiniGame.MatchThree.Hijaiyah2
{
    /// <summary>
    /// this matchObject is for pattern 2 only!
    /// </summary>
    public class MatchObject : BaseMatchThreeHijaiyahObject
    {
        [SerializeField]
        private GameObject _straightLine;

        [SerializeField]
        private GameObject _straightHalfLine;

        [SerializeField]
        private GameObject _curveLine;

        protected override void Awake()
        {
            base.Awake();
            ResetLine();
        }

        /// <summary>
        /// DrawLine calls this before enabling a new piece, so only the chosen piece stays visible.
        /// </summary>
        public void ResetLine()
        {
            _straightLine.SetActive(false);
            _straightHalfLine.SetActive(false);
            _curveLine.SetActive(false);
        }

        public void ActiveHalfRightLine()
        {
            _straightHalfLine.transform.localRotation = Quaternion.Euler(0, 0, 0);
            _straightHalfLine.SetActive(true);
        }
        public void ActiveHalfLeftLine()
        {
            _straightHalfLine.transform.localRotation = Quaternion.Euler(0, 0, 180);
            _straightHalfLine.SetActive(true);
        }
        public void ActiveHalfTopLine()
        {
            _straightHalfLine.transform.localRotation = Quaternion.Euler(0, 0, 90);
            _straightHalfLine.SetActive(true);
        }
        public void ActiveHalfBottomLine()
        {
            _straightHalfLine.transform.localRotation = Quaternion.Euler(0, 0, 270);
            _straightHalfLine.SetActive(true);
        }
        /// <summary>
        /// The full line spans the tile; 0 is horizontal, 90 vertical.
        /// </summary>
        public void ActiveStrightHorizontalLine()
        {
            _straightLine.transform.localRotation = Quaternion.Euler(0, 0, 0);
            _straightLine.SetActive(true);
        }
        public void ActiveStrightVerticalLine()
        {
            _straightLine.transform.localRotation = Quaternion.Euler(0, 0, 90);
            _straightLine.SetActive(true);
        }
        /// <summary>
        /// Curves turn a quarter counterclockwise per step: 0 top-right, 90 top-left, 180
        /// bottom-left, 270 bottom-right.
        /// </summary>
        public void ActiveTopRightCurveLine()
        {
            _curveLine.transform.localRotation = Quaternion.Euler(0, 0, 0);
            _curveLine.SetActive(true);
        }

        public void ActiveTopLeftCurveLine()
        {
            _curveLine.transform.localRotation = Quaternion.Euler(0, 0, 90);
            _curveLine.SetActive(true);
        }

        public void ActiveBottomLeftCurveLine()
        {
            _curveLine.transform.localRotation = Quaternion.Euler(0, 0, 180);
            _curveLine.SetActive(true);
        }

        public void ActiveBottomRightCurveLine()
        {
            _curveLine.transform.localRotation = Quaternion.Euler(0, 0, 270);
            _curveLine.SetActive(true);
        }
    }
}
