/// <summary>
/// Callback that maps a Planet to a long value.
/// </summary>
public delegate long PlanetPathPlanetValuator(Planet Planet);
