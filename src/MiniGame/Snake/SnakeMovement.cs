using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.MiniGame.Snake
{
    /// <summary>
    /// The snake's head: it moves forward at CurrentSpeed and turns while the player holds a side
    /// of the screen (left turns left, right turns right; swapped while IsConfusing). Each body
    /// part follows the one ahead of it at BodyGap, and parts are added behind the tail until
    /// BodyList holds BodyLength parts after the head.
    /// </summary>
    public class SnakeMovement : MonoBehaviour
    {
        public List<Transform> BodyList = new List<Transform>();
        public GameObject BodyPrefab;
        public int BodyLength;
        public float BodyGap = 1f;
        public float NormalSpeed;
        public float CurrentSpeed;
        public float TurnSpeed;                        //Degrees per second while a side is held

        public bool IsHot;
        public bool IsConfusing;
        public bool IsDead;

        void Awake()
        {
            // The head and the starting body are listed here, before the spawn manager's Awake
            // places stones away from them.
            BodyList.Add(transform);
            Grow();
            CurrentSpeed = NormalSpeed;
        }

        void Update()
        {
            if (IsDead)
            {
                return;
            }

            float turn = IsConfusing ? -Steering() : Steering();
            transform.Rotate(0f, 0f, turn * TurnSpeed * Time.deltaTime);
            transform.position += transform.up * (CurrentSpeed * Time.deltaTime);

            for (int i = 1; i < BodyList.Count; i++)
            {
                Vector3 toLeader = BodyList[i - 1].position - BodyList[i].position;
                float distance = toLeader.magnitude;
                if (distance > BodyGap)
                {
                    BodyList[i].position += toLeader * ((distance - BodyGap) / distance);
                    BodyList[i].rotation = BodyList[i - 1].rotation;
                }
            }

            Grow();
        }

        private void OnDestroy()
        {
            BodyList = null;
            BodyPrefab = null;
        }

        /// <summary>
        /// 1 turns left (counterclockwise), -1 turns right, 0 goes straight.
        /// </summary>
        private float Steering()
        {
            if (!Input.GetMouseButton(0))
            {
                return 0f;
            }
            return Input.mousePosition.x < Screen.width / 2f ? 1f : -1f;
        }

        private void Grow()
        {
            while (BodyList.Count - 1 < BodyLength)
            {
                Transform tail = BodyList[BodyList.Count - 1];
                GameObject part = Instantiate(BodyPrefab, tail.position - tail.up * BodyGap, tail.rotation);
                part.transform.SetParent(transform.parent);
                BodyList.Add(part.transform);
            }
        }
    }
}
