/// <summary>
/// A CameraTrigger option; each value stands for one of its constants.
/// </summary>
public enum Limite_horizontal
{
    Default,
    Un_Tercio,
    Centrado,
    Manual
}
