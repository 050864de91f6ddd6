/*
 * Static helpers used across the framework: component hierarchy checks, Unity path conversion,
 * platform naming, signed request payloads, HTTP downloads and requests on HttpWebRequest, and
 * bounds and screen-space measurements for game objects. getPdata wraps caller JSON fragments with
 * appkey, a timestamp in seconds and a signature from GetSignString. requestServer sends that
 * result as the body, while getURL appends it to the query string. Exceptions caught in
 * requestServer, downloadFile and GetSignString are logged through Log and returned as null or
 * false.
 */
using UnityEngine;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using static ElnoTor.Core.SArLog;
using System.Linq;

namespace ElnoTor.Core
{
    public static class SArGeneralTool
    { 
        public const string CacheFilePath = "caches";
        /// <summary>The api and file servers are the framework's settings (SArFramework serverAddr, fileServerAddr).</summary>
        public static string webServerAddr { get { return SArFramework.Instance == null ? null : SArFramework.ServerAddr; } }
        public static string fileServerAddr { get { return SArFramework.Instance == null ? null : SArFramework.FileServerAddr; } }
        public static string analysisServerAddr;
        /// <summary>
        /// appSecret surrounds the MD5 hex in GetSignString. appkey is written into every payload
        /// and is the signed text when param2 is empty.
        /// </summary>
        public static readonly string appSecret = "YOUR_APP_SECRET";
        public static readonly string appkey = "YOUR_APP_KEY";
        public static readonly string ConfigFileName = "config.xml";


        public static string platform = string.Empty;
		

        //判断某个Component所绑定的物体是否被激活
        public static bool IsGameObjectActive(this Component t)
        {
            // Walks every ancestor, so one inactive parent is enough to make the result false.
            for (Transform tf = t.transform; tf != null; tf = tf.parent)
            {
                if (!tf.gameObject.activeSelf)
                {
                    return false;
                }
            }
            return true;
        }

        public static T FindObjectBySelfOrParent<T>(this Component component) where T : class
        {
            // The component itself wins before any GetComponent search.
            if (component is T)
            {
                return component as T;
            }

            // Checks this object first and then each parent up to the root, returning the nearest
            // match.
            for (Transform t = component.transform; t != null; t = t.parent)
            {
                T r = t.GetComponent<T>();

                if (r != null)
                {
                    return r;
                }
            }
            return null;
        }

