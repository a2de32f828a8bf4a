using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Extensions
{
    //Прямые потомки
    public static Transform[] Childs(this Transform transform) => Enumerable.Range(0, transform.childCount).Select(transform.GetChild).ToArray();

    // A random element; default when there is none.
    public static T RandomItem<T>(this IList<T> items) => items.Count == 0 ? default : items[Random.Range(0, items.Count)];

    // x and z moved at random within radius.
    public static Vector3 RandomizeXZ(this Vector3 position, float radius) =>
        position + new Vector3(Random.Range(-radius, radius), 0, Random.Range(-radius, radius));
}
