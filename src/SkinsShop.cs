/*
 * A shop panel that holds skins, each with a minValue to maxValue range, and the index of the
 * selected skin. Its cached instance is found again once the cached one is destroyed.
 */
using System;

/// <summary>
/// Магазин скинов
/// </summary>
public class SkinsShop : ShopPanel
{
    static SkinsShop instance;
    public static SkinsShop Instance => instance == null ? instance = FindObjectOfType<SkinsShop>() : instance;

    public int selectedSkin;
    public Skin[] skins;

    [Serializable]
    public class Skin
    {
        public int minValue;
        public int maxValue;
    }
}
