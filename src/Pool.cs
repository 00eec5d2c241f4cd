/*
 * Queue-backed object pool for one prefab. SetUpPool must run first, to create the queue and
 * preload inactive instances. Dequeue creates a new instance when the queue is empty. Enqueue and
 * Dequeue never change an object's active state, so callers handle activation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pool : MonoBehaviour
{
    public GameObject prefab;
    public Queue<GameObject> pool;

    public void SetUpPool(GameObject prefab, int initialInstances)
    {
        this.prefab = prefab;
        pool = new Queue<GameObject>();
        for(int i = 0; i < initialInstances; i++)
        {
            GameObject go = Instantiate(prefab);
            go.SetActive(false);
            Enqueue(go);
        }
    }
    public void Enqueue(GameObject obj)
    {
        pool.Enqueue(obj);
    }
    public GameObject Dequeue()
    {
        GameObject go;
        if(pool.Count == 0)
        {
            go = Instantiate(prefab);
        }
        else
        {
            go = pool.Dequeue();
        }
        return go;
    }
}
