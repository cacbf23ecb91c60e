/*
 * Holds in-app packages per country code. Each country keeps its packages in two dictionaries, one
 * keyed by id and one by sku, both created empty by the constructor.
 */
using System.Collections.Generic;

namespace selnero.sdk
{
    public class PkgObject
    {
        public string id;
        public string sku;
        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        public string price = "";
        public InappRcvObject rcv = new InappRcvObject();
        public int typeInapp;
    }

    public class InappCountryOb
    {
        public string countryCode;
        public Dictionary<string, PkgObject> listWithId;
        public Dictionary<string, PkgObject> listWithSku;
        public InappCountryOb(string code)
        {
            countryCode = code;
            listWithId = new Dictionary<string, PkgObject>();
            listWithSku = new Dictionary<string, PkgObject>();
        }
    }
}
