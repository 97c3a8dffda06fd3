/*
 * Builds SOAP 1.1 envelopes, posts them through the shared NetworkClient.Client and turns the
 * reply into a typed value. PostRequestWithBodyAsync serializes a given object into the body,
 * while PostRequestAsync builds the body only from the BodyKeyValues, Headers and BodyStream
 * properties, which the caller must set before sending. When BodyStream is set, its bytes travel
 * as base64 inside an UploadRequest envelope and Headers are written into the SOAP header instead
 * of the HTTP content. ProcessResponseAsync then picks either an element inside the SOAP body or
 * the h:Status header, according to the per-action metadata, strips namespaces and converts or
 * deserializes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using valmeRa.Network.Models;
using valmeRa.Extensions;

namespace valmeRa.Network
{
    public class XmlRequest
    {
        private const string XmlContentType = "text/xml";
        /// <summary>
        /// Walks envelope, s:Body, the element wrapping the reply, then its first child element,
        /// which is the value handed to the converter or XmlSerializer.
        /// </summary>
        private const string XPathBodyQuery = @"/*/s:Body/*/* ";
        /// <summary>
        /// Finds a Status element in the h namespace two levels below the envelope root, such as
        /// one inside soap:Header.
        /// </summary>
        private const string XPathHeaderQuery = @"/*/*/h:Status";
        private const string SoapActionHeaderKey = "SOAPAction";
        private const string SoapActionHeaderValue = "www.velterio.example/API27/IPSService/{0}";
        private const string SoapActionHeaderStreamValue = "https://www.velterio.example/API27FILES2/IPS27ServiceFiles/{0}";
        private const string DataContractNamespace = "http://schemas.datacontract.org/2004/07/PSWCF27";
        private const string XmlSchemaInstanceNamespace = "http://www.w3.org/2001/XMLSchema-instance";
        /// <summary>
        /// {0} is the action used as element name, {1} that element's default namespace and {2} the
        /// pre-built inner XML.
        /// </summary>
        private const string SoapEnvelopePayload =
            @"<?xml version=""1.0"" encoding=""utf-8""?>
                    <soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"" 
                        xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" 
                        xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
                        <soap:Body>
                           <{0} xmlns=""{1}"">{2}</{0}>
                        </soap:Body>
                    </soap:Envelope>";
        private const string HeaderPayload =
            @"<{0} xmlns=""https://www.velterio.example/API27FILES2/"">{1}</{0}>";

        /// <summary>
        /// {0} receives the header elements from GetSoapEnvelopeHeaders and {1} the base64 file
        /// content.
        /// </summary>
        private const string SoapEnvelopeStreamUploadPayload =
            @"<?xml version=""1.0"" encoding=""utf-8""?>
                    <soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"" 
                        xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" 
                        xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
                        <soap:Header>
                            {0}
                        </soap:Header>
                        <soap:Body>
                            <UploadRequest xmlns=""https://www.velterio.example/API27FILES2/"">
                                <FileByteStream>{1}</FileByteStream>
                            </UploadRequest>
                        </soap:Body>
                    </soap:Envelope>";

        /// <summary>
        /// Holds the s, a, i and h prefixes that the XPath queries rely on; it is filled once in
        /// the constructor.
        /// </summary>
        private readonly XmlNamespaceManager _namespaceManager;
        private readonly XNamespace _rootNamespace = "www.velterio.example/API27/";
        /// <summary>
        /// Maps each action to its element name and to whether the answer is read from the SOAP
        /// header; an action missing here makes both send methods throw KeyNotFoundException.
        /// </summary>
        private Dictionary<SoapAction, ActionMetaData> _actionLookup = new Dictionary<SoapAction, ActionMetaData>
        {
            { SoapAction.ValidateAccount, new ActionMetaData { Action = "ValidateAccount" } },
            { SoapAction.OpenResultFile, new ActionMetaData { Action = "OpenResultFile" } },
            { SoapAction.SetResultFile, new ActionMetaData { Action = "SetResultFile" } },
            { SoapAction.CloseResultFile, new ActionMetaData { Action = "CloseResultFile" } },
            { SoapAction.FilePost, new ActionMetaData { Action = "FilePost", UseHeaderResponse = true } },
        };
        public XmlRequest()
        {
            _namespaceManager = new XmlNamespaceManager(new NameTable());
            _namespaceManager.AddNamespace("s", "http://schemas.xmlsoap.org/soap/envelope/");
            _namespaceManager.AddNamespace("a", DataContractNamespace);
            _namespaceManager.AddNamespace("i", XmlSchemaInstanceNamespace);
            _namespaceManager.AddNamespace("h", "https://www.velterio.example/API27FILES2/");
        }
        /// <summary>
        /// Read by CreateSoapEnvelope on both send paths, so it must be non-null even when an
        /// object is serialized; its pairs are placed before that object inside the action element.
        /// </summary>
        public Dictionary<string, string> BodyKeyValues { get; set; }
        /// <summary>
        /// When non-null, PostRequestAsync sends its contents as an upload instead of building a
        /// key/value body.
        /// </summary>
        public Stream BodyStream { get; set; }
        /// <summary>
        /// Copied into the HTTP content headers on the key/value path, but written into the SOAP
        /// header on the upload path, where a null value makes GetSoapEnvelopeHeaders throw.
        /// </summary>
        public Dictionary<string, string> Headers { get; set; }

        public async Task<TOut> PostRequestWithBodyAsync<TOut, TIn>(Uri uri, SoapAction action, TIn body, string bodyName = null)
        {
            var soapAction = _actionLookup[action].Action;
            var messageBodyText = GetBodyString(body, soapAction, uri, bodyName);
            var request = new HttpRequestMessage(HttpMethod.Post, uri);
            // The header formats the enum name rather than the looked-up string; for every listed
            // action these are the same text, e.g. ValidateAccount.
            request.Headers.Add(SoapActionHeaderKey, string.Format(SoapActionHeaderValue, action));
            var requestContent = new StringContent(messageBodyText);
            // Clears the default content headers of StringContent, so only the custom Headers and
            // a text/xml type remain.
            AddRequestHeaders(requestContent);
            request.Content = requestContent;

            var client = NetworkClient.Client;
            // The shared client's defaults are reset on each call, leaving only Accept text/xml
            // and keep-alive for every request it sends afterwards.
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(XmlContentType));
            client.DefaultRequestHeaders.Add("Connection", "keep-alive");
            try
            {
                var response = await client.SendAsync(request);

                return await ProcessResponseAsync<TOut>(response, action);
            }
            catch (AggregateException ae)
            {
                // Unwraps an aggregate so callers see the original exception type instead of the
                // wrapper.
                throw ae.InnerException;
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<T> PostRequestAsync<T>(Uri uri, SoapAction action)
        {
            var soapAction = _actionLookup[action].Action;
            var request = CreateUniqueRequestMessage(uri, soapAction);

            var client = NetworkClient.Client;
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(XmlContentType));
            client.DefaultRequestHeaders.Add("Connection", "keep-alive");
            try
            {
                var response = await client.SendAsync(request);

                return await ProcessResponseAsync<T>(response, action);
            }
            catch (AggregateException ae)
            {
                throw ae.InnerException;
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// The SOAPAction header uses the file-service template while a stream is being uploaded
        /// and the regular template otherwise; the body is built first by GetContent.
        /// </summary>
        private HttpRequestMessage CreateUniqueRequestMessage(Uri uri, string action)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, uri);
            var content = GetContent(action);
            request.Content = content;
            request.Headers.Clear();
            if (BodyStream == null)
            {
                request.Headers.Add(SoapActionHeaderKey, string.Format(SoapActionHeaderValue, action));
            }
            else
            {
                request.Headers.Add(SoapActionHeaderKey, string.Format(SoapActionHeaderStreamValue, action));
            }
            return request;
        }
        /// <summary>
        /// Both paths end with a text/xml content type that replaces the one StringContent set;
        /// only the key/value path copies the custom Headers into the content.
        /// </summary>
        private HttpContent GetContent(string action)
        {
            StringContent content = null;
            if (BodyStream == null)
            {
                content = new StringContent(CreateSoapEnvelope(action).ToString(), Encoding.UTF8);
                AddRequestHeaders(content);
            }
            else
            {
                var encodedText = ConvertToBase64(BodyStream);
                content = new StringContent(CreateBase64EncodedSoapEnvelope(encodedText).ToString(), Encoding.UTF8);
            }
            content.Headers.ContentType = new MediaTypeHeaderValue(XmlContentType);
            return content;
        }
        /// <summary>
        /// Clearing first means the content starts empty, keys already present are skipped, and
        /// Content-Type is set last, so a Content-Type entry in Headers is always overridden.
        /// </summary>
        private void AddRequestHeaders(HttpContent httpContent)
        {
            httpContent.Headers.Clear();
            if (Headers != null && Headers.Any())
            {
                foreach (var header in Headers)
                {
                    if (!httpContent.Headers.Contains(header.Key))
                    {
                        httpContent.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
            }
            httpContent.Headers.ContentType = new MediaTypeHeaderValue(XmlContentType);
        }

        private XDocument CreateSoapEnvelope(string action)
        {
            // Each pair becomes an element: {Login: "x"} gives <Login>x</Login>, its value escaped.
            var body = string.Join(string.Empty, BodyKeyValues.Select(kv => (object)$"<{kv.Key}>{System.Security.SecurityElement.Escape(kv.Value)}</{kv.Key}>").ToArray());
            // Only values are escaped, so keys must already be valid XML element names or
            // XDocument.Parse throws.
            return XDocument.Parse(string.Format(SoapEnvelopePayload, action, "www.velterio.example/API27/", body));
        }
        private XDocument CreateBase64EncodedSoapEnvelope(string base64Text)
        {
            var headers = GetSoapEnvelopeHeaders();
            return XDocument.Parse(string.Format(SoapEnvelopeStreamUploadPayload, headers, base64Text));
        }
        /// <summary>
        /// Seekable streams are rewound so the whole content is sent even after earlier reads; a
        /// non-seekable stream is copied from its current position, and the entire content is
        /// buffered in memory before encoding.
        /// </summary>
        private string ConvertToBase64(Stream stream)
        {
            if (stream.CanSeek)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }

            using (var ms = new System.IO.MemoryStream())
            {
                stream.CopyTo(ms);
                return Convert.ToBase64String(ms.ToArray());
            }
        }
        /// <summary>
        /// Serializes the object with XmlSerializer, moves its elements into the data-contract
        /// namespace, optionally renames the root, and appends it inside the action element of the
        /// key/value envelope built by CreateSoapEnvelope.
        /// </summary>
        private string GetBodyString<TIn>(TIn innerObject, string action, Uri url, string rootName = null)
        {
            XNamespace dataContractNamespace = DataContractNamespace;
            var innerNode = ObjectToXElement(innerObject);

            if (rootName != null)
            {
                innerNode.Name = XName.Get(rootName, DataContractNamespace);
            }

            foreach (var n in innerNode.DescendantsAndSelf())
            {
                n.Name = dataContractNamespace.GetName(n.Name.LocalName);
                var attributes = n.Attributes();
                n.Attributes().Remove();
                foreach (var attribute in attributes)
                {
                    n.Add(new XAttribute(dataContractNamespace.GetName(attribute.Name.LocalName), attribute.Value));
                }
            }

            var rootNodeName = rootName ?? innerNode.Name.LocalName;
            // Declares a prefix named after the root for the data-contract namespace plus xmlns:i;
            // e.g. root "Account" gets xmlns:Account and xmlns:i.
            innerNode.Add(new XAttribute((XNamespace.Xmlns + string.Format("{0}", rootNodeName)), DataContractNamespace));
            innerNode.Add(new XAttribute((XNamespace.Xmlns + "i"), XmlSchemaInstanceNamespace));
            // The root is moved to no namespace before insertion, while its descendants stay in
            // the data-contract namespace set by the loop above.
            if (innerNode.Name.Namespace != null)
            {
                innerNode.Name = innerNode.Name.LocalName;
            }
            var node = CreateSoapEnvelope(action);
            node.XPathSelectElement("/*/*/*", _namespaceManager)?.Add(innerNode);
            // After insertion the root takes its parent's namespace, the one the action element
            // declares, so it serializes as part of the action element.
            if (innerNode.Name.Namespace == "")
            {
                innerNode.Attributes("xmlns").Remove();
                innerNode.Name = innerNode.Parent.Name.Namespace + innerNode.Name.LocalName;
            }
            return node.ToString();
        }
        private async Task<TOut> ProcessResponseAsync<TOut>(HttpResponseMessage response, SoapAction action)
        {
            // A non-success status throws HttpRequestException before any of the body is read.
            response.EnsureSuccessStatusCode();

            var stream = await response.Content.ReadAsStreamAsync();
            try
            {
                using (var reader = new StreamReader(stream))
                {
                    var xDocument = XDocument.Load(reader);
                    var metaData = _actionLookup[action];

                    if (metaData.UseHeaderResponse)
                    {
                        // For header-answer actions such as FilePost the text of h:Status is
                        // converted to TOut, ignoring the body.
                        var soapRoot = xDocument.XPathSelectElement(XPathHeaderQuery, _namespaceManager);
                        return (soapRoot?.RemoveNamespaces()).GetValue<TOut>();
                    }

                    var soapBody = xDocument.XPathSelectElement(XPathBodyQuery, _namespaceManager);
                    var resultObject = soapBody?.RemoveNamespaces();
                    // Primitive targets like int or bool are converted from the element text;
                    // other types go through XmlSerializer, whose expected root name must equal
                    // the element's local name after namespaces are stripped.
                    if (typeof(TOut).IsPrimitive)
                    {
                        return resultObject.GetValue<TOut>();
                    }

                    using (var resultReader = resultObject?.CreateReader())
                    {
                        if (resultReader == null)
                        {
                            // A missing body element gives default(TOut) instead of an exception.
                            return default(TOut);
                        }
                        var resultSerializer = new XmlSerializer(typeof(TOut));
                        return (TOut)resultSerializer.Deserialize(resultReader);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Writing with ASCII encoding lets the bytes be decoded back with ASCII; characters
        /// outside ASCII in text are written by XmlWriter as character references.
        /// </summary>
        private XElement ObjectToXElement<T>(T input)
        {
            using (var ms = new MemoryStream())
            {
                var xws = new XmlWriterSettings
                {
                    CheckCharacters = true,
                    Encoding = Encoding.ASCII
                };
                using (var xw = XmlWriter.Create(ms, xws))
                {
                    var serializer = new XmlSerializer(typeof(T));
                    serializer.Serialize(xw, input);
                    return XElement.Parse(Encoding.ASCII.GetString(ms.ToArray()));
                }
            }
        }
        /// <summary>
        /// Each header becomes an element named after its key, in the file-service namespace, on
        /// its own line, with its value escaped; e.g. key FileName with value "a&amp;b" gives
        /// &lt;FileName ...&gt;a&amp;amp;b&lt;/FileName&gt;. Keys are not escaped.
        /// </summary>
        private string GetSoapEnvelopeHeaders()
        {
            var result = "";
            foreach (var header in Headers)
            {
                var headerValue = string.Format(HeaderPayload, header.Key, System.Security.SecurityElement.Escape(header.Value));
                result += "\n" + headerValue;
            }
            return result;
        }
    }
}
