/// <summary>
/// The four game colours, in the order of Materials.gameMaterials.
/// </summary>
public enum Colors
{
    Red,
    Yellow,
    Green,
    Blue
}
