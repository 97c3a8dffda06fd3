using System;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="https://api.vendor.example/API27FILES/", ConfigurationName="IPS27ServiceFiles")]
public interface IPS27ServiceFiles
{
    [System.ServiceModel.OperationContractAttribute(Action="https://api.vendor.example/API27FILES/IPS27ServiceFiles/FileGet", ReplyAction="https://api.vendor.example/API27FILES/IPS27ServiceFiles/FileGetResponse")]
    DownloadResponse FileGet(DownloadRequest request);

    [System.ServiceModel.OperationContractAttribute(Action="https://api.vendor.example/API27FILES/IPS27ServiceFiles/FilePost", ReplyAction="https://api.vendor.example/API27FILES/IPS27ServiceFiles/FilePostResponse")]
    UploadResponse FilePost(UploadRequest request);

    String FilePost(int Account_Id, int Answer_Id, int Business_Id, int Device_Id, int File_Id,
        int Form_Id, int Section_Id, int Type_Id, string User_Device, string User_Login,
        string User_Password, System.IO.Stream FileByteStream, out int Status);
}
