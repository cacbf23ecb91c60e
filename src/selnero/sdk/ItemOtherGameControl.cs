/*
 * Shows one entry for another game. initui puts the name in child 1's Text, sets child 0's Image
 * to the default sprite, then starts a coroutine that downloads the avatar. onclick opens the
 * entry's link. data must be set before either method runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections;
namespace selnero.sdk
{
    public class ItemOtherGameControl : MonoBehaviour
    {
        public OtherGameModel data { get; set; }

        public Sprite avdefault;
        public void onclick()
        {
            Application.OpenURL(data.link);
        }

        public void initui()
        {
            // Relies on child order: the image must be child 0 and the label child 1.
            Image avt = transform.GetChild(0).GetComponent<Image>();
            transform.GetChild(1).GetComponent<Text>().text = data.name;
            avt.sprite = avdefault;
            DownloadImage(avt, data.avatar);
        }
        
        public void DownloadImage(Image img, string url)
        {
            StartCoroutine(coDownloadImage(img, url));
        }

        IEnumerator coDownloadImage(Image img, string imageUrl) {
            UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(imageUrl);
            yield return uwr.SendWebRequest();
 
            // On failure the default sprite stays and the error is only logged.
            if (uwr.isNetworkError || uwr.isHttpError) {
                 Debug.Log(uwr.error);
            }
            else {
                Texture2D myTexture = DownloadHandlerTexture.GetContent(uwr);
                // The sprite covers the whole texture, with its pivot at the bottom-left corner.
                img.sprite = Sprite.Create(myTexture, new Rect(0f, 0f, myTexture.width, myTexture.height),
                                           new Vector2(0f, 0f));
            }
         }
    }
}
