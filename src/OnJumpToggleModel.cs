/// <summary>
/// Payload for JUMP_TOGGLE; UiManager shows the jump animation when isActivated is true.
/// </summary>
public class OnJumpToggleModel : Model
{
    public bool isActivated;
    public OnJumpToggleModel(bool isActivated)
    {
        this.isActivated = isActivated;
    }
}
