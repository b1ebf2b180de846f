/*
 * Handles an unhandled Windows Forms thread exception: writes the message and stack trace to
 * standard error, then asks with a Yes/No box whether to continue, and exits through
 * frmMain.ExitApplication on No. If that handling itself throws, a fatal-error box is shown and
 * the application exits.
 */
using System;
using System.Windows.Forms;
namespace tordeRio
{
	public class ExceptionHandler
	{
    public void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
    {
			try
			{
        // An exception with exactly this message is ignored without logging or a dialog.
        if(e.Exception.Message == "Call was rejected by callee.")
			     return;
			 
				Console.Error.WriteLine(e.Exception.Message.ToString() + "\r\n" + e.Exception.StackTrace.ToString());
        DialogResult result = ShowThreadExceptionDialog(e.Exception);
	    if(result==DialogResult.No)
			   frmMain.ExitApplication();
			}
			catch
			{
				try
				{
					Console.Error.WriteLine(e.Exception.Message.ToString() + "\r\n" + e.Exception.StackTrace.ToString());
					MessageBox.Show("tordeRio Error", "Fatal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					frmMain.ExitApplication();
				}
				finally
				{
					// The finally makes the exit happen even when logging or the message box
					// throws.
					frmMain.ExitApplication();
				}
			}
    }

    private DialogResult ShowThreadExceptionDialog(Exception ex)
    {
        string errorMsg = "An error has occured. Depending on the type of error you maybe able to continue but the program may behave erratically.\n\nClick Yes to Continue or No to Exit.\n\nEmail support@musicplayer.example and attach the torderioError.log file from your tordeRio folder.\n\n";
        errorMsg = errorMsg + ex.Message + "\n";
        return MessageBox.Show(errorMsg, "Application Error", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
    }

	}
}
