/*
 * XML-serialization shape of the ValidateAccount reply, which XmlRequest fills with XmlSerializer
 * after the reply element has had its namespaces removed. Each property maps to an element of the
 * underscore-separated name given in its attribute, and every field is a string, so numeric ids
 * arrive unparsed and callers must convert them. The two attribute properties bind namespace
 * declarations rather than account data.
 */
using System;
using System.Xml.Serialization;

namespace valmeRa.Network.Models
{
    [Serializable]
    [XmlRoot("ValidateAccountResult")]
    public class ValidateAccountResult
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object before
        /// filling its properties.
        /// </summary>
        public ValidateAccountResult() { }

        [XmlElement(ElementName = "Account_Id")]
        public string AccountId { get; set; }

        [XmlElement(ElementName = "Business_Id")]
        public string BusinessId { get; set; }

        [XmlElement(ElementName = "CFG")]
        public string CFG { get; set; }

        [XmlElement(ElementName = "Data_Bag")]
        public string DataBag { get; set; }

        [XmlElement(ElementName = "Device_Id")]
        public string DeviceId { get; set; }

        [XmlElement(ElementName = "Device_Key")]
        public string DeviceKey { get; set; }

        [XmlElement(ElementName ="Email")]
        public string Email { get; set; }

        [XmlElement(ElementName ="Logo")]
        public string Logo { get; set; }

        [XmlElement(ElementName ="Manager_Id")]
        public string ManagerId { get; set; }

        [XmlElement(ElementName ="Mobile")]
        public string Mobile { get; set; }

        [XmlElement(ElementName ="Office_Id")]
        public string OfficeId { get; set; }

        [XmlElement(ElementName ="Photo")]
        public string Photo { get; set; }

        [XmlElement(ElementName ="Preferred_Name")]
        public string PreferredName { get; set; }

        [XmlElement(ElementName ="Role_Id")]
        public string RoleId { get; set; }

        [XmlElement(ElementName ="Status_Id")]
        public string StatusId { get; set; }

        [XmlElement(ElementName = "User_Login")]
        public string UserLogin { get; set; }

        [XmlElement(ElementName ="User_Password")]
        public string User_Password { get; set; }

        /// <summary>
        /// Bound to the xmlns declarations for the a and i prefixes rather than to account fields.
        /// </summary>
        [XmlAttribute(AttributeName = "a", Namespace = "http://www.w3.org/2000/xmlns/")]
        public string A { get; set; }

        [XmlAttribute(AttributeName = "i", Namespace = "http://www.w3.org/2000/xmlns/")]
        public string I { get; set; }
    }
}
