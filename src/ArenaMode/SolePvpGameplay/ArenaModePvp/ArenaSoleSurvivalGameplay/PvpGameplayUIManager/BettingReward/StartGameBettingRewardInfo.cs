/*
 * Builds the list of betting reward rows shown at match start, one BettingRewardUIItem per reward
 * value. Each ShowData call first destroys the rows from the previous call, then creates new ones.
 * Each row's index plus one is its rank, so rewards[0] shows as "Top 1".
 */
using System.Collections.Generic;
using UnityEngine;

namespace ArenaMode.SolePvpGameplay
{
    public class StartGameBettingRewardInfo : MonoBehaviour
    {
        [SerializeField]
        private Transform itemHolder;
        [SerializeField]
        private BettingRewardUIItem itemPrefab;

        /// <summary>
        /// Rows created by this component, kept so the next ShowData can destroy them.
        /// </summary>
        List<GameObject> items = new List<GameObject>();

        public void ShowData(List<float> rewards)
        {
            ClearCurrentItems();

            for (int i = 0; i < rewards.Count; i++)
            {
                var tmpItem = Instantiate(itemPrefab, itemHolder);
                tmpItem.SetData(i + 1, rewards[i]);

                // Set active explicitly, so rows show even if the prefab is stored inactive.
                tmpItem.gameObject.SetActive(true);
                items.Add(tmpItem.gameObject);
            }
        }

        private void ClearCurrentItems()
        {
            foreach (var item in items)
            {
                // Unity's overloaded truth test skips rows already destroyed elsewhere.
                if (!item)
                {
                    continue;
                }

                Destroy(item);
            }

            items.Clear();
        }
    }
}
