/// <summary>
/// Base of every event payload; a plain Model is an empty payload.
/// </summary>
public class Model
{
}
