/*
 * Sends two kinds of asynchronous notice, a consent request and a statement-ready message, each
 * built from a PayeeNotice and cancellable.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Alrano.Data.Services;

public interface IPayeeNotifier
{
    Task SendConsentRequestAsync(PayeeNotice notice, CancellationToken cancellationToken = default);
    Task SendStatementReadyAsync(PayeeNotice notice, CancellationToken cancellationToken = default);
}
