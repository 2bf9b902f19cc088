// Stand-in for the open dialog of the Windows API Code Pack (Microsoft.WindowsAPICodePack.Dialogs),
// which no registry here serves. It holds only the members that MainWindow calls and hands the
// picking on to the framework's own dialogs: the Windows Forms folder browser for a folder, WPF's
// open file dialog for a file.
namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        Ok,
        Cancel
    }

    public class CommonOpenFileDialog
    {
        public string InitialDirectory { get; set; }

        public bool IsFolderPicker { get; set; }

        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            if (IsFolderPicker)
            {
                using (var folderDialog = new System.Windows.Forms.FolderBrowserDialog())
                {
                    folderDialog.SelectedPath = InitialDirectory;
                    if (folderDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        return CommonFileDialogResult.Cancel;
                    FileName = folderDialog.SelectedPath;
                }
            }
            else
            {
                var fileDialog = new Microsoft.Win32.OpenFileDialog();
                fileDialog.InitialDirectory = InitialDirectory;
                if (fileDialog.ShowDialog() != true)
                    return CommonFileDialogResult.Cancel;
                FileName = fileDialog.FileName;
            }
            return CommonFileDialogResult.Ok;
        }
    }
}
