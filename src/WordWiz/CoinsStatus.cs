/*
 * Keeps a Text showing the coin balance. It subscribes to StoreManager.coinsUpdatedEvent and reads
 * the balance in OnEnable, and it unsubscribes in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WordWiz
{
    public class CoinsStatus : MonoBehaviour
    {

        public Text txt;

        private void OnEnable()
        {
            StoreManager.coinsUpdatedEvent += new StoreManager.CoinsUpdateStatus(updateCoins);
            // Falls back to the first Text among the children when none is assigned.
            if (txt == null)
                txt = GetComponentInChildren<Text>();
            txt.text = StoreManager.GetCoins().ToString();

        }

        void updateCoins()
        {
            if (txt)
                txt.text = StoreManager.GetCoins().ToString();
        }
        private void OnDisable()
        {
            // A new delegate for the same method and object removes the earlier one, so a disabled
            // object gets no updates.
            StoreManager.coinsUpdatedEvent -= new StoreManager.CoinsUpdateStatus(updateCoins);
        }

    }
}
