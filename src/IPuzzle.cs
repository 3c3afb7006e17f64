/// <summary>
/// Empty marker interface: implementing it adds no members.
/// </summary>
public interface IPuzzle {
}
