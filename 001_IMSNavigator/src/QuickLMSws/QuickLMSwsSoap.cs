#pragma warning disable 1591

namespace IMS_Navigator.QuickLMSws {
    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="QuickLMSws.QuickLMSwsSoap", Namespace="http://QuickLSMws.example")]
    public interface QuickLMSwsSoap {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://QuickLSMws.example/GetFolder", ReplyAction="*")]
        System.IAsyncResult BeginGetFolder(GetFolderRequest request, System.AsyncCallback callback, object asyncState);
        
        GetFolderResponse EndGetFolder(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://QuickLSMws.example/GetServerRoot", ReplyAction="*")]
        System.IAsyncResult BeginGetServerRoot(GetServerRootRequest request, System.AsyncCallback callback, object asyncState);
        
        GetServerRootResponse EndGetServerRoot(System.IAsyncResult result);
    }
}

#pragma warning restore 1591
