/*
 * Counts down an item's lifetime and then lets it rot. Once ExistTime reaches zero, the item
 * reports itself to SpawnManager, plays the rotted animation, loses its collider so the snake can
 * no longer eat it, and is destroyed seven seconds later. IsDestroyOnProcess makes this happen
 * only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GARRETRA.MiniGame.Snake
{
    public class SelfDestroy : MonoBehaviour
    {
        public SpawnManager spawnManager;

        private Animator _ThisAnimator;

        private Animation thisanimation;

        public string ItemName;
        public float ExistTime;                         //This is time for the object existness time
        bool IsDestroyOnProcess;
        // Start is called before the first frame update
        void Start()
        {
            // ItemName is overwritten from the PrefabName component at start, so that component is
            // required.
            ItemName = transform.GetComponent<PrefabName>().ObjectName;
            _ThisAnimator = transform.GetComponent<Animator>();
        }

        // Update is called once per frame
        void Update()
        {
            if (!IsDestroyOnProcess)
            {
                DestroyManagement();
            }
        }

        private void OnDestroy()
        {
            spawnManager = null;
            _ThisAnimator = null;
            thisanimation = null;
        }

        void DestroyManagement()
        {
            // The time drops by one per second and lands exactly on 0, so the equality check below
            // holds; ExistTime 10 rots after 10 seconds.
            ExistTime = Mathf.MoveTowards(ExistTime, 0f, 1 * Time.deltaTime);
            if (ExistTime == 0f)
            {
                CountReport(ItemName);
                _ThisAnimator.SetTrigger("rotted");
                transform.GetComponent<CircleCollider2D>().enabled = false;
                StartCoroutine(DecompositionProcess());
                IsDestroyOnProcess = true;
            }
        }

        void CountReport(string itemname)
        {
            // Only speedbooster and drug items lower a SpawnManager counter; any other name
            // changes nothing.
            switch (itemname)
            {
                case "speedbooster":
                    spawnManager.SB_Counter--;
                    break;
                case "drug":
                    spawnManager.D_Counter--;
                    break;
                default:
                    return;
            }
        }

        IEnumerator DecompositionProcess()
        {
            yield return new WaitForSeconds(7f);
            Destroy(this.gameObject);
        }
    }
}
