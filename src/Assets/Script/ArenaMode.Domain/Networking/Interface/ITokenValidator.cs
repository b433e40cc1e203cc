/*
 * Validates a token string asynchronously and returns an AuthenticatorExecuteResult in a Task.
 */
using Cysharp.Threading.Tasks;
using System.Threading.Tasks;

namespace ArenaMode
{
  public interface ITokenValidator
  {
    Task<AuthenticatorExecuteResult> ValidateToken(string token);
  }
}
