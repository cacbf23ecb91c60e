/*
 * Holds one image-load request: a url, a target Image or SpriteRenderer, an onLoadImage callback,
 * and the integers type, wImg and hImg.
 */
using UnityEngine;
using UnityEngine.UI;

namespace selnero.sdk
{
    public class Object4Imageloadder
    {
        public int type { get; set; }
        public string url { set; get; }
        public Image img { set; get; }        
        public SpriteRenderer spRender { set; get; }
        public onLoadImage cb { set; get; }
        public int wImg { set; get; }
        public int hImg { set; get; }
    }
}
