// Stand-in for Unity's Android bridge (UnityEngine.AndroidJavaClass / AndroidJavaObject). The only
// Java object the game reaches is the current activity, and the Java side behind it is the store
// (billing): each billing call answers at once the way the Java side answers, by
// UnitySendMessage to the object named "UnityCallAndroid", method "CallBack", in the "flag:info"
// format GooglePurchase.CallBack parses (flag 1 init, 2 product query, 3 purchase query,
// 4 purchase, 5 consume, 6 unfinished query; info "0" = success). A purchase ("BuyProduct")
// answers "4:1", unpaid, unless a test has set BillingStandIn.AnswerPaid.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            // "currentActivity" of the player class: the activity, whose Java side is the store.
            if (typeof(FieldType) == typeof(AndroidJavaObject))
                return (FieldType)(object)new AndroidJavaObject();
            return default(FieldType);
        }

        public void Call(string methodName, params object[] args)
        {
            string answer = null;
            switch (methodName)
            {
                case "InitBilling": answer = "1:0"; break;
                case "QueryAllProduct": answer = "2:0"; break;
                case "QueryAllPurchase": answer = "3:0"; break;
                case "BuyProduct": answer = BillingStandIn.AnswerPaid ? "4:0" : "4:1"; break;
                case "ConsumePurchase": answer = "5:0"; break;
                case "QueryUnFinish": answer = "6:0"; break;
            }
            Debug.Log("Android store: " + methodName + " -> " + (answer ?? "no answer"));
            if (answer == null)
                return;
            GameObject receiver = GameObject.Find("UnityCallAndroid");
            if (receiver != null)
                receiver.SendMessage("CallBack", answer);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return default(ReturnType);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
