// SKELETON
using System;
using System.Windows.Forms;
namespace AxPDFXCviewAxLib
{
    public class AxCoPDFXCview : Control
    {
        public void RunJavaScript(string js, out string result, int docId, int flags) => throw new NotImplementedException();
        public void DoDocumentVerb(int docId, string path, string verb, object dataIn, out object dataOut) => throw new NotImplementedException();
        public void CloseAllDocuments() => throw new NotImplementedException();
        public void OpenDocument(string file, string password, out int errorCode, int flags) => throw new NotImplementedException();
    }
}
