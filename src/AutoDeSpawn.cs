/*
 * Returns its game object to the pool a set number of seconds after each enable, and cancels the
 * pending wait if the object is disabled first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoDeSpawn : MonoBehaviour
{
    public float time;

    TaskManager.TaskState task;

    private void OnEnable()
    {
        task = TaskManager.CreateTask(YieldDeSpawn(), true);
    }

    private void OnDisable()
    {
        if(task != null)
        {
            task.Stop();
        }
        task = null;
    }

    IEnumerator YieldDeSpawn()
    {
        yield return new WaitForSeconds(time);
        task = null;
        PoolManager.Despawn(gameObject);
    }
}
