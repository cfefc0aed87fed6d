using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;

namespace Alrano.Desktop.Services;

/// <summary>
/// An always-authenticated, single "local" principal. It keeps the rest of the application unchanged: pages decorated
/// with [Authorize] resolve, and AuthorizeView shows its Authorized branch.
/// </summary>
public static class LocalUser
{
    public static string DisplayName { get; } = Environment.UserName;

    public static ClaimsPrincipal Principal { get; } = new(new ClaimsIdentity(
        new[] { new Claim(ClaimTypes.Name, Environment.UserName) },
        "LocalUser"));
}

public class LocalAuthenticationStateProvider : AuthenticationStateProvider
{
    private readonly Task<AuthenticationState> _state = Task.FromResult(new AuthenticationState(LocalUser.Principal));

    public override Task<AuthenticationState> GetAuthenticationStateAsync() => _state;
}
