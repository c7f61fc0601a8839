/// <summary>
/// A CameraTrigger option; each value stands for one of its constants.
/// </summary>
public enum AngleX
{
    Right,
    Normal,
    Left
}
