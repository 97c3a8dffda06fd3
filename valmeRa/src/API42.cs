using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;


[DebuggerStepThroughAttribute()]
[GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
[MessageContractAttribute(WrapperName="DownloadRequest", WrapperNamespace="https://www.checkforms.example/API27FILES/", IsWrapped=true)]
public class DownloadRequest {
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Account_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Answer_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Business_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Device_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public string FileName;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int File_Id;
 
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Form_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Section_Id;
  
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Status;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Type_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public string User_Device;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public string User_Login;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public string User_Password;
    
    public DownloadRequest() {
    }
    
    public DownloadRequest(int Account_Id, int Answer_Id, int Business_Id, int Device_Id, string FileName, int File_Id, 
                           int Form_Id, int Section_Id, int Status, int Type_Id, 
                           string User_Device, string User_Login, string User_Password) {
        this.Account_Id = Account_Id;
        this.Answer_Id = Answer_Id;
        this.Business_Id = Business_Id;
        this.Device_Id = Device_Id;
        this.FileName = FileName;
        this.File_Id = File_Id;
        this.Form_Id = Form_Id;
        this.Section_Id = Section_Id;
        this.Status = Status;
        this.Type_Id = Type_Id;
        this.User_Device = User_Device;
        this.User_Login = User_Login;
        this.User_Password = User_Password;
    }
}

[DebuggerStepThroughAttribute()]
[GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
[MessageContractAttribute(WrapperName="DownloadResponse", WrapperNamespace="https://www.checkforms.example/API27FILES/", IsWrapped=true)]
public class DownloadResponse {

    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Account_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Answer_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Business_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Device_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int File_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Form_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public string Message;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Section_Id;
  
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Status;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Type_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public string User_Device;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public string User_Login;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public string User_Password;
    
    [MessageBodyMemberAttribute(Namespace="https://www.checkforms.example/API27FILES/", Order=0)]
    public System.IO.Stream FileByteStream;
    
    public DownloadResponse() {
    }
    
    public DownloadResponse(int Account_Id, int Answer_Id, int Business_Id, int Device_Id, int File_Id, 
                            int Form_Id, string Message, int Section_Id, int Status, int Type_Id, 
                            string User_Device, string User_Login, string User_Password, System.IO.Stream FileByteStream) {
        this.Account_Id = Account_Id;
        this.Answer_Id = Answer_Id;
        this.Business_Id = Business_Id;
        this.Device_Id = Device_Id;
        this.File_Id = File_Id;
        this.Form_Id = Form_Id;
        this.Message = Message;
        this.Section_Id = Section_Id;
        this.Status = Status;
        this.Type_Id = Type_Id;
        this.User_Device = User_Device;
        this.User_Login = User_Login;
        this.User_Password = User_Password;
        this.FileByteStream = FileByteStream;
    }
}


[DebuggerStepThroughAttribute()]
[GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
[MessageContractAttribute(WrapperName="UploadRequest", WrapperNamespace="https://www.checkforms.example/API27FILES/", IsWrapped=true)]
public class UploadRequest {
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Account_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Answer_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Business_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Device_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int File_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Form_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Section_Id;
   
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Type_Id;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public string User_Device;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public string User_Login;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public string User_Password;
    
    [MessageBodyMemberAttribute(Namespace="https://www.checkforms.example/API27FILES/", Order=0)]
    public System.IO.Stream FileByteStream;
    
    public UploadRequest() {
    }
    
    public UploadRequest(int Account_Id, int Answer_Id, int Business_Id, int Device_Id, int File_Id, int Form_Id, 
                         int Section_Id, int Type_Id, 
                         string User_Device, string User_Login, string User_Password, System.IO.Stream FileByteStream) {
        this.Account_Id = Account_Id;
        this.Answer_Id = Answer_Id;
        this.Business_Id = Business_Id;
        this.Device_Id = Device_Id;
        this.File_Id = File_Id;
        this.Form_Id = Form_Id;
        this.Section_Id = Section_Id;
        this.Type_Id = Type_Id;
        this.User_Device = User_Device;
        this.User_Login = User_Login;
        this.User_Password = User_Password;
        this.FileByteStream = FileByteStream;
    }
}

[DebuggerStepThroughAttribute()]
[GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
[MessageContractAttribute(WrapperName="UploadResponse", WrapperNamespace="https://www.checkforms.example/API27FILES/", IsWrapped=true)]
public class UploadResponse {

    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public string Message;
    
    [MessageHeaderAttribute(Namespace="https://www.checkforms.example/API27FILES/")]
    public int Status;
    
    public UploadResponse() {
    }
    
    public UploadResponse(string Message, int Status) {
        this.Message = Message;
        this.Status = Status;
    }
}
