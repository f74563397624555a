/// <summary>
/// Physics layers of the project.
/// </summary>
public static class Layer
{
    public const int World = 8;
    public const int Building = 9;
    public const int Ovni = 10;
}
