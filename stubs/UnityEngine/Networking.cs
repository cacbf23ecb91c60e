// Stand-in for Unity's web requests and textures (UnityEngine.Networking; UnityEngine: Texture2D, Sprite). Only what the game calls.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using StbImageSharp;

namespace UnityEngine.Networking
{
    /// <summary>
    /// A GET request. SendWebRequest downloads on a background task; the returned operation is
    /// done once the answer or the failure is in.
    /// </summary>
    public class UnityWebRequest
    {
        private static readonly HttpClient s_Client = new HttpClient();

        // Guards the results, which the download task writes and the game's thread reads.
        private readonly object m_Lock = new object();
        private readonly string m_Url;
        private UnityWebRequestAsyncOperation m_Operation;
        private bool m_IsNetworkError;
        private bool m_IsHttpError;
        private string m_Error;
        private byte[] m_Data;
        private Texture2D m_Texture;

        internal UnityWebRequest(string url)
        {
            m_Url = url;
        }

        public bool isNetworkError
        {
            get { lock (m_Lock) { return m_IsNetworkError; } }
        }

        public bool isHttpError
        {
            get { lock (m_Lock) { return m_IsHttpError; } }
        }

        public string error
        {
            get { lock (m_Lock) { return m_Error; } }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be modified");
            }
            m_Operation = new UnityWebRequestAsyncOperation();
            Task.Run(Download);
            return m_Operation;
        }

        /// <summary>
        /// The downloaded body, or null while not done or after an error.
        /// </summary>
        internal byte[] data
        {
            get { lock (m_Lock) { return m_Data; } }
        }

        /// <summary>
        /// The texture decoded from the body, kept so that every GetContent returns the same one.
        /// Only the game's thread touches it.
        /// </summary>
        internal Texture2D texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }

        private async Task Download()
        {
            byte[] data = null;
            bool isNetworkError = false;
            bool isHttpError = false;
            string error = null;
            try
            {
                using (HttpResponseMessage response = await s_Client.GetAsync(m_Url).ConfigureAwait(false))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    }
                    else
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + (int)response.StatusCode + " "
                            + (string.IsNullOrEmpty(response.ReasonPhrase) ? response.StatusCode.ToString() : response.ReasonPhrase);
                    }
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = NetworkErrorText(e);
            }

            lock (m_Lock)
            {
                m_Data = data;
                m_IsNetworkError = isNetworkError;
                m_IsHttpError = isHttpError;
                m_Error = error;
            }
            m_Operation.isDone = true;
        }

        private static string NetworkErrorText(Exception e)
        {
            HttpRequestException httpException = e as HttpRequestException;
            if (httpException != null)
            {
                if (httpException.HttpRequestError == HttpRequestError.NameResolutionError)
                {
                    return "Cannot resolve destination host";
                }
                if (httpException.HttpRequestError == HttpRequestError.ConnectionError)
                {
                    return "Cannot connect to destination host";
                }
            }
            if (e is TaskCanceledException)
            {
                return "Request timeout";
            }
            return e.Message;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri);
        }
    }

    public static class DownloadHandlerTexture
    {
        /// <summary>
        /// The downloaded image as a texture of its true size; null while the request is not done
        /// or when it failed.
        /// </summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            if (www.texture != null)
            {
                return www.texture;
            }
            byte[] data = www.data;
            if (data == null)
            {
                return null;
            }
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception e)
            {
                throw new Exception("Failed to decode texture: " + e.Message, e);
            }
            www.texture = new Texture2D(image.Width, image.Height);
            return www.texture;
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Holds its size only; there are no pixels to draw.
    /// </summary>
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }
    }

    /// <summary>
    /// Holds its name, texture and rect only.
    /// </summary>
    public class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            return sprite;
        }

        /// <summary>
        /// A blank sprite with a name, for the sprites the game's start puts in the scene.
        /// </summary>
        public static Sprite Placeholder(string name)
        {
            Sprite sprite = new Sprite();
            sprite.name = name;
            return sprite;
        }
    }
}
