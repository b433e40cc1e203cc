/*
 * Receiver for the character commands that ArenaNetworkPlayer forwards on the server, each keyed
 * by the sending player's ID and carrying its raw input struct.
 */
namespace ArenaMode
{
    public interface ArenaPlayerDelegate
    {
        void CommandCharacterMove(int playerId, MoveInputData moveInputData);
        void CommandCharacterAttack(int playerId, AttackInputData attackInputData);
        void CommandCharacterCastSpell(int playerId, CastSpellInputData castSpellInputData);
    }
}
