/*
 * Initialize resolves the URL and starts a GET check; Submit builds a multipart form and starts an
 * upload. Both set m_busy while running and publish events at the start and end: StatusChanged for
 * the check and UploadStateChanged for uploads. Both update m_online. Submit does not consult
 * either flag.
 */
using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace Pelnevia.Framework.Feedback
{
    // Talks to the feedback server (its URL resolved by UrlResolver): checks that it answers, then posts reports as forms.
    public class FeedbackReporter : MonoBehaviour
    {
        /// <summary>
        /// One client is shared by all instances and reused for every post.
        /// </summary>
        private static readonly HttpClient ms_client = new HttpClient();

        private string m_url;
        private bool m_online;
        private bool m_busy;

        public void Initialize(string url)
        {
            m_url = UrlResolver.Resolve(url);
            StartCoroutine(CheckServer());
        }

        public bool IsOnline()
        {
            return m_online;
        }

        public bool IsBusy()
        {
            return m_busy;
        }

        private IEnumerator CheckServer()
        {
            m_busy = true;
            EventBus.Publish(FeedbackEvent.StatusChanged);
            UnityWebRequest request = UnityWebRequest.Get(m_url);
            yield return request.Send();
            // Only a failed connection counts as offline; an HTTP error reply still means the
            // server answered.
            m_online = !request.isNetworkError;
            m_busy = false;
            Log.Write("FeedbackService: server " + m_url + (m_online ? " online" : " offline (" + request.error + ")"));
            EventBus.Publish(FeedbackEvent.StatusChanged);
        }

        public void Submit(FeedbackCategory category, string description, string userId, string name, string email, string systemInfo, Texture2D screenshot, Action<bool> done)
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            // The category is sent as its enum name, e.g. BUG, and null strings are sent as empty
            // fields.
            form.Add(new StringContent(category.ToString()), "category");
            form.Add(new StringContent(description ?? string.Empty), "description");
            form.Add(new StringContent(userId ?? string.Empty), "userId");
            form.Add(new StringContent(name ?? string.Empty), "name");
            form.Add(new StringContent(email ?? string.Empty), "email");
            form.Add(new StringContent(systemInfo ?? string.Empty), "systemInfo");
            if (screenshot != null)
            {
                // Raw pixels have no header, so the file name carries the size: 960 x 540 gives
                // 960x540.rgba and 2,073,600 bytes.
                form.Add(new ByteArrayContent(ToRgba(screenshot)), "screenshot", screenshot.width + "x" + screenshot.height + ".rgba");
            }
            StartCoroutine(Upload(form, done));
        }

        private IEnumerator Upload(MultipartFormDataContent form, Action<bool> done)
        {
            m_busy = true;
            EventBus.Publish(FeedbackEvent.UploadStateChanged);
            Task<HttpResponseMessage> post = ms_client.PostAsync(m_url, form);
            // Polling the task once a frame keeps the events and the callback on Unity's main
            // thread.
            while (!post.IsCompleted)
            {
                yield return null;
            }
            // Success needs a finished request with a 2xx status, while online only needs it to
            // finish, so a 500 reply counts as online but failed.
            bool success = post.Status == TaskStatus.RanToCompletion && post.Result.IsSuccessStatusCode;
            m_online = post.Status == TaskStatus.RanToCompletion;
            m_busy = false;
            EventBus.Publish(FeedbackEvent.UploadStateChanged);
            done(success);
        }

        private static byte[] ToRgba(Texture2D texture)
        {
            byte[] bytes = new byte[texture.width * texture.height * 4];
            // Rows run upward from y 0, the bottom row, at four bytes per pixel in r, g, b, a
            // order; GetPixel needs a readable texture.
            for (int y = 0, i = 0; y < texture.height; y++)
            {
                for (int x = 0; x < texture.width; x++, i += 4)
                {
                    Color32 c = texture.GetPixel(x, y);
                    bytes[i] = c.r;
                    bytes[i + 1] = c.g;
                    bytes[i + 2] = c.b;
                    bytes[i + 3] = c.a;
                }
            }
            return bytes;
        }
    }
}
