/*
 * Progress overlay that waits for AdsHelper.isGift4Show(true) to report true. showPgr stores the
 * callback and activates the object and its parent, which starts a three-second timeout. While a
 * callback is pending, Update polls every frame and fires it with 1 on success. Otherwise the
 * timeout fires it with 0. Both paths clear the callback and hide the overlay.
 */
using UnityEngine;
using System.Collections;
namespace selnero.sdk
{
    public class LoadingAdsCtr : MonoBehaviour
    {

        private onSHowPgr _cb;

        void OnEnable()
        {
            StartCoroutine(closeMy());
        }
        public void showPgr(onSHowPgr cb)
        {
            _cb = cb;
            this.gameObject.SetActive(true);
            transform.parent.gameObject.SetActive(true);
        }
        IEnumerator closeMy()
        {
            yield return new WaitForSeconds(3);
            if (_cb != null)
            {
                _cb(0);
            }
            _cb = null;
            this.gameObject.SetActive(false);
            this.transform.parent.gameObject.SetActive(false);
        }
        void Update()
        {
            if (_cb != null)
            {
                if (AdsHelper.Instance.isGift4Show(true))
                {
                    if (_cb != null)
                    {
                        _cb(1);
                        _cb = null;
                    }
                      // In Unity, deactivating the object also stops its running timeout
                      // coroutine.
                      this.gameObject.SetActive(false);
                    this.transform.parent.gameObject.SetActive(false); 
                }
            }
        }
    }
}
