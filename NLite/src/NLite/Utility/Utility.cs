/*
 * Sets per-monitor DPI awareness for the process and keeps one process-wide session with a server
 * reached over HTTP. Login runs a challenge: it asks the server for a session id and salt, hashes
 * the PIN and salt with MD5, and sends the digest. Only an "ok" reply stores sid and server.
 * Logout uses those stored values, so it does nothing before a successful login.
 */
using NLite;
using NLite.Properties;
using NUtility;
using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
namespace NLite.Utility
{
    public class DPIHelper
    {
        /// <summary>
        /// Any exception from the native call, such as a missing shcore.dll entry point, is
        /// swallowed so startup continues.
        /// </summary>
        public static void SetDpiAwareness()
        {
            try
            {
                SetProcessDpiAwareness(ProcessDPIAwareness.ProcessPerMonitorDPIAware);
            }
            catch (Exception)
            {

            }
        }

        private enum ProcessDPIAwareness
        {
            ProcessDPIUnaware = 0,
            ProcessSystemDPIAware = 1,
            ProcessPerMonitorDPIAware = 2
        }

        [DllImport("shcore.dll")]
        private static extern int SetProcessDpiAwareness(ProcessDPIAwareness value);
    }

    public class Session
    {
        private string sid = null;
        private string server = null;

        /// <summary>
        /// Created eagerly; sid and server are shared by every caller of GetInstance.
        /// </summary>
        private static Session session = new Session();

        private Session()
        {

        }

        public static Session GetInstance()
        {
            return session;
        }

        public string GetSid()
        {
            return sid;
        }

        /// <summary>
        /// sid is cleared only after the logout request returns, and server stays set. If
        /// DownloadString throws, sid is kept and the exception reaches the caller.
        /// </summary>
        public void Logout()
        {
            if (server != null && sid != null)
            {
                WebClient client = new WebClient();
                client.Headers["user-agent"] = "NLite-DShow";

                string response = client.DownloadString(server + "/service?method=session.logout" + "&sid=" + sid);
                sid = null;
            }
        }

        /// <summary>
        /// An existing sid is returned as is, ignoring the new server and pin. Returns null when
        /// login fails.
        /// </summary>
        public string Login(string server, string pin)
        {
            if (sid != null)
            {
                return sid;
            }

            try
            {
                WebClient client = new WebClient();
                client.Headers["user-agent"] = "NLite-DShow";

                string response = client.DownloadString(server + "/service?method=session.initiate" + "&ver=1.0" + "&device=scripthelper");

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(response);

                // This local sid shadows the field, which is assigned only on success below.
                string sid = xmlDoc.SelectSingleNode("/rsp/sid").InnerText;
                string salt = xmlDoc.SelectSingleNode("/rsp/salt").InnerText;

                System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();

                // A PIN of 10 or more characters is used as given. A shorter one, e.g. "1234",
                // becomes its 32-character uppercase hex MD5 digest.
                string hashedPin = pin;
                if (pin.Length < 10) {
                    hashedPin = BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(pin))).Replace("-", "");
                }

                string username = "";
                // With the empty username this yields ":" + lowercased PIN hash + ":" + salt.
                string credentials = username.ToLower() + ":" + hashedPin.ToLower() + ":" + salt;
                string hash = BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(credentials))).Replace("-", "");

                response = client.DownloadString(server + "/service?method=session.login" + "&sid=" + sid + "&md5=" + hash);

                // Success is a substring test on the raw reply text, not a parsed status
                // attribute.
                if (response.Contains("<rsp stat=\"ok\">")) {
                    this.sid = sid;
                    this.server = server;
                }
                else
                {
                    Logger.EnableLogging();
                    Logger.Debug("Unable to login");
                }
            }
            catch (Exception e)
            {
                Logger.EnableLogging();
                Logger.Error("Unable to login session: " + e.ToString());
            }

            return this.sid;
        }
    }
}
