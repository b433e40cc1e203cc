/*
 * Adds one kill log row per kill event and destroys it again after two seconds; newer rows are
 * placed after older ones in the holder.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    public class KillLogPanel : MonoBehaviour
    {
        [SerializeField]
        private RectTransform killLogHolder;
        [SerializeField]
        private KillLogItem prefab;

        public void ShowKillLog(ShowKillLogData data)
        {
            var tmpItem = Instantiate(prefab, killLogHolder);
            // Placing the new row last keeps the holder's order the same as arrival order.
            tmpItem.transform.SetAsLastSibling();

            tmpItem.SetData(data.suspectUserName, data.heroSuspectId, data.isSuspectRedTeam, data.heroSuspectWeaponId, data.victimUserName, data.heroVictimId, data.isVictimRedTeam);

            // Delay in milliseconds; the row is not awaited and stays interactive until destroyed.
            HideLogItem(tmpItem, 2000);
        }

        /// <summary>
        /// Any exception from the wait or the destroy is swallowed without logging.
        /// </summary>
        private async void HideLogItem(KillLogItem item, int delay)
        {
            try
            {
                await UniTask.Delay(delay);
                Destroy(item.gameObject);
            }
            catch (System.Exception)
            {
            }
        }
    }
}
