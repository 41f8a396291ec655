/*
 * Holds content to share and maps it onto a MAUI share request.
 */
using System;
using Microsoft.Maui.ApplicationModel.DataTransfer;

namespace MelroRio.Client.Models.Items
{
    public class ShareObject
    {
        public string Title { get; set; }
        public string Subject { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }

        /// <summary>
        /// Url becomes the request's Uri, and the other fields map one to one.
        /// </summary>
        public ShareTextRequest GetShareTextRequest() => new ShareTextRequest
        {
            Uri = Url,
            Title = Title,
            Subject = Subject,
            Text = Text
        };
    }
}
