/*
 * Stored attachment row with a caller-set Id. Saving it with a null Attachment keeps the stored
 * bytes of a row whose Id and settings match.
 */
using SQLite;

namespace dalvaNex.Forms
{
    public class FormAttachment
    {
        public byte[] Attachment { get; set; }

        [PrimaryKey]
        public int Id { get; set; }

        public string Attachment_Settings { get; set; }

        public string Attachment_Title { get; set; }

        public int Form_Id { get; set; }

        public int Question_Id { get; set; }

        public int Status_Id { get; set; }

        public int Type_Id { get; set; }

    }
}
