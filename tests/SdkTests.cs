/*
 * Tests for the SDK's loading overlay and its other-game item, driven through ConsoleHost. TestAds
 * joins the ad helper's object as an extra network whose rewarded and full-screen ads report
 * loaded, so a test that adds it changes what the overlay sees. Ui reads texts and sprites, and it
 * taps a button by its name and its place in the topmost view. WaitFor advances host time until a
 * condition holds. The avatar test builds an item from plain GameObjects and fetches the picture
 * from PngServer, which builds a small PNG in memory and serves it from a loopback HttpListener on
 * its own task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using selnero.sdk;

/// <summary>
/// An ad network of the test's own, added to the AdsHelper GameObject beside the project's
/// adapters: its rewarded ad is always ready and earns the reward; it shows banners and
/// full-screen ads and counts them.
/// </summary>
public class TestAds : AdsBase
{
    /// <summary>
    /// Counters of each show call, so tests can check how many banners, full-screen ads and
    /// rewarded ads were shown.
    /// </summary>
    public int bannerShows, fullShows, giftShows;

    public static TestAds Add()
    {
        // The component goes on the AdsHelper singleton's own GameObject, beside the adapters
        // already there.
        return AdsHelper.Instance.gameObject.AddComponent<TestAds>();
    }

    public override bool getGiftLoaded() { return true; }

    public override bool showGift(AdCallBack cb)
    {
        // The reward is reported before the close, so a caller that waits for the close has
        // already seen the reward.
        giftShows++;
        cb(AD_State.AD_REWARD_OK);
        cb(AD_State.AD_CLOSE);
        return true;
    }

    public override bool showBanner(int type, int pos, AdCallBack cb)
    {
        bannerShows++;
        // The banner slot for this type must already exist in dicBanner. Only the shown flag is
        // set, and no callback is made.
        dicBanner[type].isBNShow = true;
        return true;
    }

    public override bool getFullLoaded() { return true; }

    public override bool showFull(AdCallBack cb)
    {
        fullShows++;
        cb(AD_State.AD_CLOSE);
        return true;
    }
}

/// <summary>
/// Small readers and tappers over the views the program shows.
/// </summary>
public static class Ui
{
    public static int Gold { get { return GameManager.Instance.gameData.gold; } }
    public static int Crystal { get { return GameManager.Instance.gameData.crystal; } }

    /// <summary>
    /// Unity's Find gives null for a path that isn't there, so a wrong path fails here with a null
    /// reference.
    /// </summary>
    public static string Txt(Transform t, string path)
    {
        return t.Find(path).GetComponent<Text>().text;
    }

    public static string Sp(Transform t, string path = null)
    {
        // With no path, the Image on t itself is read. A missing sprite gives null, not a name.
        Sprite s = (path == null ? t : t.Find(path)).GetComponent<Image>().sprite;
        return s == null ? null : s.name;
    }

    /// <summary>
    /// The sprite a dressed girl wears on one part, by its renderer's name.
    /// </summary>
    public static string Worn(Component girl, string part)
    {
        Sprite s = girl.transform.Find(part).GetComponent<SpriteRenderer>().sprite;
        return s == null ? null : s.name;
    }

    public static ChangeClothes MenuGirl()
    {
        return MainScreen.Instance.girl.GetComponent<ChangeClothes>();
    }

    public static bool Badge(Button b)
    {
        // The badge is taken to be the button's first child, and it counts as shown when that
        // child is active.
        return b.transform.GetChild(0).gameObject.activeSelf;
    }

    /// <summary>
    /// Taps this very button through the host: by its name and its place among the tappable
    /// buttons of that name in the topmost view.
    /// </summary>
    public static void Tap(Component c)
    {
        Button b = c.GetComponent<Button>();
        string name = b.gameObject.name;
        // n becomes the 1-based place of b among buttons of the same name that are active and
        // interactable, in GetComponentsInChildren order. For example, if b is the second such
        // "ok" button, the host is sent ("ok", 2).
        int n = 0;
        bool found = false;
        foreach (Button x in ConsoleHost.Views()[0].GetComponentsInChildren<Button>())
        {
            if (x.gameObject.name == name && x.IsActive() && x.interactable)
            {
                n++;
                if (x == b)
                {
                    found = true;
                    break;
                }
            }
        }
        Assert.True(found, name + " is not tappable in the top view");
        // The host must answer with text that starts with "tapped". Any other reply fails the
        // test.
        Assert.StartsWith("tapped", ConsoleHost.Tap(name, n));
    }

    public static void WaitFor(Func<bool> done)
    {
        // The 20-second limit is wall-clock time. Each turn moves host time on by 0.05 s and
        // sleeps 10 ms, which lets the server task and downloads run.
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 20)
        {
            ConsoleHost.Wait(0.05f);
            Thread.Sleep(10);
        }
        // The condition is checked once more, so a condition that became true just at the limit
        // still passes.
        Assert.True(done(), "timed out");
    }
}

/// <summary>
/// Job 18: the SDK's widgets, built the way a caller's prefab would hold them.
/// </summary>
public class SdkTests : GameTest
{
    [Fact]
    public void LoadingOverlayAnswersZeroAfterThreeSecondsOrOneOnceAnAdIsReady()
    {
        // The overlay sits inside a panel, and both start inactive. showPgr has to turn both on,
        // as the next assertion checks.
        GameObject panel = new GameObject("adsLoadingPanel");
        GameObject overlay = new GameObject("loading");
        overlay.transform.SetParent(panel.transform);
        overlay.SetActive(false);
        panel.SetActive(false);
        LoadingAdsCtr ctr = overlay.AddComponent<LoadingAdsCtr>();
        List<int> got = new List<int>();

        ctr.showPgr(s => got.Add(s));
        Assert.True(panel.activeSelf && overlay.activeSelf);
        // After 2.8 s there is still no answer. After 3.2 s in all, the timer has answered 0 and
        // has hidden both objects.
        Wait(2.8f);
        Assert.Empty(got);
        Wait(0.4f);
        Assert.Equal(new[] { 0 }, got);
        Assert.False(overlay.activeSelf);
        Assert.False(panel.activeSelf);

        // Once TestAds is added, an ad is ready, so the answer 1 comes within 0.1 s.
        TestAds.Add();
        ctr.showPgr(s => got.Add(s));
        Wait(0.1f);
        Assert.Equal(new[] { 0, 1 }, got);
        Assert.False(overlay.activeSelf);
        Assert.False(panel.activeSelf);
        // Waiting past the three seconds shows that the timer of this second run adds no late 0.
        Wait(3.5f);
        Assert.Equal(new[] { 0, 1 }, got);
    }

    [Fact]
    public void OtherGameItemShowsNameAndDownloadedAvatarAndItsTapOpensTheLink()
    {
        using (PngServer server = new PngServer(3, 2))
        {
            Sprite avDefault = Sprite.Placeholder("av_default");
            Image avatar;
            Button tap;
            OtherGame("Rope Hero", server.Url + "avatar.png", avDefault, out avatar, out tap);
            Assert.Equal("Rope Hero", tap.transform.GetChild(1).GetComponent<Text>().text);
            Assert.Same(avDefault, avatar.sprite);

            // The download runs outside host time, so WaitFor polls until the default picture is
            // replaced.
            Ui.WaitFor(() => avatar.sprite != avDefault);
            Assert.Equal(3, avatar.sprite.texture.width);
            Assert.Equal(2, avatar.sprite.texture.height);
            // The sprite covers the whole 3 x 2 texture, starting from the origin.
            Assert.Equal(new Rect(0, 0, 3, 2), avatar.sprite.rect);

            // The Button's listener is onclick, so Click should record the item's link as the last
            // opened URL.
            tap.Click();
            Assert.Equal("https://play.google.com/store/apps/details?id=other.game", Application.lastOpenedURL);
            Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=other.game", log);

            // A missing avatar keeps the default picture.
            Image missing;
            OtherGame("Lost", server.Url + "missing.png", avDefault, out missing, out tap);
            // The wait ends once the host logs the 404. The extra half second gives a late sprite
            // change time to show.
            Ui.WaitFor(() => log.Any(l => l.Contains("404")));
            Wait(0.5f);
            Assert.Same(avDefault, missing.sprite);
        }
    }

    static void OtherGame(string name, string avatarUrl, Sprite avDefault, out Image avatar, out Button tap)
    {
        // The child order matters: avatar is child 0 and name is child 1, and the test reads the
        // title through GetChild(1).
        GameObject item = new GameObject("itemOtherGame", typeof(RectTransform));
        avatar = new GameObject("avatar", typeof(RectTransform)).AddComponent<Image>();
        avatar.transform.SetParent(item.transform, false);
        Text title = new GameObject("name", typeof(RectTransform)).AddComponent<Text>();
        title.transform.SetParent(item.transform, false);
        ItemOtherGameControl ctr = item.AddComponent<ItemOtherGameControl>();
        ctr.avdefault = avDefault;
        tap = item.AddComponent<Button>();
        tap.onClick.AddListener(ctr.onclick);
        ctr.data = new OtherGameModel
        {
            name = name,
            link = "https://play.google.com/store/apps/details?id=other.game",
            avatar = avatarUrl,
        };
        // initui is called only after avdefault and data are set, so it has the default picture
        // and the link it needs.
        ctr.initui();
    }

    /// <summary>
    /// Serves one w x h PNG at /avatar.png on a free local port; anything else is 404.
    /// </summary>
    sealed class PngServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly byte[] png;
        public readonly string Url;

        public PngServer(int w, int h)
        {
            png = Png(w, h);
            // Binding port 0 makes the OS choose a free port. The probe reads that port and
            // releases it, so the HttpListener can take it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://localhost:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // Serve runs on a thread-pool task and handles one request at a time until the
            // listener stops.
            Task.Run(Serve);
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    // GetContext blocks until a request arrives. After Dispose closes the listener
                    // it throws, and the return ends the task.
                    ctx = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                if (ctx.Request.Url.AbsolutePath == "/avatar.png")
                {
                    ctx.Response.ContentType = "image/png";
                    ctx.Response.OutputStream.Write(png, 0, png.Length);
                }
                else
                {
                    ctx.Response.StatusCode = 404;
                }
                // Closing the response sends it. A 404 goes out with an empty body.
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        static byte[] Png(int w, int h)
        {
            // Each row is a zero filter byte followed by three bytes per pixel. For 3 x 2 that
            // gives rows of 10 bytes and 20 bytes in all, with zeros at index 0 and index 10.
            byte[] raw = new byte[h * (1 + w * 3)];
            for (int i = 0; i < raw.Length; i++)
            {
                raw[i] = i % (1 + w * 3) == 0 ? (byte)0 : (byte)(i * 37);
            }
            MemoryStream z = new MemoryStream();
            // leaveOpen keeps z usable after the zlib stream is disposed, and disposing it flushes
            // the last compressed bytes into z.
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
            {
                zs.Write(raw, 0, raw.Length);
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            // IHDR holds the width and height as big-endian 4-byte values, followed by the fixed
            // header bytes.
            Chunk(png, "IHDR", BE(w).Concat(BE(h)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            // A chunk is written as the data length, then the type and data, then a CRC-32 over
            // the type and data. The length does not count the type or the CRC.
            byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(BE(data.Length), 0, 4);
            s.Write(td, 0, td.Length);
            // The CRC is computed bit by bit in reflected form: it starts from all ones and is
            // inverted at the end.
            uint c = 0xFFFFFFFF;
            foreach (byte b in td)
            {
                c ^= b;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
            }
            s.Write(BE((int)~c), 0, 4);
        }

        static byte[] BE(int v)
        {
            // The value is written high byte first. For example, 258 becomes 0, 0, 1, 2.
            return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        }
    }
}
