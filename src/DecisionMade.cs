/// <summary>
/// Delegate type for handlers that take one Decision and return nothing.
/// </summary>
public delegate void DecisionMade( Decision decision );
