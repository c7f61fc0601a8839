/// <summary>
/// The kinds of vinyl in the store; the store's checks for them need no member.
/// </summary>
public enum VinylsTypes
{
}
