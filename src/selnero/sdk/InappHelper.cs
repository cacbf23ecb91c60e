using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;

namespace selnero.sdk
{
    /// <summary>
    /// In-app purchases. The packages, with their default prices and rewards, come from the table
    /// inapp_packages.json that ships inside the game; purchases go to the app store. Before this
    /// helper's Awake runs, Instance falls back to a scene search.
    /// </summary>
    public class InappHelper : MonoBehaviour
    {
        private const string TABLE_NAME = "inapp_packages.json";

        /// <summary>
        /// typeInapp of a package that removes ads (it may also carry gold and crystal).
        /// </summary>
        public const int TYPE_REMOVE_ADS = 3;

        private static InappHelper _instance;
        public static InappHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<InappHelper>();
                    if (_instance != null && _instance.listCurr == null)
                    {
                        _instance.listCurr = loadTable();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// The packages of the current store country, by id and by store SKU.
        /// </summary>
        public InappCountryOb listCurr;

        void Awake()
        {
            _instance = this;
            if (listCurr == null)
            {
                listCurr = loadTable();
            }
        }

        private class InappTable
        {
            public string countryCode;
            public List<PkgObject> packages;
        }

        /// <summary>
        /// Reads the package table embedded in the game's assembly. A missing table is logged and
        /// gives no packages.
        /// </summary>
        private static InappCountryOb loadTable()
        {
            Assembly asm = typeof(InappHelper).Assembly;
            string resName = null;
            foreach (string name in asm.GetManifestResourceNames())
            {
                if (name.EndsWith(TABLE_NAME, StringComparison.Ordinal))
                {
                    resName = name;
                }
            }
            if (resName == null)
            {
                Debug.LogError("mysdk: inapp package table " + TABLE_NAME + " not found");
                return new InappCountryOb("");
            }

            string json;
            using (Stream stream = asm.GetManifestResourceStream(resName))
            using (StreamReader reader = new StreamReader(stream))
            {
                json = reader.ReadToEnd();
            }
            InappTable table = JsonConvert.DeserializeObject<InappTable>(json);
            InappCountryOb ob = new InappCountryOb(table.countryCode);
            if (table.packages != null)
            {
                foreach (PkgObject pkg in table.packages)
                {
                    ob.listWithId[pkg.id] = pkg;
                    ob.listWithSku[pkg.sku] = pkg;
                }
            }
            return ob;
        }

        private PkgObject getPackage(string id)
        {
            PkgObject pkg;
            if (id != null && listCurr != null && listCurr.listWithId.TryGetValue(id, out pkg))
            {
                return pkg;
            }
            return null;
        }

        /// <summary>
        /// The package's price as shown to the player, or "" for an unknown id.
        /// </summary>
        public string getPrice(string id)
        {
            PkgObject pkg = getPackage(id);
            return pkg != null ? pkg.price : "";
        }

        /// <summary>
        /// Asks the store to buy package id. When paid, its gold and crystal are credited and a
        /// remove-ads package removes ads, then cb gets status 1; otherwise (cancelled, failed or
        /// an unknown id) nothing changes and cb gets status 0. skuid is the package id.
        /// </summary>
        public void BuyPackage(string id, Action<PurchaseCallback> cb)
        {
            PkgObject pkg = getPackage(id);
            if (pkg == null)
            {
                Debug.Log("mysdk: inapp BuyPackage unknown package " + id);
                if (cb != null)
                {
                    cb(new PurchaseCallback(0, id));
                }
                return;
            }
            Debug.Log("mysdk: inapp BuyPackage " + id);
            Services.Store.Purchase(pkg.sku, delegate (bool paid)
            {
                if (paid)
                {
                    Debug.Log("mysdk: inapp BuyPackage " + id + " paid");
                    credit(pkg);
                }
                else
                {
                    Debug.Log("mysdk: inapp BuyPackage " + id + " not paid");
                }
                if (cb != null)
                {
                    cb(new PurchaseCallback(paid ? 1 : 0, id));
                }
            });
        }

        private void credit(PkgObject pkg)
        {
            if (pkg.rcv.getGold() > 0)
            {
                GameManager.Instance.gameData.addGold(pkg.rcv.getGold());
            }
            if (pkg.rcv.getCrystal() > 0)
            {
                GameManager.Instance.gameData.addCrystal(pkg.rcv.getCrystal());
            }
            if (pkg.typeInapp == TYPE_REMOVE_ADS)
            {
                removeAds();
            }
        }

        private void removeAds()
        {
            AdsHelper.isRemoveAds = 1;
            if (AdsHelper.Instance != null)
            {
                AdsHelper.Instance.hideBanner(0);
                AdsHelper.Instance.hideBanner(1);
            }
        }

        /// <summary>
        /// Asks the store for what this account already owns. Only the removal of ads lasts, so a
        /// restored remove-ads package removes ads again; gold and crystal are not credited twice.
        /// </summary>
        public void RestorePurchases()
        {
            Debug.Log("mysdk: inapp RestorePurchases");
            Services.Store.Restore(delegate (string[] skus)
            {
                int count = 0;
                foreach (string sku in skus)
                {
                    PkgObject pkg;
                    if (listCurr != null && listCurr.listWithSku.TryGetValue(sku, out pkg)
                        && pkg.typeInapp == TYPE_REMOVE_ADS)
                    {
                        count++;
                        removeAds();
                    }
                }
                Debug.Log("mysdk: inapp RestorePurchases restored " + count);
            });
        }
    }
}
