/*
 * A default interface method that returns every object with a given tag whose squared distance
 * from position is below rangeSqr. Callers pass the range already squared, for example 25 for a
 * 5-unit radius.
 */
using UnityEngine;
using System.Linq;

interface Util
{
    public GameObject[] FindTargetsWithinRange(string targetTag, Vector3 position, float rangeSqr)
    {
        GameObject[] taggedObjects = GameObject.FindGameObjectsWithTag(targetTag);
        GameObject[] res = new GameObject[0];
        foreach (GameObject obj in taggedObjects)
        {
            if ((obj.transform.position - position).sqrMagnitude < rangeSqr)
            {
                // Each match builds a new array through Append and ToArray, and an empty array is
                // returned when nothing qualifies.
                res = res.Append(obj).ToArray();
            }
        }
        return res;
    }
}
