/*
 * Callback signature that hands subscribers a power-up count as an int.
 */
namespace ArenaMode.CoreGameplay
{
    public delegate void OnPowerUpCountChanged(int count);
}
