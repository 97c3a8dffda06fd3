/*
 * XML-serialization shape of the SetResultFile reply: an array of Data_Id_Bag elements under a
 * SetResultFileResult root.
 */
using System;
using System.Xml.Serialization;
using PSWCF27;

namespace valmeRa.Network.Models
{
    [Serializable]
    [XmlRoot(ElementName = "SetResultFileResult")]
    public class SetResultFileResult
    {
        [XmlElement("Data_Id_Bag")]
        public Data_Id_Bag[] Data_Id_Bag { get; set; }
    }
}
