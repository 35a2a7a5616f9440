/*
 * Reads billing fields from the JSON parameter when the payment page closes, then starts a
 * coroutine that sends the same billing-charge request five times, waiting ten seconds after each
 * send.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CALRERO
{
    public class MycardIABHelp : MonoBehaviour
    {
        public void OnCloseMycardURL(JSONObject param, eBillingType etype)
        {
            string billing_id = param.OptString("billing_id");
            string billing_token = param.OptString("billing_token");
            string authcode = param.OptString("authcode");

            // Because this runs as a coroutine on this MonoBehaviour, the repeats stop if the
            // component is destroyed or its GameObject is deactivated.
            StartCoroutine(getBillingSuccess(billing_id, authcode, etype));
        }
        public IEnumerator getBillingSuccess(string billing_id, string authcode, eBillingType _mycardIosCode)
        {
            // The sends are identical and unconditional, and no reply is checked, so all five go
            // out about 40 seconds from first to last.
            NetClient.GetInstance().SendDORVAFENBillingCharge(_mycardIosCode, billing_id, authcode);
            yield return new WaitForSeconds(10);
            NetClient.GetInstance().SendDORVAFENBillingCharge(_mycardIosCode, billing_id, authcode);
            yield return new WaitForSeconds(10);
            NetClient.GetInstance().SendDORVAFENBillingCharge(_mycardIosCode, billing_id, authcode);
            yield return new WaitForSeconds(10);
            NetClient.GetInstance().SendDORVAFENBillingCharge(_mycardIosCode, billing_id, authcode);
            yield return new WaitForSeconds(10);
            NetClient.GetInstance().SendDORVAFENBillingCharge(_mycardIosCode, billing_id, authcode);
            // This last wait only delays the coroutine's end, since no send follows it.
            yield return new WaitForSeconds(10);
        }
    }
}
