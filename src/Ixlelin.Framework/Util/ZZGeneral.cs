using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;

using Dot.StreamObject;

namespace Ixlelin.Framework.Util
{
    public static class ZZGeneral
    {
        public static string Base64Encoder(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// The current request's value (form, else query string); "" when absent or outside a
        /// request.
        /// </summary>
        public static string XRequest(string name)
        {
            HttpContext context = HttpContext.Current;
            if (context == null) return "";
            return context.Request.Form[name] ?? context.Request.QueryString[name] ?? "";
        }

        /// <summary>
        /// The DbName app setting, App_Data/ixlelin.db when absent; a relative path is taken from
        /// the application's base directory.
        /// </summary>
        public static string DbName()
        {
            string name = null;
            // Outside a hosted application (a request made under the test runner) the web
            // configuration cannot be opened; the default path holds then.
            try { name = ConfigurationManager.AppSettings["DbName"]; }
            catch (Exception) { }
            if (string.IsNullOrEmpty(name)) name = "App_Data/ixlelin.db";
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }
    }

    public class XConvert
    {
        public string ZZLiveBlock { get; set; } = "";
        public StreamContext Trans { get; set; }

        public string ToString(string value)
        {
            return value ?? "";
        }

        public string ToString(DateTime value)
        {
            return value == DateTime.MinValue ? "" : value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public DateTime ToDateTime(string text)
        {
            DateTime value;
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : DateTime.MinValue;
        }

        public string ToDateTimeString(DateTime value)
        {
            return value == DateTime.MinValue ? "" : value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
