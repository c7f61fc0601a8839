/// <summary>
/// A CameraTrigger option; each value stands for one of its constants.
/// </summary>
public enum Fov
{
    Small,
    Normal,
    Big
}
