/// <summary>
/// Which way a minion falls when it dies; Rand alternates through LevelManager.EnemyDieFront.
/// </summary>
public enum EnemyDeathDirection
{
    Front,
    Back,
    Rand
}
