/// <summary>
/// An ability bound to a key through Player_Input.SetIAbilityKey.
/// </summary>
public interface IAbility
{
    void OnKeyPressed(object sender, System.EventArgs e);
}
