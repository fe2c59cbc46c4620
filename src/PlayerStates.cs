/// <summary>
/// Keys of Ref_PlayerStates.states.
/// </summary>
public enum PlayerStates
{
    Jumping,
    Dodging,
    Walking,
    Grounded,
    Sprinting,
    SwordAttack,
    Falling
}
