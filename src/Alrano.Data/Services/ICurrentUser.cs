/*
 * Exposes a user id, an email and a nullable organization id.
 */
using System;

namespace Alrano.Data.Services;

public interface ICurrentUser
{
    Guid? OrganizationId { get; }
    string UserId { get; }
    string Email { get; }
}
