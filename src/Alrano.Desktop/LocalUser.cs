using System.Security.Claims;
using Alrano.Data;
using Alrano.Data.Services;
using Alrano.Ui.Abstractions;
using Microsoft.AspNetCore.Components.Authorization;

namespace Alrano.Desktop.Services;

/// <summary>
/// An always-authenticated, single "local" principal. It keeps the rest of the application unchanged: pages decorated
/// with [Authorize] resolve, and AuthorizeView shows its Authorized branch.
/// </summary>
public static class LocalUser
{
    /// <summary>
    /// Read once, when the type is first used.
    /// </summary>
    public static string DisplayName { get; } = Environment.UserName;

    /// <summary>
    /// The non-null authentication type is what makes IsAuthenticated true; without it [Authorize]
    /// would reject the user.
    /// </summary>
    public static ClaimsPrincipal Principal { get; } = new(new ClaimsIdentity(
        new[] { new Claim(ClaimTypes.Name, Environment.UserName) },
        "LocalUser"));
}

public class LocalAuthenticationStateProvider : AuthenticationStateProvider
{
    /// <summary>
    /// One completed task, built once: the state never changes, so no change notification is ever
    /// raised.
    /// </summary>
    private readonly Task<AuthenticationState> _state = Task.FromResult(new AuthenticationState(LocalUser.Principal));

    public override Task<AuthenticationState> GetAuthenticationStateAsync() => _state;
}

/// <summary>The local user as the data services see it: the one organization on this computer, by the user's name.</summary>
public class LocalCurrentUser(ITenantAccessor tenant) : ICurrentUser
{
    public Guid? OrganizationId => tenant.OrganizationId;

    public string UserId => LocalUser.DisplayName;

    public string Email => string.Empty;
}

/// <summary>The local user as the pages see it. Alone on this computer, the user may do everything.</summary>
public class LocalAppContext : IAppContext
{
    public bool CanFile => true;

    public string UserDisplayName => LocalUser.DisplayName;
}
