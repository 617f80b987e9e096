/*
 * Bridges the Android activity and the store screen. Start sends the user ID to the activity and
 * starts a 40-second timer, and BuyItem forwards a purchase. The unity callbacks relay results by
 * SendMessage to components on the same GameObject, such as InApp's updatePrice and
 * OnPurchased_Android.
 */
using UnityEngine;
using System.Collections;

namespace InAppPlugin.Android {
    public class AndroidInApp : MonoBehaviour {

        #region // Init In-App
        void Start() {
            StartCoroutine("RequestTimer");
			string user_id = string.Empty;
			// When SceneLoader.gl is null, an empty user ID is sent.
			if(SceneLoader.gl != null) {
				user_id = SceneLoader.gl.UserID;
			}
            AndroidManager.curActivity.Call("javaInAppInfo", user_id);
        }
        #endregion

        #region // Purchase In-App Item
        public void BuyItem(int product_idx) {
            //Google 결재창 팝업
            AndroidManager.curActivity.Call("javaInAppPurchase", product_idx);
        }
        #endregion

        #region // Request Timer
        private IEnumerator RequestTimer() {
            // If neither info callback stops this timer within 40 seconds, localTimerFired closes
            // the overlay and shows a no-response message.
            yield return new WaitForSeconds(40.0f);
            transform.SendMessage("localTimerFired", SendMessageOptions.DontRequireReceiver);
        }
        #endregion

        #region // Callback Routine from Android Manager Class
        public void unityInAppInfo(string price) {
            StopCoroutine("RequestTimer");

            transform.SendMessage("updatePrice", price, SendMessageOptions.DontRequireReceiver);
        }
        public void unityInAppInfoFail() {
            StopCoroutine("RequestTimer");
            transform.SendMessage("localFailedInAppInit", SendMessageOptions.DontRequireReceiver);
        }
        public void unityInAppPurchase(string data) {
            transform.SendMessage("OnPurchased_Android", data, SendMessageOptions.DontRequireReceiver);
        }
        public void unityInAppPurchaseFail() {
            transform.SendMessage("localFailedTransaction", SendMessageOptions.DontRequireReceiver);
        }
        #endregion
    }
}
