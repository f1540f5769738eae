/// <summary>
/// Contract for objects whose interaction can be switched on and off and queried.
/// </summary>
public interface IInteractive
{
    bool IsInteractive { get; }

    void EnableInteraction();

    void DisableInteraction ();

}
