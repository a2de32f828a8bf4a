/*
 * Holds the data of one food item: the health and satiety it restores, and a special flag.
 */
using UnityEngine;

/// <summary>
/// Еда
/// </summary>
public class Food : MonoBehaviour
{
    public float healthRestore;
    public float satietyRestore;
    public bool isSpecial;
}