        /// <summary>
        /// 绝对路径转换成Unity相对路径
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string CovAbsoluteToUnityPath(string path)
        {
            // Example: "C:\proj\Assets\Tex\a.png" becomes "Assets/Tex/a.png". A path without
            // "Assets/" throws.
            string rPath = path.Replace(@"\", "/");
            int pos = rPath.IndexOf("Assets/");
            if (pos < 0)
            {
                throw new Exception("这是一个无效路径，无法转换");
            }
            rPath = rPath.Substring(pos);
            return rPath;
        }

        /// <summary>
        /// Unity相对路径转换成绝对路径
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string CovUnityPathToAbsolutePath(string path)
        {
            // Drops everything up to and including the first '/'. Example: "Assets/Tex/a.png"
            // gives dataPath + "/Tex/a.png". With no '/' present, IndexOf returns -1 and the whole
            // path is kept.
            path = path.Substring(path.IndexOf(@"/") + 1);
            path = Application.dataPath + @"/" + path;
            path = path.Replace(@"\", @"/");
            return path;
        }
         
        public static string GetPlatformStr(RuntimePlatform platform)
        {
            // Any platform not listed here returns null.
            if ((platform == RuntimePlatform.WindowsEditor) || (platform == RuntimePlatform.WindowsPlayer))
            {
                return "Windows";
            }
            else if (platform == RuntimePlatform.IPhonePlayer)
            {
                return "Ios";
            }
            else if ((platform == RuntimePlatform.Android))
            {
                return "Android";
            }
            else
            {
                return null;
            }
        }

        //DateTime转int
        public static long ConvertDateTimeToInt(System.DateTime time)
        {
            // The 1970 epoch is shifted to local time, so subtracting a local time yields seconds
            // since the epoch.
            System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
            // There are 10,000,000 ticks per second, and integer division truncates. Example: 90.7
            // seconds after the epoch yields 90.
            long t = (time.Ticks - startTime.Ticks) / 10000000; //除10000000调整为10位
            return t;
        }

        private static string bytes2hex(byte[] bytes)
        {
            string hexIndex = "0123456789abcdef";
            StringBuilder res = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                // Writes each byte as two lowercase hex digits, high nibble first. Example: 0x3C
                // gives "3c".
                int idx = (b >> 4) & 0x0f;
                res.Append(hexIndex.Substring(idx, 1));
                idx = b & 0x0f;
                res.Append(hexIndex.Substring(idx, 1));
            }

            return res.ToString();
        }

        private static string GetSignString(string content)
        {
            try
            {
                MD5 md5 = MD5.Create();

                byte[] encPwd = md5.ComputeHash(Encoding.UTF8.GetBytes(Regex.Replace(content, @"[^0-9a-zA-Z\u4e00-\u9fa5]", "")));
                // The MD5 hex is wrapped by appSecret on both sides and then hashed with SHA-1,
                // giving 40 hex characters.
                string signstr = appSecret + bytes2hex(encPwd) + appSecret;

                byte[] enc = Encoding.UTF8.GetBytes(signstr);
                SHA1 s = SHA1.Create();
                enc = s.ComputeHash(enc);

                string info = bytes2hex(enc);
                return info;
            }
            catch (Exception e)
            {
                Log.Invoke("GetSignString err " + e.Message);
            }

            // After an exception the result is null, which getPdataStr then writes as
            // "signature":"".
            return null;
        }

        public static string getPdataStr(string param1, string param2)
        {
            string sign = null;
            // The signed text is param2 when it has content, otherwise appkey.
            if (param2 != null && param2.Length > 0)
            {
                sign = GetSignString(param2);
            }
            else
            {
                sign = GetSignString(appkey);
            }
            string t = ConvertDateTimeToInt(System.DateTime.Now).ToString();
            StringBuilder strBuild = new StringBuilder();
            strBuild.Append("{");
            // Values are appended without escaping, so every fragment must already be valid JSON
            // text.
            strBuild.Append("\"appkey\":" + "\"" + appkey + "\"" + "," + "\"timestamp\":" + "\"" + t + "\"" + "," + "\"signature\":" + "\"" + sign + "\"" + "," + "\"sts\":\"0\",\"rmk\":\"\",\"biz\":");
            strBuild.Append("[{");
            // param2 must be a member list without braces. Example: "\"id\":\"5\"" gives
            // "biz":[{"id":"5"}]. param1 follows after a comma as extra top-level members.
            strBuild.Append(param2);
            strBuild.Append("}]");
            if (param1 != null && param1.Length > 0)
            {
                strBuild.Append(",");
                strBuild.Append(param1);
            }
            strBuild.Append("}");

            return strBuild.ToString();
        }

        public static string getPdata(string param1, string param2)
        {
            if ((param1 == null || param1.Length == 0) && (param2 == null || param2.Length == 0))
            {
                // Returns null only when both fragments are null or empty.
                return null;
            }

            StringBuilder strBuild = new StringBuilder();
            // The JSON is appended as it is, without URL encoding.
            strBuild.Append("pdata=");

            strBuild.Append(getPdataStr(param1, param2));

            return strBuild.ToString();
        }

        public static string getURL(string url, string param1, string param2)
        {
            // A null pdata concatenates as empty, so the URL then ends with "?".
            return webServerAddr + url + "?" + getPdata(param1, param2);
        }

        public static bool replaceFile(string res, string des)
        {
            bool success = false;
            //Android.io里面不能使用File.Replace,否则会出异常：Exception: Directory not found
            if (File.Exists(des))
            {
                // des is moved aside to des + "tmp" so it can be restored if moving res in does
                // not produce des.
                File.Move(des, des + "tmp");

                if (File.Exists(des + "tmp"))
                {
                    File.Move(res, des);
                    if (File.Exists(des))
                    {
                        success = true;
                        File.Delete(des + "tmp");
                    }
                    else
                    {
                        // Restores the previous file and discards res.
                        File.Move(des + "tmp", des);
                        File.Delete(res);
                    }
                }
            }
            else
            {
                File.Move(res, des);
                if (File.Exists(des))
                {
                    success = true;
                }
            }

            // True only when des exists after the move.
            return success;
        }

        public static bool downloadFile(string url, string filePath, int timeout)
        {
            try
            {
                // Example: "files/a/b.zip" gives the referer "files/a/".
                string referer = url.Substring(0, url.LastIndexOf("/") + 1);

                HttpWebRequest hr = WebRequest.Create(url) as HttpWebRequest;
                // The timeout is in milliseconds.
                hr.Timeout = timeout;
                hr.AllowAutoRedirect = true;
                hr.Referer = referer;
                hr.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 6.1; zh-CN; rv:1.9.2.13) Gecko/20101203 Firefox/3.6.13";

                HttpWebResponse resp = hr.GetResponse() as HttpWebResponse;

                Stream stream = resp.GetResponseStream();
                byte[] bArr = new byte[32 * 1024];

                int downCount = 0;

                // The body goes to filePath + "downtmp" and is swapped in through replaceFile only
                // after it has been read in full, so a failed download leaves any existing
                // filePath in place.
                FileStream fs = File.Create(filePath + "downtmp");

                int size;
                while (true)
                {
                    // The loop ends when Read returns 0, and that last write is of zero bytes.
                    size = stream.Read(bArr, 0, bArr.Length);
                    fs.Write(bArr, 0, size);
                    downCount += size;

                    if (size <= 0)
                        break;
                }
                fs.Flush();
                fs.Close();
                resp.Close();


            }
            catch (Exception e)
            {
                Log.Invoke("Net Or File Error: " + e.Message);
                return false;
            }

            // Runs outside the try, so exceptions from the file moves reach the caller.
            return replaceFile(filePath + "downtmp", filePath);
        }


