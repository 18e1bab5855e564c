/*
 * Plays the eaten sequence for a food item. LetsEat, called by SnakeManager, disables the collider
 * so the item cannot be eaten twice, fires the hap animation trigger, shows the optional particle
 * object, and destroys the item one second later.
 */
using System.Collections;
using UnityEngine;

namespace GARRETRA.MiniGame.Snake
{
    public class FoodHap : MonoBehaviour
    {
        private Animator _ThisAnimator;

        public GameObject ParticleObject;

        private void Awake()
        {
        }
        // Start is called before the first frame update
        void Start()
        {
            // LetsEat relies on this Animator, so it must not be called before Start has run.
            _ThisAnimator = transform.GetComponent<Animator>();
        }

        // Update is called once per frame
        void Update()
        {
        }

        private void OnDestroy()
        {
            _ThisAnimator = null;
            ParticleObject = null;
        }

        public void LetsEat()
        {
            transform.GetComponent<CircleCollider2D>().enabled = false;
            _ThisAnimator.SetTrigger("hap");
            if (ParticleObject != null)
                ParticleObject.SetActive(true);
            StartCoroutine(DestroyFood());
        }

        private IEnumerator DestroyFood()
        {
            yield return new WaitForSeconds(1f);
            Destroy(this.gameObject);
        }
    }
}
