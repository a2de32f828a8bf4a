using UnityEngine;

/// <summary>
/// Панель магазина
/// </summary>
public class ShopPanel : MonoBehaviour
{
    public bool initialized;

    void Start()
    {
        Initialize();
    }

    public virtual void Initialize()
    {
        initialized = true;
    }

    //Вызывается при открытии панели
    public virtual void OnOpen() { }
}
