/*
 * FishNet IBroadcast struct that carries a single token string.
 */
using FishNet.Broadcast;

namespace ArenaMode
{
  public struct TokenBroadcast : IBroadcast
  {
    public string token;
  }
}
