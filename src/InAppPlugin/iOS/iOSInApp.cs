/*
 * Connects the store screen to native iOS code through functions imported from "__Internal", the
 * statically linked native library. InAppInit, BuyItem and RestoreCompletedTransactions call those
 * functions. The other public methods relay native results by SendMessage to components on the
 * same GameObject, using the receiver names the Android bridge uses, so InApp handles both
 * platforms.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace InAppPlugin.iOS {
    public class iOSInApp : MonoBehaviour {
        private static iOSInApp _instance;

        [DllImport("__Internal")]
        private static extern void iOSInAppInit(int _free_version);

        [DllImport("__Internal")]
        private static extern void iOSBuyItem(int product_idx);

        [DllImport("__Internal")]
        private static extern void iOSRestoreCompletedTransactions();

        /// <summary>
        /// Lazily attaches this component to the object named InAppVC, the name InApp's Awake sets.
        /// If that object is absent it logs and returns null, and the next call tries again.
        /// </summary>
        public static iOSInApp GetInstance() {
            if (_instance == null) {
                GameObject return_obj;
                return_obj = GameObject.Find("InAppVC");
                if (return_obj != null) {
                    _instance = return_obj.AddComponent<iOSInApp>();

                }
                else {
                    Debug.Log("obj null");
                }
            }
            return _instance;
        }

        #region call_from_objectiveC

        //In-App Pulgin
        public void InAppInit() {
            iOSInAppInit(1);
        }

        public void FailedInAppInit() {
            transform.SendMessage("localFailedInAppInit", SendMessageOptions.DontRequireReceiver);
        }


        public void BuyItem(int product_idx) {
            iOSBuyItem(product_idx);
        }

        public void RestoreCompletedTransactions() {
            iOSRestoreCompletedTransactions();
        }

        public void ResultRestoreItem(string strRestoreItemId) {
            Debug.Log("ResultRestoreItem " + strRestoreItemId);
        }
        //------------------------------------------------------------
        //InAppPulgin Event Callback

        public void TimerFired() {
            transform.SendMessage("localTimerFired", SendMessageOptions.DontRequireReceiver);
        }

        public void ProductsRequest(string price) {
            transform.SendMessage("updatePrice", price, SendMessageOptions.DontRequireReceiver);
        }

        public void PurchasedTransaction(string jsonReceipt) {
            Debug.Log("PurchasedTransaction " + jsonReceipt);
            // The receipt reaches InApp.OnPurchased, which stores it and starts saveTryToBuy.
            transform.SendMessage("OnPurchased", jsonReceipt, SendMessageOptions.DontRequireReceiver);
        }

        public void FailedTransaction(string error) {
            Debug.Log("FailedTransaction");
            transform.SendMessage("localFailedTransaction", SendMessageOptions.DontRequireReceiver);
        }
        #endregion
    }
}
