// The switch of the billing stand-ins: the store behind AndroidJavaObject (the Android bridge)
// and behind MetaUnity (the iOS store plugin). Both answer every purchase UNPAID. Only a test's
// own call may set AnswerPaid; no setting, start or host command sets it.
namespace UnityEngine
{
    public static class BillingStandIn
    {
        /// <summary>When true, the stand-in stores answer a purchase as paid. Set only by tests.</summary>
        public static bool AnswerPaid;
    }
}
