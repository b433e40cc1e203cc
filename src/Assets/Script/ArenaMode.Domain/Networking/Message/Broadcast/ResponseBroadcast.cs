/*
 * FishNet IBroadcast struct that carries a single Passed flag.
 */
using FishNet.Broadcast;

namespace ArenaMode
{
  public struct ResponseBroadcast : IBroadcast
  {
    public bool Passed;
  }
}
