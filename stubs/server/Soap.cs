// Stands in for the back end's SOAP 1.1 endpoints: reads the operation from the first element of
// the Body (UploadRequest is FilePost) and its parameters by local name, whatever namespace the
// caller used, and answers {Op}Response/{Op}Result in the namespace of the request's wrapper,
// written by DataContractSerializer. FilePost answers in SOAP headers (Status, Message).
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http;
using PSWCF27;

namespace VelterioServer
{
    public static class Soap
    {
        private static readonly XNamespace Envelope = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string FilesNamespace = "https://www.velterio.example/API27FILES2/";

        public static async Task HandleAsync(HttpContext context, BackEnd backEnd)
        {
            var request = await XDocument.LoadAsync(context.Request.Body, LoadOptions.None, context.RequestAborted);
            var header = request.Root.Element(Envelope + "Header");
            var body = request.Root.Element(Envelope + "Body").Elements().First();
            var op = body.Name.LocalName;
            string P(string name) => body.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
            int I(string name) => int.Parse(P(name));
            DateTime Since() => XmlConvert.ToDateTime(P("last_request"), XmlDateTimeSerializationMode.RoundtripKind);
            // The ids of the items the device says it holds (Inspect_Info ID); null when the request sends none.
            int[] Held() => body.Elements().FirstOrDefault(e => e.Name.LocalName == "inspect")?.Elements()
                .Select(i => int.Parse(i.Elements().First(e => e.Name.LocalName == "ID").Value)).ToArray();
            var (user, password) = (P("user_login") ?? P("user"), P("user_password") ?? P("pwd"));

            if (op == "UploadRequest")
            {
                string H(string name) => header?.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
                var status = backEnd.FilePost(H("User_Login"), H("User_Password"), int.Parse(H("File_Id")), int.Parse(H("Answer_Id")), Convert.FromBase64String(P("FileByteStream")));
                await WriteAsync(context, 200, w =>
                {
                    w.WriteStartElement("s", "Header", Envelope.NamespaceName);
                    w.WriteElementString("h", "Status", FilesNamespace, status.ToString());
                    w.WriteElementString("h", "Message", FilesNamespace, status > 0 ? "File stored" : "File refused");
                    w.WriteEndElement();
                    w.WriteStartElement("s", "Body", Envelope.NamespaceName);
                    w.WriteElementString("UploadResponse", FilesNamespace, "");
                    w.WriteEndElement();
                });
                return;
            }

            object result = op switch
            {
                "ValidateAccount" => backEnd.ValidateAccount(user, password, P("device_unique")),
                "GetSysConfig" => backEnd.GetSysConfig(user, password, P("key")),
                "GetFormsIfNew_IDS" => backEnd.FormIds(user, password, Since(), Held()),
                "GetCatalogsIfNew_IDS" => backEnd.CatalogIds(user, password, Since(), Held()),
                "GetListsIfNew_IDS" => backEnd.ListIds(user, password, Since()),
                "GetAssetsIfNew_IDS" => backEnd.EntityIds(user, password, Since(), backEnd.Seed.Assets),
                "GetJobsIfNew_IDS" => backEnd.EntityIds(user, password, Since(), backEnd.Seed.Jobs),
                "GetProjectsIfNew_IDS" => backEnd.EntityIds(user, password, Since(), backEnd.Seed.Projects),
                "GetBusinessesIfNew_IDS" => backEnd.EntityIds(user, password, Since(), backEnd.Seed.Businesses),
                "FindAssets" => backEnd.FindEntities(user, password, Since(), backEnd.Seed.Assets),
                "FindJobs" => backEnd.FindEntities(user, password, Since(), backEnd.Seed.Jobs),
                "FindProjects" => backEnd.FindEntities(user, password, Since(), backEnd.Seed.Projects),
                "FindBusinesses" => backEnd.FindEntities(user, password, Since(), backEnd.Seed.Businesses),
                "GetList" => backEnd.GetList(user, password, I("option_list_id")),
                "GetListItems" => backEnd.GetListItems(user, password, I("option_list_id")),
                "GetForm" => backEnd.GetForm(user, password, I("form_id")),
                "GetCatalog" => backEnd.GetCatalog(user, password, I("catalog_id")),
                "GetAttachment" => backEnd.GetAttachment(user, password, I("form_id"), I("Attachment_id")),
                "OpenResultFile" => backEnd.OpenResultFile(user, password, I("form_id")),
                "SetResultFile" => backEnd.SetResultFile(user, password, ReadFile(body)),
                "CloseResultFile" => backEnd.CloseResultFile(user, password, I("file_id")),
                _ => null
            };

            if (result == null)
            {
                await WriteAsync(context, 500, w =>
                {
                    w.WriteStartElement("s", "Body", Envelope.NamespaceName);
                    w.WriteStartElement("s", "Fault", Envelope.NamespaceName);
                    w.WriteElementString("faultcode", "s:Client");
                    w.WriteElementString("faultstring", $"The stand-in does not answer {op}");
                    w.WriteEndElement();
                    w.WriteEndElement();
                });
                return;
            }

            var ns = body.Name.NamespaceName;
            await WriteAsync(context, 200, w =>
            {
                w.WriteStartElement("s", "Body", Envelope.NamespaceName);
                w.WriteStartElement(op + "Response", ns);
                new DataContractSerializer(result.GetType(), op + "Result", ns).WriteObject(w, result);
                w.WriteEndElement();
                w.WriteEndElement();
            });
        }

        /// <summary>
        /// The upload's file element: XmlSerializer output with its members moved into the
        /// contract namespace, which DataContractSerializer reads when the root name is not checked.
        /// </summary>
        private static Result_File ReadFile(XElement body)
        {
            using var reader = body.Elements().First(e => e.Name.LocalName == "file").CreateReader();
            return (Result_File)new DataContractSerializer(typeof(Result_File)).ReadObject(reader, verifyObjectName: false);
        }

        private static async Task WriteAsync(HttpContext context, int status, Action<XmlWriter> writeContent)
        {
            using var stream = new MemoryStream();
            using (var w = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                w.WriteStartElement("s", "Envelope", Envelope.NamespaceName);
                writeContent(w);
                w.WriteEndElement();
            }
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            await context.Response.Body.WriteAsync(stream.ToArray());
        }
    }
}
