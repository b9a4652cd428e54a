/*
 * Declares the WCF contracts and the client proxy for the QuickLMSws SOAP service, with warning
 * 1591 (missing XML comments on public members) turned off until the end. Page sends a
 * GetServerRootRequest, then one GetFolderRequest per course name, through QuickLMSwsSoapClient's
 * Begin methods, and reads each response's Body through the matching End method. Folder, Resource
 * and the two collection types map the service's XML onto objects: ArrayOfFolder lists the
 * courses, and ArrayOfAnyType holds a course's mix of folders and resources.
 */
#pragma warning disable 1591

namespace IMS_Navigator.QuickLMSws {
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ServiceModel;

    // The service's data and message contracts. Data members keep the service's element order.
    [DataContract(Name="Folder", Namespace="http://QuickLSMws.example")]
    public partial class Folder {
        /// <summary>
        /// Items holds the folder's contents, each a Folder or a Resource. Page walks it
        /// recursively and stops at a null one.
        /// </summary>
        [DataMember(Order=0)] public string Title { get; set; }
        [DataMember(Order=1)] public string Name { get; set; }
        [DataMember(Order=2)] public ArrayOfAnyType Items { get; set; }
    }

    [DataContract(Name="Resource", Namespace="http://QuickLSMws.example")]
    public partial class Resource {
        [DataMember(Order=0)] public string Title { get; set; }
        [DataMember(Order=1)] public string Type { get; set; }
        [DataMember(Order=2)] public string Reference { get; set; }
    }

    /// <summary>
    /// Each anyType element's xsi:type picks Folder or Resource from the known types, which is how
    /// one list carries both; any other type is unknown to the serializer.
    /// </summary>
    [CollectionDataContract(Name="ArrayOfAnyType", Namespace="http://QuickLSMws.example", ItemName="anyType")]
    [KnownType(typeof(Folder))]
    [KnownType(typeof(Resource))]
    public class ArrayOfAnyType : List<object> { }

    [CollectionDataContract(Name="ArrayOfFolder", Namespace="http://QuickLSMws.example", ItemName="Folder")]
    public class ArrayOfFolder : List<Folder> { }

    [MessageContract(IsWrapped=false)]
    public partial class GetFolderRequest {
        /// <summary>
        /// With IsWrapped=false, the body member's own element, named GetFolder, serves as the
        /// operation's wrapper around FolderName.
        /// </summary>
        [MessageBodyMember(Name="GetFolder", Namespace="http://QuickLSMws.example", Order=0)]
        public GetFolderRequestBody Body;
        public GetFolderRequest() { }
        public GetFolderRequest(GetFolderRequestBody Body) { this.Body = Body; }
    }

    [DataContract(Namespace="http://QuickLSMws.example")]
    public partial class GetFolderRequestBody {
        /// <summary>
        /// EmitDefaultValue=false leaves a null FolderName out of the request instead of sending it
        /// as nil.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)] public string FolderName;
        public GetFolderRequestBody() { }
        public GetFolderRequestBody(string FolderName) { this.FolderName = FolderName; }
    }

    [MessageContract(IsWrapped=false)]
    public partial class GetFolderResponse {
        [MessageBodyMember(Name="GetFolderResponse", Namespace="http://QuickLSMws.example", Order=0)]
        public GetFolderResponseBody Body;
    }

    [DataContract(Namespace="http://QuickLSMws.example")]
    public partial class GetFolderResponseBody {
        /// <summary>
        /// A response without this element leaves the field null, which Page's AddItems treats as a
        /// course with no items.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)] public ArrayOfAnyType GetFolderResult;
    }

    [MessageContract(IsWrapped=false)]
    public partial class GetServerRootRequest {
        [MessageBodyMember(Name="GetServerRoot", Namespace="http://QuickLSMws.example", Order=0)]
        public GetServerRootRequestBody Body;
        public GetServerRootRequest() { }
        public GetServerRootRequest(GetServerRootRequestBody Body) { this.Body = Body; }
    }

    [DataContract(Namespace="http://QuickLSMws.example")]
    public partial class GetServerRootRequestBody { }

    [MessageContract(IsWrapped=false)]
    public partial class GetServerRootResponse {
        [MessageBodyMember(Name="GetServerRootResponse", Namespace="http://QuickLSMws.example", Order=0)]
        public GetServerRootResponseBody Body;
    }

    [DataContract(Namespace="http://QuickLSMws.example")]
    public partial class GetServerRootResponseBody {
        /// <summary>
        /// If this is null, Page's LoadCourse marks the tree loaded at once.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)] public ArrayOfFolder GetServerRootResult;
    }

    // The client reads endpoint "QuickLMSwsSoap" from the host's configuration.
    public partial class QuickLMSwsSoapClient : ClientBase<QuickLMSwsSoap>, QuickLMSwsSoap {
        public QuickLMSwsSoapClient() : base("QuickLMSwsSoap") { }

        /// <summary>
        /// Each Begin/End pair forwards to the channel. End must be given the IAsyncResult that its
        /// Begin produced, which Page passes on from the callback once it runs on the UI thread.
        /// </summary>
        public System.IAsyncResult BeginGetFolder(GetFolderRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetFolder(request, callback, asyncState);
        }

        public GetFolderResponse EndGetFolder(System.IAsyncResult result) {
            return base.Channel.EndGetFolder(result);
        }

        public System.IAsyncResult BeginGetServerRoot(GetServerRootRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetServerRoot(request, callback, asyncState);
        }

        public GetServerRootResponse EndGetServerRoot(System.IAsyncResult result) {
            return base.Channel.EndGetServerRoot(result);
        }
    }
}

#pragma warning restore 1591
