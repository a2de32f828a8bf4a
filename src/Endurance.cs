/// <summary>
/// Выносливость: тратится на ускорение бега
/// </summary>
public class Endurance : StatAbility { }
