using UnityEngine;

namespace GARRETRA.MiniGame.Crane.Classes
{
    /// <summary>
    /// A level's pickup sounds: what the claw catches (a star, an object, a good or bad power-up)
    /// and what it hits (a static or a moving obstacle).
    /// </summary>
    [System.Serializable]
    public class PickupSFX
    {
        [SerializeField]
        private AudioDetail _getStar;
        [SerializeField]
        private AudioDetail _getObject;
        [SerializeField]
        private AudioDetail _getPositivePowerUp;
        [SerializeField]
        private AudioDetail _getNegativePowerUp;
        [SerializeField]
        private AudioDetail _hitStaticObstacle;
        [SerializeField]
        private AudioDetail _hitMovingObstacle;

        public AudioDetail GetStar => _getStar;
        public AudioDetail GetObject => _getObject;
        public AudioDetail GetPositivePowerUp => _getPositivePowerUp;
        public AudioDetail GetNegativePowerUp => _getNegativePowerUp;
        public AudioDetail HitStaticObstacle => _hitStaticObstacle;
        public AudioDetail HitMovingObstacle => _hitMovingObstacle;
    }
}
