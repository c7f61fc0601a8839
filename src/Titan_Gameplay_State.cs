/// <summary>
/// The states of the touch battle, in the order it runs them; Intro is the starting value.
/// </summary>
public enum Titan_Gameplay_State
{
    Intro,
    Titan_Select_Attack,
    Titan_turn,
    Select_Attack,
    Play,
    PrepareEnd,
    End
}
