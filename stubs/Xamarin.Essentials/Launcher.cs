// Stand-in for Xamarin.Essentials' Browser, Email, Share and Launcher on the stand-in phone: each prints
// what the phone is asked to do, and throws, as a phone does, when a file it is given is not there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        /// <summary>
        /// Only prints the address; the real Browser.OpenAsync opens it in a browser.
        /// </summary>
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine($"[browser] {uri}");
            return Task.CompletedTask;
        }
    }

    public static class Email
    {
        /// <summary>
        /// Prints the message instead of opening a mail app, as the real ComposeAsync does.
        /// </summary>
        public static Task ComposeAsync(EmailMessage message)
        {
            foreach (var attachment in message.Attachments)
                attachment.CheckExists();

            Console.WriteLine($"[email] subject: {message.Subject}");
            Console.WriteLine($"[email] body ({message.BodyFormat}): {message.Body}");
            foreach (var attachment in message.Attachments)
                Console.WriteLine($"[email] attachment: {attachment.FullPath}");
            return Task.CompletedTask;
        }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            request.File.CheckExists();
            Console.WriteLine($"[share] {request.Title}: {request.File.FullPath}");
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        /// <summary>
        /// Prints the path instead of opening the file in another app.
        /// </summary>
        public static Task OpenAsync(OpenFileRequest request)
        {
            request.File.CheckExists();
            Console.WriteLine($"[open] {request.File.FullPath}");
            return Task.CompletedTask;
        }
    }

    public enum EmailBodyFormat
    {
        PlainText,
        Html
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public EmailBodyFormat BodyFormat { get; set; }
        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    public class ShareRequestBase
    {
        public string Title { get; set; }
    }

    public class ShareFileRequest : ShareRequestBase
    {
        public ShareFile File { get; set; }
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
    }

    public class FileBase
    {
        internal FileBase(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }

        internal void CheckExists()
        {
            if (!File.Exists(FullPath))
                throw new FileNotFoundException("The file is not there.", FullPath);
        }
    }

    public class EmailAttachment : FileBase
    {
        public EmailAttachment(string fullPath) : base(fullPath)
        {
        }
    }

    public class ShareFile : FileBase
    {
        public ShareFile(string fullPath) : base(fullPath)
        {
        }
    }

    public class ReadOnlyFile : FileBase
    {
        public ReadOnlyFile(string fullPath) : base(fullPath)
        {
        }
    }
}
