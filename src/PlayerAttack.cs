public enum PlayerAttack
{
    ComboAttack,
    CrossbowAttack
}
