/*
 * Carries a purchase result: an integer status and its sku id.
 */
namespace selnero.sdk
{
    public class PurchaseCallback
    {
        public int status;
        public string skuid;

        public PurchaseCallback(int st, string sid)
        {
            status = st;
            skuid = sid;
        }
    }
}
