/// <summary>
/// Planet kinds; Simple, the first, is the zero default value.
/// </summary>
public enum PlanetType
{
    Simple,
    Bursting,
    Bumper
}
