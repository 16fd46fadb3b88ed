/*
 * Tags a pooled object with the pool name it was spawned under.
 */
using UnityEngine;

public class PoolItem : MonoBehaviour
{
    public string key;
}
