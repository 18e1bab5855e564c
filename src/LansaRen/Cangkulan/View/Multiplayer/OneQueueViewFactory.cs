/*
 * Hands out item views from a queue of returned objects, and instantiates a new copy of
 * _itemPrefab only when the queue is empty. AddPoll takes an object back by parenting it under
 * _poolLocation with its anchored position zeroed, and InstansiateItem dequeues objects in
 * first-in, first-out order.
 */
using UnityEngine;
using LansaRen.Cangkulan.UI;
using System.Collections;
using System.Collections.Generic;

namespace LansaRen.Cangkulan.View.Multiplayer
{
    public class OneQueueViewFactory : MonoBehaviour
    {
        [SerializeField]
        private GameObject _itemPrefab;
        [SerializeField]
        private Transform _poolLocation;

        private Queue<GameObject> prefabPool = new Queue<GameObject>();

        private void OnDestroy()
        {
            _itemPrefab = null;
            _poolLocation = null;
            prefabPool = null;
        }

        public void AddPoll(GameObject prefab)
        {
            prefab.transform.SetParent(_poolLocation, false);
            // A pooled object must carry a RectTransform, since its anchored position is reset
            // here.
            RectTransform rt = prefab.GetComponent<RectTransform>();
            rt.anchoredPosition = Vector2.zero;
            prefabPool.Enqueue(prefab);
        }

        private GameObject GetViewFromPool()
        {
            // A fresh instance is returned straight from Instantiate, without the parenting and
            // position reset that AddPoll applies.
            if (prefabPool.Count == 0)
                return Instantiate(_itemPrefab);

            GameObject go = prefabPool.Dequeue();
            return go;
        }

        public GameObject InstansiateItem()
        {
            GameObject go = GetViewFromPool();
            return go;
        }
        
    }

}
