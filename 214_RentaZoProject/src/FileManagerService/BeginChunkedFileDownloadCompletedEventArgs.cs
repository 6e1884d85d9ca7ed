#pragma warning disable 1591

namespace RentaZo.Project.FileManagerService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.6.1038.0")]
    public delegate void BeginChunkedFileDownloadCompletedEventHandler(object sender, BeginChunkedFileDownloadCompletedEventArgs e);
}

#pragma warning restore 1591
