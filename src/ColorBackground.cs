using System;

/// <summary>
/// Цвет фона поля в инспекторе
/// </summary>
public class ColorBackground : Attribute
{
    public enum ColorType { ModelDependent }

    public ColorType colorType;

    public ColorBackground(ColorType colorType)
    {
        this.colorType = colorType;
    }
}