        public static string requestServer(string url, string param1, string param2, string method, int timeout)
        {
            try
            {
                HttpWebRequest request;

                string agentStr =
                    "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

                request = (HttpWebRequest)WebRequest.Create(url);

                request.Method = method;

                request.ContentType = "application/x-www-form-urlencoded" + ";charset=" + "UTF-8";

                // With buffering off, ContentLength must be set before the body is written, and
                // both branches below set it.
                request.AllowWriteStreamBuffering = false;

                request.UserAgent = agentStr;

                // Null when both fragments are empty, and the request then goes out with
                // ContentLength 0.
                string param = getPdata(param1, param2);

                Log.Invoke(param);

                if (param != null && param.Length > 0)
                {
                    byte[] paramBytes = System.Text.Encoding.UTF8.GetBytes(param);
                    request.ContentLength = paramBytes.Length;
                    Stream sReqStream = request.GetRequestStream();
                    sReqStream.Write(paramBytes, 0, paramBytes.Length);
                    sReqStream.Close();
                }
                else
                {
                    request.ContentLength = 0;
                }

                request.Timeout = timeout;

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                //响应结果转换为UTF-8编码
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8))
                {
                    //输出请求结果
                    return reader.ReadToEnd();
                }

            }
            catch (Exception e)
            {
                Log.Invoke("Net Error: " + e.Message);
                // Any failure, from connecting to reading the body, gives null.
                return null;
            }
        }


        public static void GetObjectSize(GameObject obj, out Vector3 size, out Vector3 center)
        {
            Vector3 tranPos = obj.transform.position;
            // Moving the object to the origin makes the merged bounds relative to its position.
            // The original position is added back to center and then restored, while rotation and
            // scale are not changed.
            obj.transform.position = Vector3.zero;

            Renderer renderer = obj.GetComponent<Renderer>();
            Vector3 vecMin = Vector3.zero, vecMax = Vector3.zero;

            // The true argument includes inactive children. With no renderers at all, size is zero
            // and center is the object's position.
            var renderers = obj.GetComponentsInChildren<Renderer>(true);
            if (renderers.Length > 0)
            {
                vecMin = renderers[0].bounds.min;
                vecMax = renderers[0].bounds.max;
            }
            foreach (var r in renderers)
            {
                vecMin.x = vecMin.x > r.bounds.min.x ? r.bounds.min.x : vecMin.x;
                vecMin.y = vecMin.y > r.bounds.min.y ? r.bounds.min.y : vecMin.y;
                vecMin.z = vecMin.z > r.bounds.min.z ? r.bounds.min.z : vecMin.z;

                vecMax.x = vecMax.x > r.bounds.max.x ? vecMax.x : r.bounds.max.x;
                vecMax.y = vecMax.y > r.bounds.max.y ? vecMax.y : r.bounds.max.y;
                vecMax.z = vecMax.z > r.bounds.max.z ? vecMax.z : r.bounds.max.z;
            }

            size = vecMax - vecMin;
            // Example: merged min (-1,0,-1) and max (1,2,1) at position (5,0,0) give size (2,2,2)
            // and center (5,1,0).
            center = vecMin + size / 2 + tranPos;
            obj.transform.position = tranPos;
        }

        /// <summary>
        /// 获取物体在相应摄像机下的最大最小屏幕坐标。
        /// </summary>
        /// <param name="obj">相应物体</param>
        /// <param name="camera">相应摄像机</param>
        /// <returns></returns>
        public static Rect GetObjectMaxMinBoard(GameObject obj, Camera camera, out Vector3 center, out Vector3 maxv, out Vector3 minv)
        {
            Vector3 size;
            GetObjectSize(obj, out size, out center);
            size = size / 2; //防止乘以小数后出现计算问题，将会导致误差较大。
            Vector3[] point = new Vector3[8];
            // The eight corners of the box are center plus or minus each half extent.
            point[0] = center + new Vector3(-size.x, size.y, size.z);

            point[1] = center + new Vector3(-size.x, size.y, -size.z);

            point[2] = center + new Vector3(size.x, size.y, size.z);

            point[3] = center + new Vector3(size.x, size.y, -size.z);

            point[4] = center + new Vector3(-size.x, -size.y, size.z);

            point[5] = center + new Vector3(-size.x, -size.y, -size.z);

            point[6] = center + new Vector3(size.x, -size.y, size.z);

            point[7] = center + new Vector3(size.x, -size.y, -size.z);

            // ±10000 seeds the running screen minimum and maximum before the corners are
            // projected.
            Vector2 min = new Vector2(10000, 10000);
            Vector2 max = new Vector2(-10000, -10000);
            foreach (var p in point)
            {
                Vector3 tmpv = camera.WorldToScreenPoint(p);
                max.x = Math.Max(max.x, tmpv.x);
                max.y = Math.Max(max.y, tmpv.y);

                min.x = Math.Min(min.x, tmpv.x);
                min.y = Math.Min(min.y, tmpv.y);
            }

            // The screen extremes go back to world space at the vertical camera-to-object gap used
            // as depth.
            maxv = GetWorldPos(camera, max, obj.transform);
            minv = GetWorldPos(camera, min, obj.transform);

            // The rect is in screen pixels, starting at the minimum corner.
            return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
        }

        public static Vector3 GetWorldPos(Camera camera, Vector2 screenPos, Transform transform)
        {
            Camera cameraR = camera == null ? Camera.main : camera;
            // The depth is the vertical gap between object and camera, which equals the view depth
            // only for a camera looking straight down. A null camera falls back to Camera.main.
            return cameraR.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, Mathf.Abs(transform.position.y - cameraR.transform.position.y)));
        }

        public static Vector3 GetWorldPosByZDistance(Camera camera, Vector2 screenPos, Transform transform)
        {
            Camera cameraR = camera == null ? Camera.main : camera;
            // Uses the straight-line camera-to-object distance as depth instead of the vertical
            // gap.
            float distance = Vector3.Distance(cameraR.transform.position, transform.position);
            return cameraR.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, distance));
        }

        public static float GetDistance(Camera camera, Vector2 screenPos, Transform transform)
        {
            Camera cameraR = camera == null ? Camera.main : camera;
            // screenPos is not read; only the camera-to-object distance matters.
            return Vector3.Distance(cameraR.transform.position, transform.position); 
        }
    }
}
