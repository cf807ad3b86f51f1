/*
 * Exception that rebuilds its message on each read from the stored caller text, details of the
 * current HTTP request when there is one, and the message, source and stack trace of itself and of
 * its inner exception. GetMessage wraps any exception in this type to produce the same report for
 * it.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;

namespace VelroRio.Web
{
    /// <summary>
    /// Exception whose message includes details of the current web request.
    /// </summary>
    public class WebException : Exception
    {
        private string _Message;

        public WebException()
        {
        }

        public WebException(string message)
            : base(message)
        {
            // The caller's text is kept separately so CreateMessage can put it as a header above
            // the request details; the parameterless and exception-only constructors leave it
            // null, so no header is written.
            _Message = message;
        }

        public WebException(Exception e)
            : base("", e)
        {
            // The base message is an empty string, so the wrapper's own "Message:" line is blank
            // and the inner exception carries the content.
            _Message = null;
        }

        public WebException(string message, Exception e)
            : base(message, e)
        {
            _Message = message;
        }

        public override string Message
        {
            // The report is rebuilt on every read, so its time stamp and request details reflect
            // the moment of reading, not of construction.
            get { return CreateMessage(); }
        }

        public static string GetMessage(Exception e)
        {
            var exception = new WebException(e);
            // The wrapper is created but never thrown, so it has no stack trace of its own; the
            // inner exception's lines carry the useful details.
            return exception.Message;
        }

        private string CreateMessage()
        {
            var msg = new StringBuilder();
            if (!String.IsNullOrEmpty(_Message))
            {
                msg.Append(_Message + "\r\n");
                msg.Append("---------------------------- \r\n");
            }

            // Outside a request the request details are left out; the messages and stack traces
            // follow all the same.
            if (HttpContext.Current != null)
            {
                msg.Append("Error - " + DateTime.Now.ToString());
                msg.Append(" \r\n--------------\r\n");
                msg.Append("Url: " + HttpContext.Current.Request.Url + "\r\n");
                msg.Append("Referrer: " + HttpContext.Current.Request.UrlReferrer + "\r\n");
                msg.Append("IP: " + HttpContext.Current.Request.UserHostAddress + "\r\n");
                msg.Append("IsAuthenticated: " + HttpContext.Current.Request.IsAuthenticated + "\r\n");
                // The user name is added only for authenticated requests.
                if (HttpContext.Current.Request.IsAuthenticated)
                    msg.Append("UserGuid: " + HttpContext.Current.User.Identity.Name + "\r\n");
            }
            msg.Append(" \r\n--------------\r\n");
            // base.Message reads the text given to the base constructor; reading this.Message here
            // would call CreateMessage again without end.
            msg.Append("Message: " + base.Message);
            msg.Append(" \r\n--------------\r\n");
            msg.Append(" \r\nSource: " + base.Source);
            msg.Append(" \r\n--------------\r\n");
            msg.Append(" \r\nStackTrace: " + base.StackTrace);
            msg.Append(" \r\n--------------\r\n");
            if (InnerException != null)
            {
                msg.Append(" \r\n--- InnerException: \r\n");
                // If the inner exception is itself a WebException, its Message is its own full
                // report, which is nested here.
                msg.Append("Message: " + InnerException.Message);
                msg.Append(" \r\nSource: " + InnerException.Source);
                msg.Append(" \r\nStackTrace: " + InnerException.StackTrace);
                msg.Append(" \r\n--------------\r\n");
            }
            return msg.ToString();
        }
    }
}
