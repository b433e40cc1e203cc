/*
 * Immutable outcome of an authentication check: whether it passed and the user ID it resolved to.
 */
namespace ArenaMode
{
    public class AuthenticatorExecuteResult
    {
        public bool IsValid { get; }
        public int UserId { get; }

        public AuthenticatorExecuteResult(bool isValid, int userId)
        {
            IsValid = isValid;
            UserId = userId;
        }
    }
}
