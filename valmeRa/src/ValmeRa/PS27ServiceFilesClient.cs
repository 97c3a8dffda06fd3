#pragma warning disable 1591

namespace ValmeRa {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PS27ServiceFilesClient : System.ServiceModel.ClientBase<IPS27ServiceFiles>, IExtendedPSFiles, IPS27ServiceFiles {
        
        public PS27ServiceFilesClient() {
        }
        
        public PS27ServiceFilesClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PS27ServiceFilesClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PS27ServiceFilesClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PS27ServiceFilesClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        /// <summary>
        /// download request
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        DownloadResponse IPS27ServiceFiles.FileGet(DownloadRequest request) {
            return base.Channel.FileGet(request);
        }
        
        public string FileGet(ref int Account_Id, ref int Answer_Id, ref int Business_Id, ref int Device_Id, string FileName, ref int File_Id, ref int Form_Id, ref int Section_Id, ref int Status, ref int Type_Id, ref string User_Device, ref string User_Login, ref string User_Password, out System.IO.Stream FileByteStream) {
            DownloadRequest inValue = new DownloadRequest();
            inValue.Account_Id = Account_Id;
            inValue.Answer_Id = Answer_Id;
            inValue.Business_Id = Business_Id;
            inValue.Device_Id = Device_Id;
            inValue.FileName = FileName;
            inValue.File_Id = File_Id;
            inValue.Form_Id = Form_Id;
            inValue.Section_Id = Section_Id;
            inValue.Status = Status;
            inValue.Type_Id = Type_Id;
            inValue.User_Device = User_Device;
            inValue.User_Login = User_Login;
            inValue.User_Password = User_Password;
            DownloadResponse retVal = ((IPS27ServiceFiles)(this)).FileGet(inValue);
            Account_Id = retVal.Account_Id;
            Answer_Id = retVal.Answer_Id;
            Business_Id = retVal.Business_Id;
            Device_Id = retVal.Device_Id;
            File_Id = retVal.File_Id;
            Form_Id = retVal.Form_Id;
            Section_Id = retVal.Section_Id;
            Status = retVal.Status;
            Type_Id = retVal.Type_Id;
            User_Device = retVal.User_Device;
            User_Login = retVal.User_Login;
            User_Password = retVal.User_Password;
            FileByteStream = retVal.FileByteStream;
            return retVal.Message;
        }
        
        /// <summary>
        /// upload request
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadResponse IPS27ServiceFiles.FilePost(UploadRequest request) {
            return base.Channel.FilePost(request);
        }
        
        public string FilePost(int Account_Id, int Answer_Id, int Business_Id, int Device_Id, int File_Id, int Form_Id, int Section_Id, int Type_Id, string User_Device, string User_Login, string User_Password, System.IO.Stream FileByteStream, out int Status) {
            UploadRequest inValue = new UploadRequest();
            inValue.Account_Id = Account_Id;
            inValue.Answer_Id = Answer_Id;
            inValue.Business_Id = Business_Id;
            inValue.Device_Id = Device_Id;
            inValue.File_Id = File_Id;
            inValue.Form_Id = Form_Id;
            inValue.Section_Id = Section_Id;
            inValue.Type_Id = Type_Id;
            inValue.User_Device = User_Device;
            inValue.User_Login = User_Login;
            inValue.User_Password = User_Password;
            inValue.FileByteStream = FileByteStream;
            UploadResponse retVal = ((IPS27ServiceFiles)(this)).FilePost(inValue);
            Status = retVal.Status;
            return retVal.Message;
        }
    }
}
#pragma warning restore 1591
