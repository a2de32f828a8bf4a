/*
 * Holds the damage flash image, reached through an instance that is cached and found again after
 * the cached one is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIController : MonoBehaviour
{
    static UIController instance;
    public static UIController Instance => instance == null ? instance = FindObjectOfType<UIController>() : instance;

    //Вспышка при получении урона
    public Image damageFader;
}
