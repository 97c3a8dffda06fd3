/*
 * Groups a form attachment with two caller-supplied actions into one settable parameter object.
 */
using System;
using dalvaNex.Forms;

namespace velterio.ViewModels
{
    public class DownloadAttachmentParameter
    {
        public FormAttachment Attachment { get; set; }
        public Action BeforeDownloadAttachment { get; set; }
        public Action SuccessAction { get; set; }
    }
}
