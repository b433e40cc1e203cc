/*
 * Counts collected power-ups and sends each new count to observers through a buffered RPC. On each
 * observer, the RPC sets the count and raises onPowerUpCountChanged.
 */
using FishNet.Object;

namespace ArenaMode.CoreGameplay
{
    public class PowerUpCollector : NetworkBehaviour
    {
        public event OnPowerUpCountChanged onPowerUpCountChanged;

        public int PowerUpCount { get; private set; }

        public void CollectPowerUp()
        {
            PowerUpCount++;
            ObserversRpcSetPowerUpCount(PowerUpCount);
        }

        /// <summary>
        /// BufferLast makes observers that join later still receive the latest count.
        /// </summary>
        [ObserversRpc(BufferLast = true)]
        private void ObserversRpcSetPowerUpCount(int count)
        {
            PowerUpCount = count;
            onPowerUpCountChanged?.Invoke(count);
        }
    }
}
