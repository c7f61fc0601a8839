/// <summary>
/// A CameraTrigger option; each value stands for one of its constants.
/// </summary>
public enum PositionX
{
    Right,
    Center,
    Left
}
