// SKELETON
using System;
using System.Windows.Forms;
using AppWriter;
using AxPDFXCviewAxLib;
namespace WindowsFormsTestPDFXstuff
{
    public class FormPDFReader : Form
    {
        public AxCoPDFXCview axCoPDFXCview1;
        public bool m_IsOcrDocument;
        public FormPDFReader(AppWriterService service) { axCoPDFXCview1 = new AxCoPDFXCview(); }
        public void PDF_openSpecificDocument(string path) => throw new NotImplementedException();
        public void Open_DocumentINPDFXWindow() => throw new NotImplementedException();
        public void SelectToolCommandExecute() => throw new NotImplementedException();
        public void ShowOcrStatusForm() => throw new NotImplementedException();
        public void SetOcrStatusFormStatusText(string text) => throw new NotImplementedException();
        public void SetOcrStatusFormProgress(int percent) => throw new NotImplementedException();
        public void CloseOcrStatusForm() => throw new NotImplementedException();
        public void PDF_UpdateInfoAfterOcrOpen() => throw new NotImplementedException();
        public int GetCurrentPageCommandExecute() => throw new NotImplementedException();
        public void InsertTextFromPopUp(string text) => throw new NotImplementedException();
    }
}
