/// <summary>
/// Saved as its int. The options cycle from English (0) to Italian (4); COUNT means no language chosen yet.
/// </summary>
public enum Languajes
{
    English,
    Spanish,
    French,
    German,
    Italian,
    COUNT
}
