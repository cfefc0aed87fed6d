namespace Alrano.Core.Iris.A2A;

/// <summary>Raised when an access token for the A2A channel cannot be obtained.</summary>
public class IrisAuthenticationException(string message, Exception? inner = null) : Exception(message, inner);
